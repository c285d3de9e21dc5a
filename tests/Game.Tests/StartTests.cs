using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start as Player runs it (Player's own first scene) through the frame driver, the game server a
    // listener on this machine (the SDK stand-in's TRIDENT_GAME_SERVER_URL points there).
    public class StartTests
    {
        static readonly string[] Folders = { "GAME_DATA_PATH", "GAME_PERSISTENT_DATA_PATH", "GAME_STREAMING_ASSETS_PATH", "GAME_TEMPORARY_CACHE_PATH", "GAME_RESOURCES_PATH" };

        [Fact]
        public void TitleFlowSendsTheMaintenanceCheckAndEnablesTheStartButton()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            foreach (string f in Folders) Environment.SetEnvironmentVariable(f, Path.Combine(dir, f));
            try
            {
                using (var server = new LocalGameServer(call => null))
                {
                    FrameDriver.Start();
                    Program.LoadFirstScene();

                    // Until the first call has been answered and the client's request queue is empty again.
                    Assert.True(FrameDriver.RunUntil(() => { lock (server.Calls) return server.Calls.Count > 0 && Server.requestNum == 0; }, 30 * 10), "no request was answered");
                    Assert.Equal("user/checkMaintenance", server.Calls[0].Path);
                    // splash, copy, SDK and Line maintenance checks, then the start button shows
                    var title = (TitleMenu)UnityEngine.Object.FindObjectOfType(typeof(TitleMenu));
                    Assert.True(FrameDriver.RunUntil(() => title.TitleGameStartEnable(), 30 * 10), "the start button never showed");
                }
            }
            finally
            {
                MenuRig.Reset();
                foreach (string f in Folders) Environment.SetEnvironmentVariable(f, null);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
