// Stands in for the Unity engine: UnityEngine.Sprite: a plain holder of a texture area.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100;
    }
}
