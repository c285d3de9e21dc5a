// Stands in for the Unity engine: UnityEngine.RenderTexture: a plain holder; RenderTexture.active is the one set last.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public void Release()
        {
        }
    }
}
