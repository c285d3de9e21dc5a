// Stands in for the Unity engine: UnityEngine.UIVertex.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
