// Stand-in for Unity's Instantiate: clones a hierarchy and its components' serialized fields,
// pointing references into the original at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name + (map.Count == 0 ? "(Clone)" : ""));
            copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            var t = original.transform;
            copy.transform.localPosition = t.localPosition;
            copy.transform.localRotation = t.localRotation;
            copy.transform.localScale = t.localScale;
            copy.tag = original.tag;
            copy.layer = original.layer;
            foreach (var c in original.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = copy;
                copy.components.Add(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
            }
            foreach (var child in t.children.ToArray())
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
                cc.SetActive(child.gameObject.activeSelf);
            }
            foreach (var c in copy.components) EngineLoop.Added(c);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            if (value is IList l && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            }
            // Any other value is returned as it is, so a list of plain values or a serializable
            // class object is shared by the original and the clone, where Unity's Instantiate
            // gives the clone its own copy.
            return value;
        }
    }
}
