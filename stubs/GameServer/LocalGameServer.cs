using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Communication.Cryptography;

// Stands in for the game's web API server (which can't be had here): a listener on 127.0.0.1 that the SDK
// stand-in's TRIDENT_GAME_SERVER_URL points at. Each request's "p" is opened with the game's password and
// handed to the answer function (a test's, or Main's); the reply is sealed as the client expects:
// {code, maintenance, serverTime, result}. Requests are kept in order for the test to read.
public sealed class LocalGameServer : IDisposable
{
    public sealed class Call
    {
        public string Path;                           // "area/action"
        public Dictionary<string, object> Params;     // the opened "p", empty for a GET
        public Dictionary<string, string> Headers;
    }

    readonly Func<Call, object> m_Answer;
    public readonly List<Call> Calls = new List<Call>();
    public int Code;                                  // the reply's code (0 = success)
    public int Maintenance;
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(); // served as they are, by path ("/replay/1.rep")
    public string Url { get; private set; }

    // One listener at one address for the whole run, as the game has one server: the client keeps that address
    // where it first reads it (the SDK's URL, the NetworkAPI classes' static URLs). The newest instance answers;
    // a request coming when none is open (one left over from a finished test) is refused and not recorded.
    static readonly object s_Lock = new object();
    static HttpListener s_Listener;
    static string s_Url;
    static LocalGameServer s_Current;

    // Main: `dotnet run --project stubs/GameServer` listens on TRIDENT_GAME_SERVER_URL (default
    // http://127.0.0.1:8080), answers every call with success and an empty result, and prints each call's path
    // and its opened parameters.
    static void Main()
    {
        string url = Environment.GetEnvironmentVariable("TRIDENT_GAME_SERVER_URL") ?? "http://127.0.0.1:8080";
        new LocalGameServer(call => { Console.WriteLine(call.Path + " " + MiniJSON.Json.Serialize(call.Params)); return null; }, url.TrimEnd('/'));
        Console.WriteLine("GameServer: listening on " + url);
        Thread.Sleep(Timeout.Infinite);
    }

    // url: where to listen; none: a free port on 127.0.0.1 (the tests').
    public LocalGameServer(Func<Call, object> answer, string url = null)
    {
        m_Answer = answer;
        lock (s_Lock)
        {
            if (s_Listener == null)
            {
                if (url == null)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                s_Listener = new HttpListener();
                s_Listener.Prefixes.Add(url + "/");
                s_Listener.Start();
                s_Url = url;
                new Thread(Serve) { IsBackground = true }.Start();
            }
            s_Current = this;
        }
        Url = s_Url;
        Environment.SetEnvironmentVariable("TRIDENT_GAME_SERVER_URL", Url);
    }

    static void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx = s_Listener.GetContext();
            LocalGameServer current;
            lock (s_Lock) current = s_Current;
            try
            {
                if (current == null) { ctx.Response.StatusCode = 503; ctx.Response.Close(); }
                else current.Answer(ctx);
            }
            catch (Exception) { }    // the client gave up on the exchange
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        byte[] file;
        lock (Files) Files.TryGetValue(ctx.Request.Url.AbsolutePath, out file);
        if (file != null)
        {
            ctx.Response.ContentLength64 = file.Length;
            ctx.Response.OutputStream.Write(file, 0, file.Length);
            ctx.Response.Close();
            return;
        }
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
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    public void Dispose()
    {
        lock (s_Lock) if (s_Current == this) s_Current = null;
    }
}
