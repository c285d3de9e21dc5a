using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using ASClientOperations.Lobby;
using ASClientOperations.Room.Event;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene's part around BattleManager: the game server (LocalGameServer), the lobby (4530) and
    /// room (4510) ports on 127.0.0.1, and the room server's answers and event-20 entries, fed to the peer as
    /// the Photon client would hand them on. BattleManager is left disabled and its Update is run by the test
    /// from the state its Start leaves (Start itself needs the menus' scene content).
    /// </summary>
    sealed class BattleRoomRig : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        public readonly BattleManager Manager;
        public readonly LocalGameServer Server;
        readonly TcpListener m_Lobby = new TcpListener(IPAddress.Loopback, 4530), m_Room = new TcpListener(IPAddress.Loopback, 4510);
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));

        public BattleRoomRig(int roomType)
        {
            Directory.CreateDirectory(m_Dir);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_Dir);
            Environment.SetEnvironmentVariable("TRIDENT_SECURE_GAME_SERVER_URL", "https://127.0.0.1");
            m_Lobby.Start();
            m_Room.Start();
            FrameDriver.PaceOnlyWhileTransferring = false;   // the Photon peer's connection is awaited in real time too
            Server = new LocalGameServer(call => call.Path == "team/battleInfo"
                ? new Dictionary<string, object> { { "roomId", 0 }, { "roomServerId", 0 }, { "roomType", roomType } } : null);
            Common(m_Dir);

            Manager = new GameObject("BattleManager").AddComponent<BattleManager>();
            Manager.enabled = false;
            // what Start leaves: the battle data handed over by the lobby screen, the peer's listener, the pause level
            Set(Manager, "m_BattleData", new BattleData().SetTeamId(1).SetUserId(10).SetBattleKind(eBattleKind.NormalBattle));
            Manager.peer.SetListener(Manager);
            SetEnum(Manager, "m_PauseLevel", "Game");
            SetEnum(Manager, "mState", "InitComplete");
        }

        /// <summary>What the first scene and the download step leave: the kept managers, the log view, the texts.</summary>
        public static void Common(string dir)
        {
            FrameDriver.Start();
            // the texts the download step leaves (read through the game's own decrypting reader)
            Directory.CreateDirectory(Path.Combine(dir, "Text"));
            string texts = Path.Combine(dir, "Text", "test.txt");
            FileManager.Write(texts, w => w.Write("PhotonError_" + (int)ErrorCode.RoomNotFound + "=room not found\n"
                + "Battle_Replay_VersionOldError=old replay\nBattle_Replay_ParseError=broken replay\n"));
            TextGetter.Initialize(texts, null);
            var scene = new GameObject("Scene");
            scene.AddComponent<LineConnectManager>();
            scene.AddComponent<PlayerManager>();
            Program.LogView();
            MenuRig.SdkStarted();
        }

        public static void Set(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }
        public static object Get(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
        public void SetEnum(object o, string name, string value)
        {
            var f = o.GetType().GetField(name, Any);
            f.SetValue(o, Enum.Parse(f.FieldType, value));
        }

        public string State { get { return Get(Manager, "mState").ToString(); } }
        public IGameCtrl Ctrl { get { return (IGameCtrl)Get(Manager, "mGameCtrl"); } }

        /// <summary>One frame: the engine's (the web request's coroutine), then BattleManager's Update.</summary>
        public void Frame()
        {
            FrameDriver.Step();
            typeof(BattleManager).GetMethod("Update", Any).Invoke(Manager, null);
        }

        public void Until(string state, int max = 300)
        {
            for (int i = 0; i < max && State != state; i++) Frame();
            Assert.Equal(state, State);
        }

        /// <summary>The lobby's or room's answer to the operation the peer sent last under this code.</summary>
        public void Answer(byte code, byte[] data = null)
        {
            var response = new OperationResponse { OperationCode = code };
            if (data != null) response.Parameters[(byte)ParameterCode.Data] = data;
            Manager.peer.OnOperationResponse(response);
        }

        /// <summary>Event 20 as the room server sends it: entries [short eEventType][uint updateCnt][payload] keyed 0..n-1.</summary>
        public void Event(params byte[][] entries)
        {
            var e = new EventData { Code = 20 };
            for (int i = 0; i < entries.Length; i++) e.Parameters[(byte)i] = entries[i];
            Manager.peer.OnEvent(e);
        }

        public static byte[] Entry(EventCode code, uint updateCnt, byte[] payload)
        {
            return BitConverter.GetBytes((short)code).Concat(BitConverter.GetBytes(updateCnt)).Concat(payload).ToArray();
        }

        /// <summary>Up to the room joined and prepared: the client then asks for the quest data.</summary>
        public void Join()
        {
            Until("LobbyConnectWait");
            Until("RoomIpWait");
            Answer(1, new OperationResponseRoomServer { roomServerIPAddress = "127.0.0.1" }.Serialize());
            Until("RoomJoinWait");
            Answer(1);
            Until("RoomPrepareWait");
            Event(Entry(EventCode.GAME_SYNC, 0, new byte[] { (byte)ASClientOperations.Room.eTorokkoType.PREPARATION_COMPLETE }));
            Until("QuestInfoWait");
        }

        public void Dispose()
        {
            Manager.peer.Disconnect();
            Server.Dispose();
            m_Lobby.Stop();
            m_Room.Stop();
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
            Environment.SetEnvironmentVariable("TRIDENT_SECURE_GAME_SERVER_URL", null);
            MenuRig.Reset();
            FrameDriver.PaceOnlyWhileTransferring = true;
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }
    }

    public class BattleJobTests
    {
        readonly ITestOutputHelper m_Out;
        public BattleJobTests(ITestOutputHelper output) { m_Out = output; }

        // Job 8: TeamBattleInfo gives the room; CreateGameCtrl picks the controller by its type; the lobby gives
        // the room server, the room is joined, and once the room server reports it prepared the client asks for the quest.
        [Theory]
        [InlineData(11, typeof(NormalBattleGameCtrl))]
        [InlineData(40, typeof(ThreeBattleGameCtrl))]
        [InlineData(50, typeof(TournamentBattleGameCtrl))]
        [InlineData(99, typeof(TutorialBattleGameCtrl))]
        public void BattleJoinsTheRoomOfItsTeamBattleInfo(int roomType, Type ctrl)
        {
            using (var scene = new BattleRoomRig(roomType))
            {
                scene.Until("LobbyConnectWait");
                var call = Assert.Single(scene.Server.Calls);
                Assert.Equal("team/battleInfo", call.Path);
                Assert.IsType(ctrl, scene.Ctrl);
                Assert.Equal((eBattleRoomType)roomType, scene.Manager.RoomType);
                Assert.Equal(roomType == 99, scene.Manager.isTutorial);
                scene.Join();
                // the course the quest data names, placed by the download step through the game's own encrypting writer
                string course = BattleRig.Course();
                FileManager.WriteEx(Path.Combine(Util.GetDownloadDataPath(), "master/dungeon/dungeon_1000001_1.txt"), w => w.Write(course), null, null, false, false, true);
                Assert.Equal(course, scene.Manager.CallbackSetQuestData(BattleRig.Kind, BattleRig.Terrain));
                m_Out.WriteLine("{0}: {1}, {2}", roomType, scene.Ctrl.GetType().Name, scene.State);
            }
        }

        // The room server ends the game or reports an error while the client waits for its room: the client goes back to the start.
        [Theory]
        [InlineData(EventCode.END_GAME)]
        [InlineData(EventCode.ERROR)]
        public void RoomServersEndOrErrorSendsTheClientBackToTheStart(EventCode code)
        {
            using (var scene = new BattleRoomRig(11))
            {
                scene.Until("LobbyConnectWait");
                scene.Until("RoomIpWait");
                scene.Answer(1, new OperationResponseRoomServer { roomServerIPAddress = "127.0.0.1" }.Serialize());
                scene.Until("RoomJoinWait");
                scene.Answer(1);
                scene.Until("RoomPrepareWait");
                byte[] payload = code == EventCode.ERROR ? new EventError { errorCode = ErrorCode.RoomNotFound }.Serialize() : new byte[0];
                scene.Event(BattleRoomRig.Entry(code, 0, payload));
                if (code == EventCode.END_GAME)
                {
                    Assert.False(scene.Manager.peer.isConnected);
                    scene.Frame();
                }
                Assert.Equal("InitAll", scene.State);
            }
        }

        // During play the peer reads each entry's update count from its header; the controller's queue hands the
        // frames on smallest first, each once. Before the full sync, game messages are not queued.
        [Fact]
        public void GameMessagesQueueByTheirUpdateCount()
        {
            using (var scene = new BattleRoomRig(11))
            {
                scene.Until("LobbyConnectWait");
                byte[] result = new EventCommandResult().Serialize();
                scene.Event(BattleRoomRig.Entry(EventCode.COMMAND_RESULT, 7, result));
                Assert.Equal(0, scene.Ctrl.PreSetMessageCount);

                scene.SetEnum(scene.Manager, "mState", "Quest");
                scene.Event(BattleRoomRig.Entry(EventCode.COMMAND_RESULT, 7, result), BattleRoomRig.Entry(EventCode.COMMAND_RESULT, 5, result),
                    BattleRoomRig.Entry(EventCode.EFFECT, 7, result));
                Assert.Equal(2, scene.Ctrl.PreSetMessageCount);
                Assert.Equal(5u, scene.Ctrl.GetRemoveUpdateCntTotal());
                Assert.Equal(7u, scene.Ctrl.GetRemoveUpdateCntTotal());
                Assert.Equal(0, scene.Ctrl.PreSetMessageCount);
            }
        }

        // A skill's action named after Max in BattlePlayer.eAction (here the heal skill's) plays the animation
        // the player's animation data gives under that name, as the actions before Max do.
        [Fact]
        public void SkillActionNamedAfterMaxPlaysItsAnimation()
        {
            try
            {
                var player = new GameObject("BattlePlayer").AddComponent<BattlePlayer>();
                BattleRoomRig.Set(player, "mAnimJsonData", JsonUtility.FromJson<AnimationJsonData>(
                    "{\"actionList\":[{\"name\":\"HealSkil\",\"clipList\":[{\"name\":\"heal\",\"wrapMode\":\"Once\"}]}],\"animationList\":[{\"name\":\"heal\",\"speedRate\":1}]}"));
                var model = new GameObject("Model").AddComponent<Animation>();
                BattleRoomRig.Set(model, "m_Clips", new[] { new AnimationClip { name = "heal" } }); // the model's clips, as its prefab holds them
                BattleRoomRig.Set(player, "mAnimationController", new AnimationController(model, null));
                player.PlayPlayerAnimation((int)BattlePlayer.eAction.HealSkil);
                Assert.Equal("heal", ((AnimationController)BattleRoomRig.Get(player, "mAnimationController")).NowPlayingData.Anim);
            }
            finally { MenuRig.Reset(); }
        }
    }
}
