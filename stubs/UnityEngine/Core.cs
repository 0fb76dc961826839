// Stand-in for Unity's core services: simulated Time, PlayerPrefs kept in a file, Resources as a
// registry, Debug printing to stdout, Application, Screen, SystemInfo and injected Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time, deltaTime, realtimeSinceStartup;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0;
            fixedDeltaTime = 0.02f; frameCount = 0;
        }

        internal static void Advance(float step, float speed)
        {
            frameCount++;
            // Both clocks move by the scaled step, so realtimeSinceStartup follows the speed and
            // the simulated frames here, unlike Unity, where it is wall-clock time unaffected by
            // timeScale.
            deltaTime = step * speed;
            realtimeSinceStartup += deltaTime;
            time += deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        static void Write(LogType type, object message)
        {
            var text = (type == LogType.Log ? "" : type + ": ") + (message == null ? "Null" : message.ToString());
            Console.WriteLine(text);
            Host.Log.Add(text);
            Application.Raise(message == null ? "Null" : message.ToString(), type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> _values;
        static string _file;

        static Dictionary<string, object> Values
        {
            get { if (_values == null || _file != FilePath) Reload(); return _values; }
        }
        // A folder of its own: the game clears old files of persistentDataPath itself, as a phone keeps prefs apart.
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs", "PlayerPrefs.txt"); } }

        /// <summary>Reads the prefs file of the current data folder again.</summary>
        public static void Reload()
        {
            _file = FilePath;
            _values = new Dictionary<string, object>();
            if (!File.Exists(_file)) return;
            foreach (var line in File.ReadAllLines(_file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                var key = Uri.UnescapeDataString(p[1]);
                var raw = Uri.UnescapeDataString(p[2]);
                _values[key] = p[0] == "i" ? int.Parse(raw) : (object)raw;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value.ToString())).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>
        /// Each set rewrites the whole file at once, unlike Unity, which writes prefs only on Save
        /// or on quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under a Resources path, as the game's scenes code builds its prefabs.</summary>
        public static void Register(string path, Object asset) { _assets[path] = asset; }
        internal static void Clear() { _assets.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (_assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
            // A missing sprite, texture or clip yields a blank 1×1 asset, cached under the path,
            // where Unity returns null.
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip))
            {
                asset = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)
                    : type == typeof(AudioClip) ? new AudioClip() : (Object)new Texture2D(1, 1);
                asset.name = path;
                _assets[path] = asset;
                return asset;
            }
            return null;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always empty here, unlike Unity, which passes one.
        /// </summary>
        internal static void Raise(string message, LogType type) { if (logMessageReceived != null) logMessageReceived(message, "", type); }

        public static string version = "1.0";
        public static string identifier = "com.example.angkot";
        /// <summary>
        /// Always reachable whatever the network, unlike Unity, which reports the device's actual
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The data folder: the UNITY_DATA_PATH setting, else .data in the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? ".data"); }
        }

        public static void OpenURL(string url)
        {
            // The URL is only recorded and printed; no browser opens.
            Host.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            // Only a flag is set and the process keeps running, where a Unity player would quit.
            Host.QuitRequested = true;
        }

        /// <summary>Writes the current screen (blank: nothing is drawn) as a PNG under the data folder.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file is written at once as a blank image, whereas Unity renders the frame and
            // writes it at the end of that frame.
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static partial class Screen
    {
        public static int width = 720, height = 1280;
        public static float dpi = 320f;
    }

    public static partial class SystemInfo
    {
        /// <summary>A stable id of this machine's data folder, as the device id is for a phone.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "prefs", "device-id.txt");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static partial class Input
    {
        static readonly List<Touch> _nextTouches = new List<Touch>();
        static readonly List<KeyCode> _nextKeys = new List<KeyCode>();
        static Touch[] _touches = new Touch[0];
        static readonly List<KeyCode> _keys = new List<KeyCode>();

        internal static void Inject(Vector2? point, KeyCode? key)
        {
            // Each injected point becomes one Began touch that lasts a single frame, and no Moved
            // or Ended phase follows, unlike Unity's touch tracking.
            if (point.HasValue) _nextTouches.Add(new Touch { position = point.Value, phase = TouchPhase.Began });
            if (key.HasValue) _nextKeys.Add(key.Value);
        }
        internal static void Clear() { _nextTouches.Clear(); _nextKeys.Clear(); EndFrame(); }
        internal static void BeginFrame()
        {
            _touches = _nextTouches.ToArray();
            _nextTouches.Clear();
            _keys.Clear();
            _keys.AddRange(_nextKeys);
            _nextKeys.Clear();
        }
        internal static void EndFrame() { _touches = new Touch[0]; _keys.Clear(); }

        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1
    }
}
