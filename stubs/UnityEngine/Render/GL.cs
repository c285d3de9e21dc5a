// Stands in for the Unity engine: UnityEngine.GL immediate-mode drawing; there is no screen, so each call does nothing.
namespace UnityEngine
{
    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix() { }
        public static void Viewport(Rect pixelRect) { }
    }
}
