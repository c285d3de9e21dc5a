// Stands in for the Unity engine: UnityEngine.AsyncOperation (a task that finishes in a later frame).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        float m_Progress;
        bool m_AllowSceneActivation = true;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;
        public virtual float progress { get => m_IsDone ? 1f : m_Progress; internal set => m_Progress = value; }
        public int priority { get; set; }
        public bool allowSceneActivation
        {
            get => m_AllowSceneActivation;
            set { m_AllowSceneActivation = value; if (value) m_OnActivationAllowed?.Invoke(); }
        }
        internal Action m_OnActivationAllowed;

        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            m_IsDone = true;
            var c = m_Completed;
            m_Completed = null;
            if (c != null) FrameDriver.Post(() => c(this));
        }
    }
}
