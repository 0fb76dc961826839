// Stand-in for UnityEngine.Events, the inspector attributes and UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>A list of listeners; a copy made by Instantiate points listeners on copied objects at the copies.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var l in _listeners)
            {
                var target = l.Target as Object;
                Object mapped;
                // Every listener is copied, and one is re-pointed when its target was copied too;
                // Unity's Instantiate keeps only persistent listeners set in the inspector, not
                // ones added by AddListener.
                copy._listeners.Add(target != null && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(l.GetType(), mapped, l.Method) : l);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void Invoke() { foreach (UnityAction l in _listeners.ToArray()) l(); }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// Header, Tooltip, Space and TextArea throw their arguments away in this stub; Unity's
    /// attributes keep them in public readonly fields.
    /// </summary>
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }

    /// <summary>Marks a method the editor's context menu runs (the host's `menu` command).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Takes one required type only; Unity's RequireComponent also has constructors for two and
        /// three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Action Build;
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<Scene> _scenes = new List<Scene>();
        static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded = delegate { };

        /// <summary>Registers a scene that the game's scenes code builds; the build index is the registration order.</summary>
        public static void Register(string name, Action build)
        {
            _scenes.RemoveAll(s => s.name == name);
            _scenes.Add(new Scene { name = name, Build = build });
        }

        internal static void Clear() { _scenes.Clear(); _active = default(Scene); }
        public static int sceneCountInBuildSettings { get { return _scenes.Count; } }
        public static Scene GetActiveScene() { return _active; }

        internal static int IndexOf(string name)
        {
            var i = _scenes.FindIndex(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }

        internal static Scene Activate(int index) { return _active = _scenes[index]; }
        /// <summary>
        /// The mode is always Single, since this stub has no additive scene loading.
        /// </summary>
        internal static void RaiseLoaded(Scene scene) { sceneLoaded(scene, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0) return;
            if (sceneBuildIndex >= _scenes.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Host.RequestScene(sceneBuildIndex);
        }
    }
}
