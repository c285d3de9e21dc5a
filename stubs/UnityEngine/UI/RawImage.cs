// Stands in for the Unity engine: UnityEngine.UI.RawImage: holds its texture; SetNativeSize sizes it to the texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        public void SetNativeSize()
        {
            if (m_Texture != null)
                rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }
}
