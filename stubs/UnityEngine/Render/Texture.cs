// Stands in for the Unity engine: UnityEngine.Texture, a plain holder of an image's size; nothing is uploaded or drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
}
