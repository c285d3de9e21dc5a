// Stands in for the Unity engine: UnityEngine.AnimationCullingType.
namespace UnityEngine
{
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
}
