// Stands in for the Unity engine: UnityEngine.Behaviour (enabled flag).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed && gameObject != null && gameObject.activeInHierarchy)
                    Lifecycle.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }
}
