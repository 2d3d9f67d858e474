// Stands in for UnityEngine's phone surroundings: Application, Screen, SystemInfo, Time, Debug, PlayerPrefs
// and the enums RuntimePlatform, NetworkReachability, SystemLanguage. The host sets what the phone would tell.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// This is fixed to Android in this stub, whatever machine runs the code; Unity reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => Host.DataFolder;
        /// <summary>
        /// In this stub the host can set this and internetReachability. In Unity both are
        /// read-only, and the device supplies their values.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The phone's browser: a page on a host named in Host.WebHosts is fetched from there.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && Host.WebHosts.ContainsKey(uri.Host))
            {
                WWW page = new WWW(url);
                Console.WriteLine("OpenURL: " + (page.error ?? page.bytes.Length + " bytes"));
            }
        }
        /// <summary>
        /// In this stub this only prints and sets a flag for the host, so the code after the call
        /// keeps running. In a Unity player, it shuts the application down.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Host.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get; set; } = 2048;
    }

    public static class Time
    {
        public static float realtimeSinceStartup => (float)Host.clock;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.Error.WriteLine(message ?? "Null"); }
    }

    // Kept in PlayerPrefs.json in Host.DataFolder, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        static string FilePath => Host.DataFolder == null ? null : Path.Combine(Host.DataFolder, "PlayerPrefs.json");

        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            string path = FilePath;
            if (path == null || !File.Exists(path))
                return;
            var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
            foreach (var e in stored)
            {
                string v = e.Value[1];
                prefs[e.Key] = e.Value[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : e.Value[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        static void Save()
        {
            string path = FilePath;
            if (path == null)
                return;
            var stored = new Dictionary<string, string[]>();
            foreach (var e in prefs)
                stored[e.Key] = new[] { e.Value is int ? "i" : e.Value is float ? "f" : "s", Convert.ToString(e.Value, CultureInfo.InvariantCulture) };
            Directory.CreateDirectory(Host.DataFolder);
            File.WriteAllText(path, JsonSerializer.Serialize(stored));
        }

        static void Set(string key, object value) { prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }
}
