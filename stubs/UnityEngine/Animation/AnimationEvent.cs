// Stands in for the Unity engine: UnityEngine.AnimationEvent.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }
}
