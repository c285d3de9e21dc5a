// Stands in for the Unity engine: UnityEngine.WWW, a GET (or form POST) over HttpClient; local paths are read from disk.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpTransfer m_Transfer = new HttpTransfer();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            // A POST whose headers lack Content-Type goes out with no Content-Type in this stub,
            // whereas Unity's WWW marks raw post data as application/x-www-form-urlencoded.
            h.TryGetValue("Content-Type", out var type);
            h.Remove("Content-Type");
            m_Transfer.Start(postData == null ? "GET" : "POST", url, postData, type, h, 0);
        }

        public string url { get; }
        public override bool keepWaiting => !m_Transfer.isDone;
        public bool isDone => m_Transfer.isDone;
        public string error => isDone ? m_Transfer.error : null;
        public byte[] bytes => isDone ? m_Transfer.data ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => MakeTexture();
        public Texture2D textureNonReadable => MakeTexture();

        Texture2D MakeTexture()
        {
            var size = AssetFiles.ImageSize(bytes);
            return size == Vector2.zero ? new Texture2D(8, 8) : new Texture2D((int)size.x, (int)size.y);
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            var size = AssetFiles.ImageSize(bytes);
            if (size == Vector2.zero) { texture.width = 8; texture.height = 8; return; }
            texture.width = (int)size.x;
            texture.height = (int)size.y;
        }

        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        public void Dispose() => m_Transfer.Abort();
    }
}
