// Stands in for the Unity engine's asset import: turns a file on this machine into an asset object
// (images become Texture2D or Sprite of the image's size, anything else a TextAsset).
using System;
using System.IO;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        static bool IsImage(string ext) => ext == ".png" || ext == ".jpg" || ext == ".jpeg";

        internal static Object Make(string name, string ext, byte[] data, Type want)
        {
            ext = ext.ToLowerInvariant();
            if (IsImage(ext) && (want == typeof(Sprite) || want == typeof(Texture2D) || want == typeof(Texture) || want == typeof(Object)))
            {
                var size = ImageSize(data);
                if (want == typeof(Sprite)) return new Sprite { name = name, rect = new Rect(0f, 0f, size.x, size.y) };
                return new Texture2D((int)size.x, (int)size.y) { name = name };
            }
            if (!IsImage(ext) && (want == typeof(TextAsset) || want == typeof(Object))) return new TextAsset(name, data);
            return null;
        }

        // Width and height from a PNG header; other images report 0 x 0.
        internal static Vector2 ImageSize(byte[] d)
        {
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
                return new Vector2(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            return Vector2.zero;
        }

        internal static string Strip(string path) => Path.ChangeExtension(path, null).Replace('\\', '/');
    }
}
