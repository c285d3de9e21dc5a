// Stands in for the Unity engine: the copy Object.Instantiate makes (hierarchy, components and their
// serialized field values, references inside the copied hierarchy pointing at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var pairs = new List<(Component src, Component dst)>();
            var root = Build(srcGo, map, pairs);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            root.name = srcGo.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldStays);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            root.m_ActiveSelf = srcGo.activeSelf;
            if (root.activeInHierarchy) Lifecycle.ActivationChanged(root, true);
            return (Object)map[original];
        }

        // Makes the copy of a GameObject and its children, inactive and without calling any message yet.
        static GameObject Build(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = false;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.m_Children)
            {
                var cg = Build(child.gameObject, map, pairs);
                cg.transform.SetParent(go.transform, false);
                cg.m_ActiveSelf = child.gameObject.activeSelf;
                cg.transform.CopyFrom(child);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    var v = Copy(f.GetValue(src), map, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool Serialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static object Copy(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Skip;
            // Unlike Unity, which gives each field its own copy of a plain serializable object, a
            // reference shared inside the copied hierarchy stays shared in the copy, and cycles
            // are copied too.
            if (map.TryGetValue(v, out var done)) return done;
            // Unity serializes no list or array whose elements are lists or arrays and leaves such
            // a field out of the copy; this stub copies it element by element.
            if (v is Array a)
            {
                var et = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) return Skip;
                var na = Array.CreateInstance(et, a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, engine); if (e != Skip) na.SetValue(e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) return Skip;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var c = Copy(e, map, engine); if (c != Skip) nl.Add(c); }
                return nl;
            }
            bool serializable = (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))) || t.Assembly == s_Engine;
            if (!serializable) return engine ? v : Skip;
            bool noCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null;
            if (t.IsAbstract || (noCtor && t.Assembly == s_Engine)) return engine ? v : Skip;
            // As the engine does, a script's class with no parameterless constructor is made without running one.
            var n = noCtor ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
