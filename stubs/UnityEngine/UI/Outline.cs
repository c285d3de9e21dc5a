// Stands in for the Unity engine: UnityEngine.UI.Outline: holds its colour; with nothing drawn it leaves the mesh as it is.
namespace UnityEngine.UI
{
    public class Outline : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }

        public override void ModifyMesh(VertexHelper vh) { }
    }
}
