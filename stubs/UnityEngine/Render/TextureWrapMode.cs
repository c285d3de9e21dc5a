// Stands in for the Unity engine: UnityEngine.TextureWrapMode.
namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
}
