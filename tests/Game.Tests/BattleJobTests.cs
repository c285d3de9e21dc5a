using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ASClientOperations.Lobby;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Request;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene's part around BattleManager: the game server (LocalGameServer) and, unless the test brings
    /// its own room server or none, listeners on the lobby (4530) and room (4510) ports of 127.0.0.1 that take the
    /// connection and answer nothing: the test feeds the room server's answers and event-20 entries to the peer as
    /// the Photon client would hand them on. BattleManager is left disabled and its Update is run by the test
    /// from the state its Start leaves (Start itself needs the menus' scene content).
    /// </summary>
    sealed class BattleRoomRig : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        public readonly BattleManager Manager;
        public readonly LocalGameServer Server;
        readonly TcpListener m_Lobby, m_Room;
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));

        public BattleRoomRig(int roomType, bool listen = true)
        {
            Directory.CreateDirectory(m_Dir);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_Dir);
            Environment.SetEnvironmentVariable("TRIDENT_SECURE_GAME_SERVER_URL", "https://127.0.0.1");
            if (listen)
            {
                (m_Lobby = new TcpListener(IPAddress.Loopback, 4530)).Start();
                (m_Room = new TcpListener(IPAddress.Loopback, 4510)).Start();
            }
            FrameDriver.PaceOnlyWhileTransferring = false;   // the Photon peer's connection is awaited in real time too
            Server = new LocalGameServer(call => call.Path == "team/battleInfo"
                ? new Dictionary<string, object> { { "roomId", 0 }, { "roomServerId", 0 }, { "roomType", roomType } } : null);
            Common(m_Dir);

            Manager = new GameObject("BattleManager").AddComponent<BattleManager>();
            Manager.enabled = false;
            // what Start leaves: the battle data handed over by the lobby screen, the peer's listener, the pause level
            Set(Manager, "m_BattleData", new BattleData().SetTeamId(100001).SetUserId(1000010).SetBattleKind(eBattleKind.NormalBattle));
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

        public void Dispose()
        {
            Manager.peer.Disconnect();
            Server.Dispose();
            m_Lobby?.Stop();
            m_Room?.Stop();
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

        /// <summary>A second team's client on the room port: its status, answers and event-20 entries in order.</summary>
        sealed class SecondPeer : IPhotonPeerListener
        {
            public readonly PhotonPeer Peer;
            public readonly List<byte[]> Entries = new List<byte[]>();
            public StatusCode Status = StatusCode.Disconnect;
            public short Joined = -1;
            public SecondPeer() { Peer = new PhotonPeer(ConnectionProtocol.Tcp) { Listener = this }; }
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnOperationResponse(OperationResponse response) { Joined = response.ReturnCode; }
            public void OnStatusChanged(StatusCode statusCode) { Status = statusCode; }
            public void OnEvent(EventData e) { for (byte i = 0; i < e.Parameters.Count; i++) Entries.Add((byte[])e.Parameters[i]); }
            public void Op(byte code, byte[] data = null) { Assert.True(Peer.OpCustom(code, new Dictionary<byte, object> { { 0, data } }, true)); }
            public byte[] Entry(EventCode code) { return Entries.LastOrDefault(e => BitConverter.ToUInt16(e, 0) == (ushort)code); }
        }

        /// <summary>Until done, each step given time for the sockets (pause 2 ms) or none (pause 0, the room alone).</summary>
        static void Pump(Func<bool> done, Action each, int pause = 2, int max = 3000)
        {
            for (int i = 0; i < max && !done(); i++) { each(); Thread.Sleep(pause); }
            Assert.True(done());
        }

        // Job 8 over TCP: TeamBattleInfo gives the room type, the lobby the room server; the room takes the client's
        // team and a second peer's, and once full it is prepared and the client asks for its quest and can read the
        // course it names. The client's
        // command (its peer's OpSendCommand, as the command button sends it) is taken by the room's GameCtrl; the
        // damage shows alike on the server and in the second team's client GameCtrl, which follows the room's events
        // to both teams' goal. The room server prints each operation it takes.
        [Fact]
        public void BattlePlaysOverTcpThroughTheRoomServer()
        {
            var lines = new List<string>();
            var other = new SecondPeer();
            using (var room = new RoomServer(line => { lock (lines) lines.Add(line); }))
            using (var scene = new BattleRoomRig(11, listen: false))
            {
                PlayerManager.Instance.SetMyData(1000010);   // the user of the battle data's team
                Assert.True(other.Peer.Connect("127.0.0.1:" + RoomServer.RoomPort, "ASClient"));
                Pump(() => other.Status == StatusCode.Connect, () => other.Peer.Service());
                other.Op(1, new OperationRequestCreateRoom { userId = 1000020, teamId = 100002, roomType = 11 }.Serialize());
                Pump(() => scene.State == "QuestInfoWait", () => { scene.Frame(); room.Step(); other.Peer.Service(); });
                Assert.Equal("team/battleInfo", Assert.Single(scene.Server.Calls).Path);
                Assert.IsType<NormalBattleGameCtrl>(scene.Ctrl);
                Assert.Equal(0, other.Joined);
                // the course the quest names, placed by the download step through the game's own encrypting writer
                string course = BattleRig.Course();
                FileManager.WriteEx(Path.Combine(Util.GetDownloadDataPath(), "master/dungeon/dungeon_1000001_1.txt"), w => w.Write(course), null, null, false, false, true);
                Assert.Equal(course, scene.Manager.CallbackSetQuestData(BattleRig.Kind, BattleRig.Terrain));
                // the client's scene would now load its models (none ship): the room plays on, the test stepping it
                NormalServer s = room.Rooms.Single().Ctrl;
                Pump(() => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST), room.Step, 0);
                BattleRig.SideBySide(s, 100001, 100002);
                other.Op(101);
                other.Op(102);
                Pump(() => other.Entry(EventCode.GAME_SYNC_ALL) != null, () => { room.Step(); other.Peer.Service(); });
                var mirror = new NormalClient();
                BattleRig.Start(mirror, false);
                Assert.Equal((int)SetError.SETQUEST_SUCCESS, mirror.SetQuestData(other.Entry(EventCode.GET_QUEST_DATA), 6));
                mirror.ChangeState(GameCtrlState.IDLE);
                Assert.True(mirror.SyncAll(other.Entry(EventCode.GAME_SYNC_ALL), 6));
                int synced = other.Entries.Count, before = mirror.GetTeam(100002).CurrentHP;

                scene.Manager.peer.OpSendCommand(1000010, 1);
                Pump(() => s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT), room.Step);
                int hp = s.GetTeam(100002).CurrentHP;
                Func<EventCode, int> count = code => other.Entries.Count(e => BitConverter.ToUInt16(e, 0) == (ushort)code);
                Pump(() => count(EventCode.COMMAND_RESULT) == 1, () => other.Peer.Service());
                BattleRig.Side(false);
                foreach (var e in other.Entries.Skip(synced)) BattleRig.Deliver(mirror, e);
                BattleRig.Until(mirror, () => mirror.GetTeam(100002).CurrentHP != before, 500);
                Assert.Contains(s.Out, e => e.Code == EventCode.ACTIVATED_COMMAND && e.TeamId == 100001);
                Assert.InRange(hp, 1, before - 1);
                Assert.Equal(hp, mirror.GetTeam(100002).CurrentHP);

                // to the result: both teams reach the goal on the server, and in the mirror by the room's events
                synced = other.Entries.Count;
                Pump(() => s.AllGoal > 0, room.Step, 0, 40000);
                Pump(() => count(EventCode.GOAL) == 2, () => other.Peer.Service());
                BattleRig.Side(false);
                foreach (var e in other.Entries.Skip(synced)) BattleRig.Deliver(mirror, e);
                lock (lines) foreach (string line in lines) m_Out.WriteLine(line);
                m_Out.WriteLine("team 100002 hp {0} -> {1} on the server, {2} in the mirror; the mirror's teams: {3}", before, hp, mirror.GetTeam(100002).CurrentHP,
                    string.Join(", ", mirror.TeamCtrlArray.Select(t => t.TeamId + " " + t.MyState + " rank " + t.mActionCountArray[(int)ActionId.GOAL_RANKING])));
                Assert.All(mirror.TeamCtrlArray, t => Assert.Equal(TeamState.GOAL, t.MyState));
                Assert.Contains(lines, l => l.StartsWith("lobby 1 GET_CREATE_ROOMSERVER_IP"));
                Assert.Contains(lines, l => l.StartsWith("room 100 ROOM_COMMAND team 100001: USE_COMMAND"));
                other.Peer.Disconnect();
            }
        }

        // Without the room server the lobby can't be reached: BattleManager's own error path puts up its alert.
        // TeamBattleInfo's room type has picked the client's GameCtrl before.
        [Theory]
        [InlineData(11, typeof(NormalBattleGameCtrl))]
        [InlineData(40, typeof(ThreeBattleGameCtrl))]
        [InlineData(50, typeof(TournamentBattleGameCtrl))]
        [InlineData(99, typeof(TutorialBattleGameCtrl))]
        public void WithoutTheRoomServerTheBattleAlerts(int roomType, Type ctrl)
        {
            using (var scene = new BattleRoomRig(roomType, listen: false))
            {
                Program.SystemViews();
                MenuRig.Menu();
                MenuManager.SystemCanvasCanvasScaler.GetComponent<Canvas>().worldCamera = new GameObject("UICamera").AddComponent<Camera>();
                scene.Until("Error");
                Assert.IsType(ctrl, scene.Ctrl);
                Assert.Equal((eBattleRoomType)roomType, scene.Manager.RoomType);
                Assert.Equal(roomType == 99, scene.Manager.isTutorial);
                Assert.Single(MenuRig.Alerts());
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
