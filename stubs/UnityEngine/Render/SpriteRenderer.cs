// Stands in for the Unity engine: UnityEngine.SpriteRenderer: holds its sprite, colour and size.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }
    }
}
