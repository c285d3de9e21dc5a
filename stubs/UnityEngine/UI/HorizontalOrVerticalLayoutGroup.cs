// Stands in for the Unity engine: UnityEngine.UI.HorizontalOrVerticalLayoutGroup (spacing between children).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
}
