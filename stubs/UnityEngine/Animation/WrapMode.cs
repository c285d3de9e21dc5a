// Stands in for the Unity engine: UnityEngine.WrapMode.
namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
}
