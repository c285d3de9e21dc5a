// Stands in for the Unity engine: UnityEngine.UI.Text: holds its string and settings; with no font metrics its preferred sizes are 0.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public virtual float preferredWidth { get { return 0; } }
        public virtual float preferredHeight { get { return 0; } }

        public TextGenerator cachedTextGenerator
        {
            get
            {
                // This stub builds and populates a new generator on every read, where Unity's Text
                // keeps one cached generator and reuses it.
                var generator = new TextGenerator();
                generator.Populate(m_Text, GetGenerationSettings(rectTransform.rect.size));
                return generator;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // Only font, size and extents are filled here, whereas Unity's Text also passes
            // alignment, rich text, best fit and its other settings.
            return new TextGenerationSettings { font = m_Font, fontSize = m_FontSize, generationExtents = extents };
        }
    }
}
