// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequest, really sending over HttpClient.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        HttpTransfer m_Transfer;
        UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its original operation is kept.");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Transfer = new HttpTransfer();
            m_Transfer.onData = () => downloadHandler?.Receive(m_Transfer.data ?? new byte[0]);
            m_Transfer.onDone = m_Operation.Complete;
            // When neither the upload handler nor a set header gives a Content-Type, this stub
            // sends the body with none, whereas Unity sends application/octet-stream for an upload
            // whose contentType is null.
            string type = uploadHandler?.contentType;
            if (m_Headers.TryGetValue("Content-Type", out var ct)) type = ct;
            var headers = new Dictionary<string, string>(m_Headers);
            headers.Remove("Content-Type");
            m_Transfer.Start(method, url, uploadHandler?.data, type, headers, timeout);
            return m_Operation;
        }
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public bool isDone => m_Transfer != null && m_Transfer.isDone;
        public string error => isDone ? m_Transfer.error : null;
        public long responseCode => isDone ? m_Transfer.responseCode : -1;
        public float downloadProgress => m_Transfer == null ? -1f : m_Transfer.downloadProgress;
        public float uploadProgress => m_Transfer == null ? -1f : m_Transfer.uploadProgress;

        public void Dispose()
        {
            m_Transfer?.Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress => isDone ? 1f : Mathf.Max(0f, webRequest.downloadProgress);
    }

    public class DownloadHandler : IDisposable
    {
        byte[] m_Data;

        internal void Receive(byte[] bytes) => m_Data = bytes;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal UploadHandler(byte[] data) { this.data = data; }
        public byte[] data { get; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) : base(data) { }
    }
}
