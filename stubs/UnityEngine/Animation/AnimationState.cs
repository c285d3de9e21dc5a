// Stands in for the Unity engine: UnityEngine.AnimationState: one clip of an Animation with its play settings.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1;
        public float normalizedSpeed { get; set; } = 1;
        public float normalizedTime { get; set; }
    }
}
