// Stands in for the Unity engine: UnityEngine.Events.UnityEvent: Invoke calls the listeners in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds only listeners added in code, whereas Unity's UnityEvent also calls persistent
    /// listeners set in the Inspector.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var call in m_Calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var call in m_Calls.ToArray()) call(arg0); }
    }
}
