// Stands in for the Unity engine's AndroidJavaClass: a Java class reached through static calls (see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
