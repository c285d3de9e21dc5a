// Stands in for the Unity engine: UnityEngine.RenderMode.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
}
