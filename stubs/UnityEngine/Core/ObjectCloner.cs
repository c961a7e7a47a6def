// Part of the Unity engine stand-in: Instantiate's copy of a GameObject with its children and components. As in Unity,
// the serialized fields (public or [SerializeField], not [NonSerialized]) are copied: lists, arrays and [Serializable]
// classes deeply, and references into the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            return EngineLoop.Build(() =>
            {
                var root = CopyObjects(source, null, map, made);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
                return root;
            }, r => made);
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, activeSelfValue = src.activeSelfValue };
            made.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.rectTransform; var s = src.rectTransform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            t.anchorMin = s.anchorMin; t.anchorMax = s.anchorMax; t.pivot = s.pivot; t.sizeDelta = s.sizeDelta;
            if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.components.Add(copy);
                EngineLoop.RegisterComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
            }
            foreach (var child in s.children) CopyObjects(child.gameObject, t, map, made);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral)
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                bool ok;
                var v = CopyValue(f.GetValue(src), f.FieldType, map, depth, out ok);
                if (ok) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out bool ok)
        {
            ok = true;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            // Past a nesting depth of 7, the value is dropped and the copy's field keeps whatever
            // its constructor set. Unity's own serialization depth limit is 10 levels.
            if (depth > 7) { ok = false; return null; }
            if (value is Array arr && arr.Rank == 1)
            {
                var et = type.GetElementType() ?? arr.GetType().GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { bool e; copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1, out e), i); }
                return copy;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) { bool e; copy.Add(CopyValue(item, et, map, depth + 1, out e)); }
                return copy;
            }
            // Structs are returned as they are, so every field is kept, serialized or not, and
            // Object references inside them still point into the source hierarchy. Unity copies a
            // [Serializable] struct field by field and remaps those references.
            if (vt.IsValueType) return value;
            if (value is Array) { ok = false; return null; }
            if (vt.IsSerializable && !vt.IsGenericType && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            ok = false;
            return null;
        }
    }
}
