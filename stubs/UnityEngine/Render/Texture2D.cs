// Stands in for the Unity engine: UnityEngine.Texture2D: size and format only; there is no screen to read pixels from.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }
}
