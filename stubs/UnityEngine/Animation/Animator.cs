// Stands in for the Unity engine: UnityEngine.Animator: holds its parameters and the state last played; nothing animates,
// so a played state reads as finished (normalizedTime 1) at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        int m_StateHash;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;

        /// <summary>
        /// Unlike Unity's fixed hash, string.GetHashCode changes from one process to the next on
        /// modern .NET, so these hashes only match within one run.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }

        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName)); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName)); }
        public void Play(int stateNameHash) { m_StateHash = stateNameHash; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash); }
        public void Rebind() { m_StateHash = 0; m_Parameters.Clear(); }

        public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Parameters[id] = value; }
        public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Parameters[id] = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_StateHash); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }
}
