using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [CollectionDefinition("frames", DisableParallelization = true)]
    public class FramesCollection { }

    // The start as Player runs it: the first scene's objects through the frame driver, the game server
    // a listener on this machine.
    [Collection("frames")]
    public class StartTests
    {
        static readonly string[] Settings = { "TRIDENT_GAME_SERVER_URL", "GAME_DATA_PATH", "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        [Fact]
        public void TitleFlowSendsTheMaintenanceCheck()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Settings[0], "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            for (int i = 1; i < Settings.Length; i++) Environment.SetEnvironmentVariable(Settings[i], Path.Combine(dir, Settings[i]));
            Task<string> request = ReadRequestHead(listener);
            try
            {
                FrameDriver.Start();
                SceneManager.sceneLoaded += LoadFirstScene;
                SceneManager.LoadScene(SceneControlManager.eSceneId.Title.ToString());

                Assert.True(FrameDriver.RunUntil(() => request.IsCompleted, 30 * 10), "no request reached the server");
                Assert.StartsWith("POST /torokko/user/checkMaintenance HTTP/1.1", request.Result);
                Assert.True(TextGetter.Done);
                Assert.Equal(TitleMenu.eInitializeState.PreLoadDatasCopy, SceneControlManager.AsCurrentMenuType<TitleMenu>().state);
            }
            finally
            {
                listener.Stop();
                FrameDriver.Reset();
                foreach (string s in Settings) Environment.SetEnvironmentVariable(s, null);
                Directory.Delete(dir, true);
            }
        }

        static void LoadFirstScene(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= LoadFirstScene;
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            new GameObject("MenuManager").AddComponent<MenuManager>();
            new GameObject("DebugLogView").AddComponent<DebugLogView>();
            new GameObject("TutorialController").AddComponent<TutorialController>();
            GameObject titleMenu = new GameObject("TitleMenu");
            titleMenu.SetActive(false);
            titleMenu.AddComponent<TitleMenu>().screenState = eScreenId.TitleMenu;
            TitleScene titleScene = new GameObject("TitleScene").AddComponent<TitleScene>();
            titleScene.m_ScreenTitlePrefabList.Add(titleMenu.GetComponent<TitleMenu>());
        }

        // The first request's head (request line and headers); the reply is an empty 503.
        static async Task<string> ReadRequestHead(TcpListener listener)
        {
            using (TcpClient client = await listener.AcceptTcpClientAsync())
            {
                NetworkStream stream = client.GetStream();
                var head = new StringBuilder();
                var buffer = new byte[4096];
                while (head.ToString().IndexOf("\r\n\r\n", StringComparison.Ordinal) < 0)
                {
                    int n = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (n == 0) break;
                    head.Append(Encoding.ASCII.GetString(buffer, 0, n));
                }
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 503 Service Unavailable\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(reply, 0, reply.Length);
                return head.ToString();
            }
        }
    }
}
