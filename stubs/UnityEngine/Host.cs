// Stand-in for the Unity player loop: creation and activation messages, frames with simulated time,
// FixedUpdate steps, coroutines, Invoke, end-of-frame destroys and scene loads, injected input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Every live GameObject of the scene (and DontDestroyOnLoad ones), in creation order.</summary>
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Everything Debug printed since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>URLs the game asked the platform to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>The simulated wall clock: advances one frame step each frame, whatever the game's speed.</summary>
        public static DateTime WallClock = DateTime.UtcNow;
        /// <summary>How much faster than the wall clock game time runs (a speed hack when above 1).</summary>
        public static float SpeedHack = 1f;
        /// <summary>
        /// Every Frame advances time by this fixed step, 20 frames a second, whereas a Unity frame
        /// lasts as long as it really takes.
        /// </summary>
        public const float FrameStep = 0.05f;
        public static bool QuitRequested;

        internal static bool BuildingAssets;
        static bool _deferAwake;
        static readonly List<Behaviour> _deferred = new List<Behaviour>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Action>> _later = new List<KeyValuePair<float, Action>>();
        static readonly List<KeyValuePair<int, Action>> _nextFrame = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static int? _pendingScene;
        static float _fixedAccum;

        class Invocation { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }

        sealed class Scope : IDisposable
        {
            readonly Action _end;
            public Scope(Action end) { _end = end; }
            public void Dispose() { _end(); }
        }

        /// <summary>GameObjects made inside are inert prefab assets, as Resources and prefab fields hold them.</summary>
        public static IDisposable AssetScope()
        {
            bool was = BuildingAssets;
            BuildingAssets = true;
            return new Scope(() => BuildingAssets = was);
        }

        public static void Reset()
        {
            // OnDestroy may make new objects (a loader starting the next download): destroy those too.
            for (int i = 0; i < 10 && Objects.Count > 0; i++) foreach (var go in Objects.ToArray()) DestroyNow(go);
            Objects.Clear(); _deferred.Clear(); _destroyQueue.Clear(); _invokes.Clear(); _later.Clear(); _nextFrame.Clear();
            Log.Clear(); OpenedUrls.Clear();
            _pendingScene = null; _fixedAccum = 0; SpeedHack = 1f; QuitRequested = false; BuildingAssets = false; _deferAwake = false;
            WallClock = DateTime.UtcNow;
            Time.Reset();
            Input.Clear();
            Resources.Clear();
            SceneManager.Clear();
            PlayerPrefs.Reload();
            Advertisements.Advertisement.NextResult = Advertisements.ShowResult.Finished;
            Purchasing.StandardPurchasingModule.Approved = false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[key] = m;
        }

        /// <summary>Calls a message on a component as Unity does: by name, any access, logging its exception.</summary>
        internal static object Message(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(c, ps.Length == 0 ? null : args.Length == ps.Length ? args : ps.Select(p => p.DefaultValue).ToArray());
                // Any message that returns an enumerator runs as a coroutine, Awake and Update
                // included; Unity starts coroutines this way only for some messages, such as
                // Start.
                if (result is System.Collections.IEnumerator && c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled)
                    ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static bool Live(Behaviour b) { return !b._destroyed && !b._gameObject._asset && b._gameObject.activeInHierarchy; }

        static void Wake(Behaviour b)
        {
            if (b._destroyed || !b._gameObject.activeInHierarchy) return;
            if (!b._awoken) { b._awoken = true; Message(b, "Awake"); }
            if (!b._destroyed && b.enabled && !b._onEnabled && b._gameObject.activeInHierarchy) { b._onEnabled = true; Message(b, "OnEnable"); }
        }

        internal static void Added(Component c)
        {
            var b = c as Behaviour;
            if (b == null || c._gameObject._asset) return;
            if (_deferAwake) _deferred.Add(b);
            else Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b._awoken || !Live(b)) return;
            if (b.enabled && !b._onEnabled) { b._onEnabled = true; Message(b, "OnEnable"); }
            else if (!b.enabled && b._onEnabled) { b._onEnabled = false; Message(b, "OnDisable"); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go._asset) return;
            foreach (var b in go.GetComponentsInChildren<Behaviour>(true).Where(x => x._gameObject.activeInHierarchy == active).ToArray())
            {
                if (active)
                {
                    if (_deferAwake) { if (!_deferred.Contains(b)) _deferred.Add(b); }
                    else Wake(b);
                }
                else
                {
                    if (b._onEnabled) { b._onEnabled = false; Message(b, "OnDisable"); }
                    var mb = b as MonoBehaviour;
                    if (mb != null) mb.StopAllCoroutines();
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                foreach (var child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go._components.ToArray()) DestroyComponent(c);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                go._destroyed = true;
                Objects.Remove(go);
            }
            else if (comp is Transform) DestroyNow(comp._gameObject);
            else if (comp != null)
            {
                DestroyComponent(comp);
                comp._gameObject._components.Remove(comp);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null && !c._gameObject._asset)
            {
                if (b._onEnabled) { b._onEnabled = false; Message(b, "OnDisable"); }
                if (b._awoken) Message(b, "OnDestroy");
                var mb = b as MonoBehaviour;
                if (mb != null) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
            }
            c._destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            _invokes.Add(new Invocation { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }
        /// <summary>Runs an action on the next frame, as platform callbacks arrive after the call that asked.</summary>
        public static void NextFrame(Action action)
        {
            _nextFrame.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        internal static void Later(float seconds, Action action)
        {
            _later.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        /// <summary>Builds a registered scene now, as a scene load does at the end of a frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (var go in Objects.Where(g => g.transform._parent == null && !g._dontDestroy).ToArray()) DestroyNow(go);
            _invokes.RemoveAll(i => i.Target._destroyed);
            var scene = SceneManager.Activate(buildIndex);
            _deferAwake = true;
            try { scene.Build(); }
            finally { _deferAwake = false; }
            AwakeDeferred();
            SceneManager.RaiseLoaded(scene);
        }
        public static void LoadScene(string name) { LoadScene(SceneManager.IndexOf(name)); }

        internal static void RequestScene(int buildIndex) { _pendingScene = buildIndex; }

        static void AwakeDeferred()
        {
            var list = _deferred.ToArray();
            _deferred.Clear();
            foreach (var b in list) Wake(b);
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return Objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g._components.ToArray()).OfType<Behaviour>();
        }

        static void Each(string message, Func<Behaviour, bool> when = null)
        {
            foreach (var b in LiveBehaviours().ToArray())
                if (Live(b) && b.enabled && b._started && (when == null || when(b))) Message(b, message);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            WebCall.AwaitPending();
            Time.Advance(FrameStep, SpeedHack);
            WallClock = WallClock.AddSeconds(FrameStep);
            Input.BeginFrame();
            foreach (var b in LiveBehaviours().Where(x => x.enabled && x._awoken && !x._started).ToArray())
            {
                if (!Live(b) || !b.enabled || b._started) continue;
                b._started = true;
                Message(b, "Start");
            }
            _fixedAccum += Time.deltaTime;
            // As many FixedUpdate steps run as the accumulated time holds, with no cap like
            // Unity's Time.maximumDeltaTime; the remainder carries over to the next frame.
            while (_fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                _fixedAccum -= Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            foreach (var n in _nextFrame.Where(x => x.Key < Time.frameCount).ToArray())
            {
                _nextFrame.Remove(n);
                Guard(n.Value);
            }
            Each("Update");
            foreach (var mb in LiveBehaviours().OfType<MonoBehaviour>().ToArray())
                foreach (var c in mb._coroutines.ToArray()) if (c._frame != Time.frameCount) c.Step();
            foreach (var i in _invokes.Where(x => Time.time >= x.Time).ToArray())
            {
                if (i.Target._destroyed) { _invokes.Remove(i); continue; }
                if (i.Repeat > 0) i.Time += i.Repeat; else _invokes.Remove(i);
                Message(i.Target, i.Method);
            }
            foreach (var l in _later.Where(x => Time.time >= x.Key).ToArray()) { _later.Remove(l); Guard(l.Value); }
            Each("LateUpdate");
            foreach (var obj in _destroyQueue.ToArray()) DestroyNow(obj);
            _destroyQueue.Clear();
            Input.EndFrame();
            if (_pendingScene.HasValue)
            {
                int index = _pendingScene.Value;
                _pendingScene = null;
                LoadScene(index);
            }
        }

        /// <summary>Runs frames for this many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Sends OnApplicationPause to every live script, as the platform does on leaving and coming back.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in LiveBehaviours().ToArray()) if (b._awoken) Message(b, "OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every live script.</summary>
        public static void Quit()
        {
            foreach (var b in LiveBehaviours().ToArray()) if (b._awoken) Message(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Runs the GUI pass: OnGUI on every live script.</summary>
        public static void Gui() { Each("OnGUI"); }

        /// <summary>The GameObject at a path from the scene root, active or not ("Canvas/Shop/Buy").</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var root in Objects.Where(g => g.transform._parent == null && g.name == parts[0]).ToArray())
            {
                if (parts.Length == 1) return root;
                var t = root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>The scene's root objects.</summary>
        public static GameObject[] Roots { get { return Objects.Where(g => g.transform._parent == null).ToArray(); } }

        /// <summary>Presses a Button (or toggles a Toggle) now, only if it is active and interactable.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var button = go.GetComponent<UI.Button>();
            if (button != null && button.IsInteractable() && button.enabled) { Guard(button.onClick.Invoke); return true; }
            var toggle = go.GetComponent<UI.Toggle>();
            if (toggle != null && toggle.IsInteractable() && toggle.enabled) { Guard(() => toggle.isOn = !toggle.isOn); return true; }
            return false;
        }

        /// <summary>Runs a handler as the engine does: an exception is logged and the frame goes on.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        /// <summary>Calls OnMouseDown on the object's scripts, as a click on its collider does.</summary>
        public static bool MouseDown(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            foreach (var b in go.GetComponents<MonoBehaviour>()) if (b.enabled) Message(b, "OnMouseDown");
            return true;
        }

        public static void Touch(Vector2 point) { Input.Inject(point, null); }
        public static void Key(KeyCode key) { Input.Inject(null, key); }
    }
}
