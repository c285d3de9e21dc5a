// Stands in for the Unity engine: UnityEngine.TextGenerationSettings.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public Vector2 generationExtents;
    }
}
