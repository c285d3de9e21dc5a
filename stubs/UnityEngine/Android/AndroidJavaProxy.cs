// Stands in for the Unity engine's AndroidJavaProxy: Java calls reach the C# method of the same name.
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            return GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this, args) as AndroidJavaObject;
        }
    }
}
