// Stands in for the Unity engine: UnityEngine.SkinnedMeshRenderer (its local bounds).
namespace UnityEngine
{
    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; set; }
    }
}
