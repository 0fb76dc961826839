// Stand-in for Unity's core services: simulated Time, PlayerPrefs kept in a file, Resources as a
// registry, Debug printing to stdout, Application, Screen, SystemInfo and injected Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, fixedTime, timeSinceLevelLoad;
        public static float fixedDeltaTime = 0.02f, timeScale = 1f;
        public static int frameCount;
        public static float smoothDeltaTime { get { return deltaTime; } }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = timeSinceLevelLoad = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }

        internal static void Advance(float step, float speed)
        {
            frameCount++;
            unscaledDeltaTime = step * speed;
            deltaTime = unscaledDeltaTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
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
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color color) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color color, float duration) { }
        public static bool isDebugBuild { get { return true; } }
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
                _values[key] = p[0] == "i" ? int.Parse(raw) : p[0] == "f" ? float.Parse(raw, System.Globalization.CultureInfo.InvariantCulture) : (object)raw;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                var type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                var raw = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(raw)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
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

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (_assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
            {
                asset = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)
                    : type == typeof(AudioClip) ? new AudioClip() : type == typeof(Material) ? new Material() : (Object)new Texture2D(1, 1);
                asset.name = path;
                _assets[path] = asset;
                return asset;
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return _assets.Where(kv => kv.Key.StartsWith(path)).Select(kv => kv.Value).OfType<T>().ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, WindowsEditor = 7 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Indonesian = 18, English = 10 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string message, LogType type) { if (logMessageReceived != null) logMessageReceived(message, "", type); }

        internal static bool paused;
        public static string version = "1.0";
        public static string identifier = "com.example.angkot";
        public static string productName = "Angkot";
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Indonesian; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The data folder: the UNITY_DATA_PATH setting, else .data in the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? ".data"); }
        }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static string dataPath { get { return persistentDataPath; } }

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }

        /// <summary>Writes the current screen (blank: nothing is drawn) as a PNG under the data folder.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static partial class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { Application.CaptureScreenshot(filename); }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

    public static partial class Screen
    {
        public static int width = 720, height = 1280;
        public static float dpi = 320f;
        public static int sleepTimeout;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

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
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static partial class Input
    {
        static readonly List<Touch> _nextTouches = new List<Touch>();
        static readonly List<KeyCode> _nextKeys = new List<KeyCode>();
        static Touch[] _touches = new Touch[0];
        static readonly List<KeyCode> _keys = new List<KeyCode>();
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        internal static void Inject(Vector2? point, KeyCode? key)
        {
            if (point.HasValue) _nextTouches.Add(new Touch { position = point.Value, phase = TouchPhase.Began, tapCount = 1, fingerId = _nextTouches.Count });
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
            if (_touches.Length > 0) mousePosition = _touches[0].position;
        }
        internal static void Dispatch() { }
        internal static void EndFrame() { _touches = new Touch[0]; _keys.Clear(); }

        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool anyKeyDown { get { return _keys.Count > 0 || _touches.Length > 0; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _touches.Length > 0; }
        public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1
    }
}
