// Stands in for the Unity engine: UnityEngine.Canvas: holds its render mode, camera and sorting; it draws nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
    }
}
