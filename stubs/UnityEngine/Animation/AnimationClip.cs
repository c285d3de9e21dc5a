// Stands in for the Unity engine: UnityEngine.AnimationClip: holds its length, wrap mode and events.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt)
        {
            var list = new System.Collections.Generic.List<AnimationEvent>(events) { evt };
            events = list.ToArray();
        }
    }
}
