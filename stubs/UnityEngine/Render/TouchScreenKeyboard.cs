// Stands in for the Unity engine: UnityEngine.TouchScreenKeyboard: this machine has no on-screen keyboard, so none is ever visible.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public static bool visible { get { return false; } }
        public static Rect area { get { return new Rect(); } }
        public string text { get; set; }
    }
}
