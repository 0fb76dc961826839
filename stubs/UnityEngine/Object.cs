// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, driven by the player loop in Host.cs. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int _nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] readonly int _id = ++_nextId;
        [NonSerialized] string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, t => { t.position = position; t.rotation = rotation; });
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Host.Later(t, () => Destroy(obj));
            else Host.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components attached to GameObjects in Host.Objects are searched.
            // FindObjectsOfType<GameObject>() therefore always gives an empty array in this stub,
            // unlike Unity, which returns the active GameObjects.
            return Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<T>().ToArray();
        }
    }

    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true, _asset, _dontDestroy;
        [NonSerialized] public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _asset = Host.BuildingAssets;
            AddComponent(typeof(Transform));
            if (!_asset) Host.Objects.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            _asset = asset;
            Attach((Component)Activator.CreateInstance(transformType));
            if (!_asset) Host.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (activeInHierarchy != was) Host.ActivationChanged(this, !was);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            c.name = name;
            _components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) && _components.Count > 0 && _components[0] is Transform) return _components[0];
            if (type == typeof(RectTransform) && _components.Count > 0 && !(_components[0] is RectTransform))
            {
                var old = (Transform)_components[0];
                var rt = new RectTransform();
                rt.CopyFrom(old);
                rt._gameObject = this;
                _components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy && !go._asset) return;
            list.AddRange(go._components.OfType<T>());
            foreach (var child in go.transform._children) Collect(child.gameObject, inactive, list);
        }

        public static GameObject Find(string name)
        {
            return name.Contains("/") ? Host.Find(name.TrimStart('/')) : Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
    }

    public partial class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;
        [NonSerialized] internal bool _awoken, _started, _onEnabled;

        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; Host.EnabledChanged(this); }
        }
        internal void CopyEnabled(Behaviour other) { _enabled = other._enabled; }
        public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!isActiveAndEnabled && !_gameObject._asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            _coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName);
            var c = StartCoroutine(m == null ? null : (IEnumerator)m.Invoke(this, null));
            if (c != null) c._methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in _coroutines.ToArray()) if (c._methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in _coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }

        public static void print(object message) { Debug.Log(message); }
    }

    public partial class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here, unlike Unity, whose CreateInstance also calls Awake and
        /// OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed partial class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal string _methodName;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _until;
        internal bool _done;
        /// <summary>The frame it last ran in: a coroutine started during a frame goes on in the next one.</summary>
        internal int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _done = true;
            _owner._coroutines.Remove(this);
        }

        // What the top enumerator yielded: seconds of game time or another coroutine (a nested
        // IEnumerator, WWW or WaitUntil included, is stepped itself).
        bool Waiting { get { return _wait is WaitForSeconds ? Time.time < _until : _wait is Coroutine && !((Coroutine)_wait)._done; } }

        internal void Step()
        {
            _frame = Time.frameCount;
            if (_done || Waiting) return;
            _wait = null;
            while (!_done)
            {
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator) { _stack.Push((IEnumerator)current); continue; }
                _wait = current;
                if (current is WaitForSeconds) _until = Time.time + ((WaitForSeconds)current).m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }
}
