// Stands in for the Unity engine: UnityEngine.ParticleSystem: nothing is simulated, so a system is never playing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get { return false; } }

        public void Play() { }
        public void Stop() { }
    }
}
