// Stands in for the Unity engine: UnityEngine.AnimatorClipInfo.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
    }
}
