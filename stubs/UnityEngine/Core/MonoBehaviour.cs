// Stands in for the Unity engine: UnityEngine.MonoBehaviour (coroutines, Invoke, lifecycle flags).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnabled;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A method that is not found gives null silently here; Unity logs an error.
            var r = Lifecycle.CallForResult(this, methodName, value) as IEnumerator;
            return r == null ? null : StartCoroutine(r);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopWhere(c => c.m_Owner == this && c.m_Routine == routine);
        public void StopAllCoroutines() => Coroutine.StopWhere(c => c.m_Owner == this);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);
    }
}
