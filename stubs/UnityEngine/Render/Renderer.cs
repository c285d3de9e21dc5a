// Stands in for the Unity engine: UnityEngine.Renderer: holds its materials, bounds and sorting; it draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
        public Material material
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; }
        }
    }
}
