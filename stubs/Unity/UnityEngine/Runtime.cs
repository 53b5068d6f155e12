// Stand-in for Unity's runtime services (UnityEngine: Debug, Application, Screen, QualitySettings, PlayerPrefs,
// attributes, yield instructions). Player settings come from Resources/settings.txt next to the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error here, while Unity sends them to its console and player
        /// log; LogWarning, LogError and LogException only add a prefix.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static Dictionary<string, string> s_Settings;

        public static string productName { get { return Setting("productName", "Game"); } }
        public static string version { get { return Setting("version", "1.0.0"); } }
        /// <summary>
        /// Always reports a local network, so code that checks for NotReachable never sees it here;
        /// Unity reports the device's actual state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The save folder (setting persistentDataPath, relative to the current directory); created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Setting("persistentDataPath", "save"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Opens nothing: logs the URL and raises Engine.UrlOpened.</summary>
        public static void OpenURL(string url) { Engine.OpenURL(url); }

        // A `key = value` line of Resources/settings.txt; an environment variable of the same name wins.
        private static string Setting(string key, string fallback)
        {
            string env = Environment.GetEnvironmentVariable(key);
            if (!string.IsNullOrEmpty(env)) return env;
            if (s_Settings == null)
            {
                s_Settings = new Dictionary<string, string>();
                string file = Path.Combine(Resources.Root, "settings.txt");
                if (File.Exists(file))
                {
                    foreach (string raw in File.ReadAllLines(file))
                    {
                        string line = raw.Trim();
                        int eq = line.IndexOf('=');
                        if (line.StartsWith("#") || eq < 0) continue;
                        s_Settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return s_Settings.TryGetValue(key, out string value) ? value : fallback;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 whatever the window; Unity gives the current screen or window size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>Kept in &lt;persistentDataPath&gt;/PlayerPrefs.json, written on each Set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_File;

        // Loaded on first use, and again when the save folder changes (a test may point it elsewhere).
        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values != null && file == s_File) return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            JsonElement v = p.Value;
                            s_Values[p.Name] = v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetInt32();
                        }
                    }
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        private static void Save()
        {
            string json = JsonSerializer.Serialize(Values);
            File.WriteAllText(s_File, json);
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity's attribute keeps it in a header field for the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_YieldFrame;
        internal float m_WakeAt;
        internal bool m_Done;
    }
}
