// Stand-ins for Unity's static services: input, screen, time, the application, the log, saved
// preferences, resources and the Play Games service behind Social (a sign-in service, not rebuilt:
// it keeps what was reported and answers success).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Input
    {
        internal static bool mouse;
        static bool mouseBefore;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// The button number is ignored and one flag stands for every button, unlike Unity, which
        /// tracks each mouse button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return mouse && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return !mouse && mouseBefore; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }

        internal static void EndFrame()
        {
            mouseBefore = mouse;
            keysBefore = new HashSet<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, whereas Unity reports the size of the actual display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Always one sixtieth of a second, whereas Unity gives the time the last frame
            // actually took.
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string identifier = "com.DefaultCompany.BlockPuzzle";

        /// <summary>
        /// The stand-in plays an Android phone.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// On the phone this opens the store app; here the address is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }
    }

    /// <summary>
    /// Writes to Player.log in the working folder: the phone's log, not its screen.
    /// </summary>
    public static class Debug
    {
        static StreamWriter log;

        static void Write(string kind, object message)
        {
            log = log ?? new StreamWriter("Player.log", true) { AutoFlush = true };
            log.WriteLine(kind + message);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    /// <summary>
    /// Kept in a plain text file, key=value a line: the path in the environment variable
    /// PLAYERPREFS, or PlayerPrefs.txt in the working folder. Read at first use, written on each Set.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
                if (path != loadedPath)
                {
                    loadedPath = path;
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(loadedPath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and only prefabs registered in this dictionary are
            // found; Unity returns an asset at the path only if it is of that type.
            return prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }
    }

    public static class Social
    {
        public static readonly List<string> reported = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(achievementID + " " + progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reported.Add(board + " " + score);
            callback(true);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
