// Stands in for UnityEngine.Application, Time, Screen, SleepTimeout, Debug, Resources, TextAsset and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Application
    {
        public static string dataPath { get; internal set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; internal set; }
        public static string temporaryCachePath { get; internal set; }
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Loads Scenes/NAME.xml at the start of the next frame; an unknown scene prints an error.</summary>
        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            if (!Player.SceneExists(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in Scenes/"); return null; }
            var op = new AsyncOperation();
            Player.LoadLater(name, op);
            return op;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            Player.OpenedUrls.Add(url);
        }

        public static void Quit() { Player.QuitRequested = true; }
    }

    public sealed class Time
    {
        public static float time { get { return (float)Player.Now; } }
        public static float deltaTime { get { return 1 / 60f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeSinceLevelLoad { get { return (float)(Player.Now - Player.levelStart); } }
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; private set; }
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.Error.WriteLine(message ?? "Null"); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class Resources
    {
        internal static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

        /// <summary>The view Resources/PATH.xml as a template outside the scene; null if there is none.</summary>
        public static Object Load(string path)
        {
            GameObject go;
            if (cache.TryGetValue(path, out go)) return go;
            string file = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path + ".xml");
            if (!File.Exists(file)) return null;
            return cache[path] = ViewLoader.Load(file)[0];
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, written at every change.</summary>
    public sealed class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                var p = line.Split('\t');
                string v = Uri.UnescapeDataString(p[2]);
                values[Uri.UnescapeDataString(p[1])] = p[0] == "int" ? int.Parse(v) : (object)v;
            }
        }

        public static void Save()
        {
            System.IO.File.WriteAllLines(File, values.Select(kv => (kv.Value is int ? "int" : "string") + "\t"
                + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).ToArray());
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value) { values[key] = value; Save(); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
    }
}
