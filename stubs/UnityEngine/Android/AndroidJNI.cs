// Stands in for the Unity engine's AndroidJNI: there is no Java VM, so attaching does nothing and reports success (0).
namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
