// Stands in for the Unity engine: UnityEngine.GUIStyle and its GUIStyleState: plain holders of text settings.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle(string styleName) { }

        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
