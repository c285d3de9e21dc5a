// Stands in for the Unity engine: UnityEngine.CanvasGroup: holds its alpha and raycast flag.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }
}
