// Stands in for the Unity engine: UnityEngine.Mesh, a plain holder.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
