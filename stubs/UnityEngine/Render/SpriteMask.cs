// Stands in for the Unity engine: UnityEngine.SpriteMask: holds its sprite.
namespace UnityEngine
{
    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
