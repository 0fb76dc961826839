// Stand-in for Unity's Instantiate: a deep clone of a GameObject hierarchy that copies serialized
// fields, remaps references inside the copy and copies [Serializable] classes by value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        /// <summary>Clones original under parent; place positions the clone before it wakes.</summary>
        internal static Object Instantiate(Object original, Transform parent, Action<Transform> place = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // All fields except those marked NonSerialized are copied here, including private
                // and readonly ones, whereas Unity copies only the serialized fields of such an
                // asset and leaves the rest to the new object's initializers.
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
                    if (pair.Key is Behaviour) ((Behaviour)pair.Value).CopyEnabled((Behaviour)pair.Key);
                }
            if (parent != null) clone.transform.SetParent(parent, false);
            if (place != null) place(clone.transform);
            if (!Host.BuildingAssets)
            {
                Host.Objects.AddRange(map.Values.OfType<GameObject>().Where(g => !Host.Objects.Contains(g)));
                foreach (var c in map.Values.OfType<Behaviour>().ToArray()) Host.Added(c);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true, source.transform.GetType());
            copy._asset = Host.BuildingAssets;
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source._components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform._children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform._parent = copy.transform;
                copy.transform._children.Add(cc.transform);
            }
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !all) continue;
                    if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
        {
            foreach (var f in Fields(from.GetType(), all))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object value;
                if (Copy(f.GetValue(from), f.FieldType, map, all, out value)) f.SetValue(to, value);
            }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, bool all, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            var obj = value as Object;
            if (obj != null) { Object mapped; if (map.TryGetValue(obj, out mapped)) result = mapped; return true; }
            if (value is UnityEventBase) { result = ((UnityEventBase)value).CloneWith(map); return true; }
            if (value is Delegate) return false;
            var vt = value.GetType();
            if (vt.IsArray)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(vt.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) { object e; if (Copy(src.GetValue(i), vt.GetElementType(), map, all, out e)) arr.SetValue(e, i); }
                result = arr;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) { object e; Copy(item, vt.GetGenericArguments()[0], map, all, out e); list.Add(e); }
                result = list;
                return true;
            }
            // A struct is kept as it is, so an Object reference inside it still points into the
            // original, unlike Unity, which remaps such references in serialized structs to the
            // clone.
            if (vt.IsValueType) return true;
            if (!vt.IsSerializable && !all) return false;
            if (!vt.IsSerializable) return true;
            var copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(vt);
            CopyFields(value, copy, map, all);
            result = copy;
            return true;
        }
    }
}
