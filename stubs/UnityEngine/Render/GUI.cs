// Stands in for the Unity engine: UnityEngine.GUI immediate-mode widgets; nothing is shown or clicked, so each returns what it was given.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
        public static string TextArea(Rect position, string text) { return text; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
