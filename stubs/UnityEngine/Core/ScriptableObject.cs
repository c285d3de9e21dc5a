// Stands in for the Unity engine: UnityEngine.ScriptableObject (a data asset; Awake/OnEnable on creation).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Find(type, "Awake")?.Invoke(so, null);
            Lifecycle.Find(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
    }
}
