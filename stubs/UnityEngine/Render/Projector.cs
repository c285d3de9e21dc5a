// Stands in for the Unity engine: UnityEngine.Projector: holds its material and projection size.
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
        public float aspectRatio { get; set; } = 1;
        public float orthographicSize { get; set; } = 2;
    }
}
