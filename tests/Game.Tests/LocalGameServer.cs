using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Communication.Cryptography;

namespace Game.Tests
{
    // The game server's part in the tests: a listener on 127.0.0.1 that the SDK stand-in's
    // TRIDENT_GAME_SERVER_URL points at. Each request's "p" is opened with the game's password and
    // handed to the test's answer; the reply is sealed as the client expects:
    // {code, maintenance, serverTime, result}. Requests are kept in order for the test to read.
    public sealed class LocalGameServer : IDisposable
    {
        public sealed class Call
        {
            public string Path;                           // "area/action"
            public Dictionary<string, object> Params;     // the opened "p", empty for a GET
            public Dictionary<string, string> Headers;
        }

        readonly HttpListener m_Listener = new HttpListener();
        readonly Func<Call, object> m_Answer;
        public readonly List<Call> Calls = new List<Call>();
        public int Code;                                  // the reply's code (0 = success)
        public int Maintenance;

        public LocalGameServer(Func<Call, object> answer)
        {
            m_Answer = answer;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            Environment.SetEnvironmentVariable("TRIDENT_GAME_SERVER_URL", "http://127.0.0.1:" + port);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); } catch (Exception) { return; }
                var call = new Call { Path = ctx.Request.Url.AbsolutePath.Replace("/torokko/", ""), Params = new Dictionary<string, object>(), Headers = new Dictionary<string, string>() };
                foreach (string key in ctx.Request.Headers.AllKeys) call.Headers[key] = ctx.Request.Headers[key];
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                foreach (string pair in body.Split('&'))
                {
                    if (!pair.StartsWith("p=")) continue;
                    string json = Aes.Decrypt(WebUtility.UrlDecode(pair.Substring(2)), TorokkoConst.AesPassword);
                    call.Params = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
                }
                object result;
                lock (Calls) Calls.Add(call);
                try { result = m_Answer(call); } catch (Exception e) { result = null; Console.WriteLine(e); }
                var reply = new Dictionary<string, object> {
                    { "code", Code }, { "maintenance", Maintenance },
                    { "serverTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") }, { "result", result ?? new Dictionary<string, object>() } };
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Aes.Encrypt(MiniJSON.Json.Serialize(reply), TorokkoConst.AesPassword));
                try
                {
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { return; }    // closed by Dispose while answering
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TRIDENT_GAME_SERVER_URL", null);
            m_Listener.Close();
        }
    }
}
