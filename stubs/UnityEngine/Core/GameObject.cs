// Stands in for the Unity engine: UnityEngine.GameObject (components, activation, hierarchy search).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_KeepOnLoad, m_IsAsset;
        internal bool m_ActiveSelf = true;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && !m_IsAsset && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

        // Takes the object and its children out of the scene as an asset: no messages, not found, not unloaded.
        internal void MakeAsset()
        {
            var root = m_Transform.root.gameObject;
            if (root.activeInHierarchy) Lifecycle.ActivationChanged(root, false);
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_IsAsset = true;
                s_All.Remove(t.gameObject);
            }
        }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Lifecycle.ActivationChanged(this, !was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && !rt.IsAbstract && !rt.IsInterface && GetComponent(rt) == null) AddComponent(rt);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Lifecycle.Added(c);
            return c;
        }

        void ReplaceTransform(Transform nt)
        {
            var old = m_Transform;
            nt.m_GameObject = this;
            nt.TakeOver(old);
            m_Transform = nt;
            m_Components[0] = nt;
            old.m_Destroyed = true;
        }

        internal void RemoveComponent(Component c) => m_Components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => ToArray<T>(Collect(typeof(T), false, true, false));
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Collect(type, true, includeInactive, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ToArray<T>(Collect(typeof(T), true, includeInactive, false));
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            Walk(this, type, children, includeInactive, firstOnly, result);
            return result;
        }
        static void Walk(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                result.Add(c);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                Walk(child.gameObject, type, true, includeInactive, firstOnly, result);
                if (firstOnly && result.Count > 0) return;
            }
        }
        static T[] ToArray<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed) found |= Lifecycle.CallByName(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- lookup ----
        public static GameObject Find(string name)
        {
            foreach (var go in s_All)
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    var path = name.TrimStart('/');
                    int i = path.IndexOf('/');
                    if (go.transform.parent != null || go.name != path.Substring(0, i)) continue;
                    var t = go.transform.Find(path.Substring(i + 1));
                    if (t != null) return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        /// <summary>
        /// This stub gives an object named after the primitive that has only a Transform, while
        /// Unity also adds a MeshFilter, a MeshRenderer and a collider matching the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            bool active = activeInHierarchy;
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            Lifecycle.Destroying(this, active);
            foreach (var c in m_Components) c.m_Destroyed = true;
            m_Destroyed = true;
            m_Transform.SetParent(null, false);
            s_All.Remove(this);
        }
    }
}
