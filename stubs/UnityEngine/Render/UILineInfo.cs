// Stands in for the Unity engine: UnityEngine.UILineInfo.
namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }
}
