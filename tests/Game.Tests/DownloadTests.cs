using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Asset download: the title's start leads to the Download scene, whose DownloadMenu asks for the download
    // list, fetches each listed file from the download server (a listener on this machine serving the
    // shipped tree 005_Trident/Download/), saves it and reports the version; a tap then starts the game.
    [Collection("frames")]
    public class DownloadTests
    {
        const string CourseFile = "master/dungeon/dungeon_1000001_1.txt";

        // The download server: plain file GETs under its root; each path asked is kept.
        sealed class FileServer : IDisposable
        {
            readonly HttpListener m_Listener = new HttpListener();
            public readonly string Url;
            public readonly List<string> Asked = new List<string>();

            public FileServer(string root)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                m_Listener.Prefixes.Add(Url);
                m_Listener.Start();
                new Thread(() =>
                {
                    while (m_Listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = m_Listener.GetContext(); } catch (Exception) { return; }
                        string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                        lock (Asked) Asked.Add(path);
                        string file = Path.Combine(root, path);
                        byte[] bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                        ctx.Response.StatusCode = File.Exists(file) ? 200 : 404;
                        ctx.Response.ContentLength64 = bytes.Length;
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { m_Listener.Close(); }
        }

        static string DownloadTree()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "005_Trident", "Download"))) return Path.Combine(dir.FullName, "005_Trident", "Download");
            throw new DirectoryNotFoundException("005_Trident/Download");
        }

        [Fact]
        public void DownloadFetchesTheListedFilesThenTheGameStarts()
        {
            string tree = DownloadTree();
            using (var files = new FileServer(tree))
            {
                long size = new FileInfo(Path.Combine(tree, CourseFile)).Length;
                var list = new List<object> { new Dictionary<string, object> { { "path", CourseFile }, { "kind", 1 }, { "fileVersion", 2 }, { "size", size } } };
                LoginTests.RunTitle(call =>
                {
                    switch (call.Path)
                    {
                        case "user/createToken": return LoginTests.Token(42);
                        case "user/login": return new Dictionary<string, object> { { "termsFlag", 0 } };
                        case "download/downloadList": return new Dictionary<string, object> { { "url", files.Url }, { "downloadVersion", 7 }, { "downloadList", list } };
                    }
                    return null;
                }, (server, loaded) =>
                {
                    LoginTests.Title.OnClickGameStart();
                    Assert.True(FrameDriver.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DownloadMenu)) != null, 30 * 5), "no download menu");
                    FrameDriver.Step(2);
                    // The menu's own start stops at the intro movie (no player without the engine's Pro licence, which
                    // the stand-in refuses); the download is started as the download alert starts it again.
                    var menu = (DownloadMenu)UnityEngine.Object.FindObjectOfType(typeof(DownloadMenu));
                    menu.StartDownload();
                    // frames follow the wall clock here: the file is fetched and saved between the web calls
                    FrameDriver.PaceOnlyWhileTransferring = false;
                    try { Assert.True(FrameDriver.RunUntil(() => LoginTests.Paths(server).Contains("download/setUserMasterVersion"), 30 * 10), "the download never finished"); }
                    finally { FrameDriver.PaceOnlyWhileTransferring = true; }

                    Assert.Equal(new[] { CourseFile }, files.Asked);
                    Assert.True(new FileInfo(Util.MakeDownloadDataPath(CourseFile)).Length > 0, "the course file was not saved");
                    LocalGameServer.Call set = server.Calls.Last();
                    Assert.Equal("7", set.Params["downloadVersion"]);
                    Assert.Equal("42", set.Params["userId"]);
                    // the local list now holds the file's version: the next start skips it
                    var local = DownloadManager.LoadLocalList();
                    Assert.Equal(2L, Convert.ToInt64(((Dictionary<string, object>)local[CourseFile])["fileVersion"]));

                    FrameDriver.Step(5);
                    menu.OnClickScreen();
                    Assert.True(FrameDriver.RunUntil(() => loaded.Count > 2, 30 * 5), "no scene followed the download");
                    Assert.Equal(new[] { "Title", "Download", "Main" }, loaded);
                });
            }
        }

        // Starts the download on the Download screen with the server listing the course file at the given
        // version and size; the local list (if given) is what an earlier download saved, or the record's raw text.
        static void RunDownload(Dictionary<string, object> local, ulong size, Action<LocalGameServer, FileServer> test, string record = null)
        {
            using (var files = new FileServer(DownloadTree()))
            {
                var list = new List<object> { new Dictionary<string, object> { { "path", CourseFile }, { "kind", 1 }, { "fileVersion", 2 }, { "size", size } } };
                LoginTests.RunTitle(call => call.Path == "download/downloadList"
                    ? new Dictionary<string, object> { { "url", files.Url }, { "downloadVersion", 7 }, { "downloadList", list } } : null, (server, loaded) =>
                {
                    if (local != null) DownloadManager.SaveLocalList(local);
                    if (record != null) FileManager.WriteEx(Path.Combine(PathConst.LOCAL_DLVER_PATH, "dllist.txt"), w => w.Write(record), null, null, false, false, true);
                    SceneControlManager.Instance.ScreenTransitionFoward((int)eScreenId.DownloadMenu, true);
                    Assert.True(FrameDriver.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DownloadMenu)) != null, 30 * 5), "no download menu");
                    FrameDriver.Step(2);
                    ((DownloadMenu)UnityEngine.Object.FindObjectOfType(typeof(DownloadMenu))).StartDownload();
                    test(server, files);
                });
            }
        }

        // A file whose version the local list already holds is not fetched; the version is still reported.
        [Fact]
        public void UnchangedFileIsNotFetchedAgain()
        {
            var local = new Dictionary<string, object> { { CourseFile, new Dictionary<string, object> { { "path", CourseFile }, { "fileVersion", 2 } } } };
            RunDownload(local, 100, (server, files) =>
            {
                Assert.True(FrameDriver.RunUntil(() => LoginTests.Paths(server).Contains("download/setUserMasterVersion"), 30 * 5), "the version was not reported");
                Assert.Empty(files.Asked);
            });
        }

        // The free space asked for is that of the files to fetch: an unchanged file listed larger than the free
        // space raises no alert and the version is reported.
        [Fact]
        public void UnchangedFileNeedsNoFreeSpace()
        {
            var local = new Dictionary<string, object> { { CourseFile, new Dictionary<string, object> { { "path", CourseFile }, { "fileVersion", 2 } } } };
            RunDownload(local, ulong.MaxValue / 2, (server, files) =>
            {
                Assert.True(FrameDriver.RunUntil(() => LoginTests.Paths(server).Contains("download/setUserMasterVersion"), 30 * 5), "the version was not reported");
                Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(AlertDialog)));
            });
        }

        // A saved record that is not a JSON object counts as empty: every listed file is fetched again.
        [Fact]
        public void UnreadableRecordFetchesTheFilesAgain()
        {
            RunDownload(null, 100, (server, files) =>
            {
                FrameDriver.PaceOnlyWhileTransferring = false;
                try { Assert.True(FrameDriver.RunUntil(() => LoginTests.Paths(server).Contains("download/setUserMasterVersion"), 30 * 10), "the download never finished"); }
                finally { FrameDriver.PaceOnlyWhileTransferring = true; }
                Assert.Equal(new[] { CourseFile }, files.Asked);
            }, "[]");
        }

        // Too little free space for the listed files: the low-space alert, nothing fetched, no version reported.
        [Fact]
        public void TooLittleSpaceStopsTheDownload()
        {
            RunDownload(null, ulong.MaxValue / 2, (server, files) =>
            {
                Assert.True(FrameDriver.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(AlertDialog)) != null, 30 * 5), "no alert");
                FrameDriver.Step(10);
                Assert.Empty(files.Asked);
                Assert.DoesNotContain("download/setUserMasterVersion", LoginTests.Paths(server));
            });
        }

        // The Download scene: DownloadScene with the DownloadMenu screen and the bare children its fields name.
        internal static void LoadDownloadScene()
        {
            DownloadMenu menu = MenuRig.Inactive<DownloadMenu>("DownloadMenu");
            menu.screenState = eScreenId.DownloadMenu;
            foreach (FieldInfo f in typeof(DownloadMenu).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(menu, MenuRig.Child<RectTransform>(menu.transform).gameObject);
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    var go = new GameObject(f.Name, typeof(RectTransform));
                    go.transform.SetParent(menu.transform, false);
                    f.SetValue(menu, go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType));
                }
            }
            new GameObject("DownloadScene").AddComponent<DownloadScene>().m_ScreenUserRegistPrefabList.Add(menu);
        }
    }
}
