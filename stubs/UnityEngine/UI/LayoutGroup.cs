// Stands in for the Unity engine: UnityEngine.UI.LayoutGroup: holds its padding; it arranges nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
