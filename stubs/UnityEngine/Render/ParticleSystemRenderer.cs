// Stands in for the Unity engine: UnityEngine.ParticleSystemRenderer.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
