// Stands in for the Unity engine: UnityEngine.UI.LayoutRebuilder; layout groups arrange nothing here, so a rebuild does nothing.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
