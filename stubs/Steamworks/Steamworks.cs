// Stand-in for the Steam client (SteamManager and Steamworks.SteamUserStats). Plain: the client
// counts as running, and stored achievements are printed instead of being sent to Steam.
using System;
using System.Collections.Generic;

public static class SteamManager
{
    public static bool Initialized = true;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static HashSet<string> set = new HashSet<string>();
        static HashSet<string> stored = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            set.Add(name);
            return true;
        }

        /// <summary>Forgets the achievements set and stored (each test's run starts with none).</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (bAchievementsToo)
            {
                set.Clear();
                stored.Clear();
            }
            return true;
        }

        /// <summary>Prints each achievement stored for the first time.</summary>
        public static bool StoreStats()
        {
            foreach (string name in set)
            {
                if (stored.Add(name))
                {
                    Console.WriteLine("achievement stored: " + name);
                }
            }
            return true;
        }
    }
}
