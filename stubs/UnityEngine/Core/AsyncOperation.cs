// Stands in for the Unity engine: UnityEngine.AsyncOperation (a task that finishes in a later frame).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        float m_Progress;

        public bool isDone => m_IsDone;
        public virtual float progress { get => m_IsDone ? 1f : m_Progress; internal set => m_Progress = value; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete() => m_IsDone = true;
    }
}
