/*
 * Maps a map's display name to its Steam achievement id and unlocks it through Steamworks. The
 * stats are stored right after each unlock. The first instance to wake becomes the static instance
 * that callers reach.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievements : MonoBehaviour
{
    public static SteamAchievements instance;
    [SerializeField] private MapKookyItemData mapKookyItemData;

    private void Awake()
    {
        // A later copy leaves the existing instance in place and is not destroyed.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void UnlockAchievement(string mapName)
    {
        // Without an initialized Steam client the call does nothing, so the achievement is skipped
        // rather than queued.
        if (SteamManager.Initialized == false)
        {
            return;
        }
        
        // Names must match exactly, including case and spaces, and an unknown name has no effect.
        // Each case sets one achievement and then calls StoreStats, because SetAchievement alone
        // changes only the local state. A new map needs its own case, with an id that matches the
        // one registered for the app.
        switch (mapName)
        {
            case "Fishing Boat":
                SteamUserStats.SetAchievement("ACH_FishingBoat");
                SteamUserStats.StoreStats();
                break;
            case "Tree House":
                SteamUserStats.SetAchievement("ACH_Treehouse");
                SteamUserStats.StoreStats();
                break;
            case "Farm":
                SteamUserStats.SetAchievement("ACH_Farm");
                SteamUserStats.StoreStats();
                break;
            case "Underwater":
                SteamUserStats.SetAchievement("ACH_Underwater");
                SteamUserStats.StoreStats();
                break;
            case "Field":
                SteamUserStats.SetAchievement("ACH_Field");
                SteamUserStats.StoreStats();
                break;
            case "Ski":
                SteamUserStats.SetAchievement("ACH_Ski");
                SteamUserStats.StoreStats();
                break;
            case "Swimming Pool":
                SteamUserStats.SetAchievement("ACH_SwimmingPool");
                SteamUserStats.StoreStats();
                break;
            case "Zoo":
                SteamUserStats.SetAchievement("ACH_Zoo");
                SteamUserStats.StoreStats();
                break;
            case "Beach":
                SteamUserStats.SetAchievement("ACH_Beach");
                SteamUserStats.StoreStats();
                break;
            case "Dollhouse":
                SteamUserStats.SetAchievement("ACH_Dollhouse");
                SteamUserStats.StoreStats();
                break;
            case "Carnival":
                SteamUserStats.SetAchievement("ACH_Carnival");
                SteamUserStats.StoreStats();
                break;
            case "Airport":
                SteamUserStats.SetAchievement("ACH_Airport");
                SteamUserStats.StoreStats();
                break;
            case "Train Station":
                SteamUserStats.SetAchievement("ACH_TrainStation");
                SteamUserStats.StoreStats();
                break;
            case "Library":
                SteamUserStats.SetAchievement("ACH_Library");
                SteamUserStats.StoreStats();
                break;
        }
    }
    
}
