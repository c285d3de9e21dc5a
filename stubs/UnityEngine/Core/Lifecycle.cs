// Stands in for the Unity engine: calls the MonoBehaviour messages (Awake, OnEnable, Start, Update, ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // Behaviours that have had Awake, in that order; the frame driver updates them.
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var mi)) return mi;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (mi == null || m.GetParameters().Length == 0)) mi = m;
            s_Methods[(type, name)] = mi;
            return mi;
        }

        internal static object CallForResult(MonoBehaviour mb, string name, object arg)
        {
            var mi = Find(mb.GetType(), name);
            if (mi == null) return null;
            var ps = mi.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try { return mi.Invoke(mi.IsStatic ? null : mb, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            catch (ArgumentException e) { Debug.LogError(mb.GetType().Name + "." + name + ": " + e.Message); return null; }
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            if (Find(mb.GetType(), name) == null) return false;
            var r = CallForResult(mb, name, arg);
            if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return true;
        }

        static void Message(MonoBehaviour mb, string name) => CallByName(mb, name, null);

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Message(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.m_OnEnabled)
            {
                mb.m_OnEnabled = true;
                Message(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                Message(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (active) Activate(mb);
                else { Deactivate(mb); mb.StopAllCoroutines(); }
                if (go.activeInHierarchy != active) return;
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Activate(mb); else Deactivate(mb);
        }

        internal static void Destroying(Object obj, bool active)
        {
            var list = obj is GameObject go ? go.m_Components.ToArray() : new[] { (Component)obj };
            foreach (var c in list)
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (active) Deactivate(mb);
                mb.StopAllCoroutines();
                Invoker.Cancel(mb, null);
                if (mb.m_Awoken) Message(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
        }

        // One pass of a per-frame message over the live, enabled behaviours.
        internal static void Broadcast(string name)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabled) continue;
                Message(mb, name);
            }
        }

        internal static void BroadcastArg(string name, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) CallByName(mb, name, arg);
        }

        internal static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Message(mb, "Start");
            }
        }
    }

    internal static class Invoker
    {
        class Entry { public MonoBehaviour mb; public string name; public float at, repeat; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour mb, string name, float time, float repeat)
            => s_Entries.Add(new Entry { mb = mb, name = name, at = Time.time + time, repeat = repeat });

        // A null behaviour cancels every pending call.
        internal static void Cancel(MonoBehaviour mb, string name) => s_Entries.RemoveAll(e => (mb is null || e.mb == (object)mb) && (name == null || e.name == name));

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.at > Time.time || !s_Entries.Contains(e)) continue;
                if (e.repeat > 0f) e.at += e.repeat; else s_Entries.Remove(e);
                if (e.mb.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (!Lifecycle.CallByName(e.mb, e.name, null))
                    Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
            }
        }
    }
}
