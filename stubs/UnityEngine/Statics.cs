// Stand-in for Unity's static services: Time, Input, Application, Screen, settings, Debug,
// PlayerPrefs (one file) and Resources (the plain files under the build's Resources folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.deltaTime; } }
        public static float realtimeSinceStartup { get { return Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    /// <summary>A key or button typed into the player counts as down for exactly one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }

        /// <summary>The key is down during the next frame.</summary>
        public static void Press(KeyCode key) { s_pending.Add(key); }

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_down.UnionWith(s_pending);
            s_pending.Clear();
        }

        internal static void EndFrame() { s_down.Clear(); }

        internal static void Clear()
        {
            s_pending.Clear();
            s_down.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17,
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The game's data folder, inside the install folder (the build output).</summary>
        public static string dataPath { get { return Path.Combine(Engine.BasePath, "Catchfish_Data").Replace('\\', '/'); } }
        public static string persistentDataPath { get { return dataPath; } }

        /// <summary>The URLs opened, in order; each is also printed.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 614;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static int s_level;

        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    /// <summary>Every log line goes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    /// <summary>Keys and values in one text file, written on every change: "key\ttype\tvalue" per line.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_filePath;

        public static string FilePath
        {
            get { return s_filePath ?? Path.Combine(Engine.BasePath, "PlayerPrefs.txt"); }
            set { s_filePath = value; s_values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return s_values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values) sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
    }

    /// <summary>
    /// Loads from the Resources folder of the build: a view (path.view) as a GameObject template,
    /// any other file as a TextAsset, a ScriptableObject from JSON (path.json); sounds, textures and
    /// fonts are blank placeholders named after their file.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static string s_root;

        public static string RootPath
        {
            get { return s_root ?? Path.Combine(Engine.BasePath, "Resources"); }
            set { s_root = value; s_cache.Clear(); }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object loaded = LoadFile(path, systemTypeInstance);
            if (loaded != null)
            {
                loaded.name = Path.GetFileName(path);
                s_cache[key] = loaded;
            }
            return loaded;
        }

        private static string FindFile(string path, string extension)
        {
            string full = Path.Combine(RootPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) != name) continue;
                if (extension == null ? !f.EndsWith(".view") : f.EndsWith(extension)) return f;
            }
            return null;
        }

        private static Object LoadFile(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                string view = FindFile(path, ".view");
                if (view != null) return ViewReader.Read(File.ReadAllText(view), false)[0];
                if (type == typeof(GameObject)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = FindFile(path, ".json");
                if (json == null) return null;
                System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
                return (Object)System.Text.Json.JsonSerializer.Deserialize(File.ReadAllText(json), type, options);
            }
            string file = FindFile(path, null);
            if (file == null) return null;
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(File.ReadAllBytes(file));
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
            if (type == typeof(Font)) return new Font();
            if (type == typeof(Sprite)) return new Sprite();
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_cache))
            {
                if (ReferenceEquals(pair.Value, assetToUnload)) s_cache.Remove(pair.Key);
            }
        }
    }
}
