// Stands in for the Unity engine: UnityEngine.Font, a plain holder.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
