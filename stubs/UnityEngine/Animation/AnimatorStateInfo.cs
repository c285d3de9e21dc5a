// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo: the state an Animator last played, already at its end.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly int m_Hash;

        internal AnimatorStateInfo(int hash) { m_Hash = hash; }

        public float normalizedTime { get { return 1f; } }

        public bool IsName(string name) { return m_Hash != 0 && m_Hash == Animator.StringToHash(name); }
    }
}
