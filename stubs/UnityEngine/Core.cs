// Stand-in for the engine's static services (UnityEngine): Time, Input (set by the example each
// frame), Cursor, PlayerPrefs (kept in a file), Debug, Application, QualitySettings, Screen, the
// yield instructions and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds engine-wide static state that the example sets each frame; Time's deltas here are
    /// writable fields, unlike Unity's read-only properties.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float unscaledDeltaTime;
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The example sets the player's input for each frame; presses, the wheel, keys and touches last one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static bool mousePressed;
        public static bool mouseReleased;
        public static float scrollWheel;
        public static HashSet<string> keysHeld = new HashSet<string>();
        public static List<Touch> touches = new List<Touch>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is known here; Unity also reports the right and middle buttons (1 and
            // 2).
            return button == 0 && mousePressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseReleased;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static float GetAxis(string axisName)
        {
            // Any other axis name gives 0 in this stub, where Unity returns the configured axis
            // value or throws for an undefined one.
            return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetKey(string name)
        {
            // An unknown key name gives false here, unlike Unity, which throws an
            // ArgumentException.
            return keysHeld.Contains(name);
        }

        internal static void EndFrame()
        {
            mousePressed = false;
            mouseReleased = false;
            scrollWheel = 0f;
            keysHeld.Clear();
            touches.Clear();
        }
    }

    public enum CursorLockMode
    {
        None
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    /// <summary>Kept in a file (path), so that progress survives between runs.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
        }

        /// <summary>Every key and value, in the order they were first saved.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All
        {
            get { return values.ToList(); }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Set(string key, string value)
        {
            // Each set rewrites the file at once, whereas Unity writes on quit or on an explicit
            // Save.
            values[key] = value.Replace('\n', ' ');
            Save();
        }

        static void Save()
        {
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(v => v.Key + "\t" + v.Value));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the example's loop ends on it.</summary>
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class QualitySettings
    {
        static int level = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed, unlike Unity's read-only properties that report the current
        /// window.
        /// </summary>
        public const int width = 1920;
        public const int height = 1080;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
