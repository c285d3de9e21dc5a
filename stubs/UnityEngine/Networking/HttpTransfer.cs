// Stands in for the Unity engine's web transport: one HTTP exchange over HttpClient (file:// and local
// paths are read from disk), run off the frame thread; the frame thread polls isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpTransfer
    {
        static readonly HashSet<HttpTransfer> s_Live = new HashSet<HttpTransfer>();
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, MaxAutomaticRedirections = 32 }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done, m_Aborted;
        long m_Received, m_Length = -1;

        public bool isDone => m_Done;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public byte[] data { get; private set; }
        public bool networkError { get; private set; }
        public float uploadProgress { get; private set; }
        public float downloadProgress => m_Done ? 1f : m_Length > 0 ? (float)Interlocked.Read(ref m_Received) / m_Length : 0f;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // onData runs before isDone turns true, onDone after.
        public Action onData, onDone;

        public void Start(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, int timeoutSeconds)
        {
            if (timeoutSeconds > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            lock (s_Live) s_Live.Add(this);
            Task.Run(() => Run(method, url, body, contentType, headers));
        }

        public void Abort() { m_Aborted = true; try { m_Cancel.Cancel(); } catch (ObjectDisposedException) { } }

        internal static bool Running { get { lock (s_Live) return s_Live.Count > 0; } }

        // Every transfer still running (the frame driver's Reset).
        internal static void AbortAll()
        {
            HttpTransfer[] live;
            lock (s_Live) { live = new HttpTransfer[s_Live.Count]; s_Live.CopyTo(live); }
            foreach (var t in live) t.Abort();
        }

        async Task Run(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers)
        {
            try
            {
                if (IsLocal(url, out var path))
                {
                    uploadProgress = 1f;
                    if (File.Exists(path)) { data = File.ReadAllBytes(path); m_Received = data.Length; responseCode = 0; }
                    else { networkError = true; error = "Cannot connect to destination host"; }
                    return;
                }
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (var resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                    {
                        uploadProgress = 1f;
                        responseCode = (long)resp.StatusCode;
                        foreach (var h in resp.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                        m_Length = resp.Content.Headers.ContentLength ?? -1;
                        using (var s = await resp.Content.ReadAsStreamAsync())
                        using (var ms = new MemoryStream())
                        {
                            var buf = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0)
                            {
                                ms.Write(buf, 0, n);
                                Interlocked.Add(ref m_Received, n);
                            }
                            data = ms.ToArray();
                        }
                        if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) { networkError = true; error = m_Aborted ? "Request aborted" : "Request timeout"; }
            catch (Exception e)
            {
                networkError = true;
                error = e is HttpRequestException || e is IOException ? "Cannot connect to destination host" : e.Message;
            }
            finally
            {
                lock (s_Live) s_Live.Remove(this);
                onData?.Invoke();
                m_Done = true;
                onDone?.Invoke();
            }
        }

        static bool IsLocal(string url, out string path)
        {
            path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(new Uri(url).LocalPath);
                return true;
            }
            if (Path.IsPathRooted(url) && !url.Contains("://")) { path = Uri.UnescapeDataString(url); return true; }
            return false;
        }
    }
}
