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
using ASClientOperations.Room.Game.TutorialBattle;
using ASClientOperations.Room.Request;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    using eTutorialState = ASClientOperations.Room.Game.TutorialBattle.eTutorialState;
    /// <summary>
    /// The battle scene's part around BattleManager: the game server (LocalGameServer) and, unless the test brings
    /// its own room server or none, listeners on the lobby (4530) and room (4510) ports of 127.0.0.1 that take the
    /// connection and answer nothing: the test feeds the room server's answers and event-20 entries to the peer as
    /// the Photon client would hand them on. BattleManager is left disabled and its Update is run by the test
    /// from the state its Start leaves; Scene() builds the rest of the battle scene and lets it start and run.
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
                (m_Lobby = new TcpListener(IPAddress.Loopback, RoomServer.LobbyPort)).Start();
                (m_Room = new TcpListener(IPAddress.Loopback, RoomServer.RoomPort)).Start();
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

        /// <summary>
        /// The battle scene's objects on BattleManager's path, bare (no art): the system views and MenuManager, the
        /// battle camera, effect manager and menu, BattleManager's prefabs (kept under an inactive holder, so only
        /// their copies wake), pools and treasure shuffle, and the prefabs the view loads from Resources.
        /// </summary>
        public void Scene()
        {
            Program.SystemViews();
            Program.MusicPlayerPrefab();
            MenuRig.Menu();
            MenuManager.SystemCanvasCanvasScaler.GetComponent<Canvas>().worldCamera = new GameObject("UICamera").AddComponent<Camera>();
            new GameObject("TorokkoManager").AddComponent<TorokkoManager>();
            new GameObject("TutorialController").AddComponent<TutorialController>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            foreach (string name in new[] { "m_PrefabBattleMap", "m_PrefabTreasure", "m_PrefabTeam", "m_PrefabHitArea" })
                Set(Manager, name, Bare(Manager.GetType().GetField(name, Any).FieldType, prefabs.transform, 3));
            Set(Manager, "poolPoisonDamage", new GameObject("PoisonDamagePool"));
            Set(Manager, "poolUseCommand", new GameObject("UseCommandPool"));
            Set(Manager, "m_BattleTreasureShuffle", Bare<BattleTreasureShuffle>());
            Bare<BattleCamera>();
            Bare<BattleEffectManager>();
            var scene = new GameObject("BattleScene").AddComponent<BattleScene>();
            var menu = (BattleMenu)Bare(typeof(BattleMenu), prefabs.transform, 6, m => ((BattleMenu)m).screenState = eScreenId.BattleMenu);
            scene.menuPrefabList.Add(menu);
            // the art the code names, each a blank sprite: the position balloon's team backgrounds (one shown from the start)
            var background = (UnityUI.AlphaSplitImage)MenuRig.Get(MenuRig.Get(menu, "m_PrefabPositionBalloon"), "m_Forground");
            background.ShowingImage.sprite = Art(background.Atlas, "BCDE".Select(c => "TorokkoIcon_BG_" + c).Append("TorokkoIcon_BG_Mob").ToArray())[0];
            foreach (var (path, type) in new[] { ("Battle/CommandBalloon", typeof(CommandBalloon)), ("Battle/PoisonDamage", typeof(PoisonDamage)),
                ("Battle/Team/BattlePlayer", typeof(BattlePlayer)), ("Battle/Team/BattleVehicle", typeof(BattleVehicle)),
                ("Debug/CommandButton/CommandNormalAtlas", typeof(UnityUIAtlas)),
                ("Battle/UIComponent/BattleCountDown", typeof(BattleCountdownStart)), ("Battle/UIComponent/BattleGameResult2", typeof(BattleGameResult2)),
                ("Battle/BattleMapChip", typeof(BattleMapChip)), ("Battle/BattleMapObject", typeof(BattleMapObject)) })
                Resources.Provide(path, ((Component)Bare(type, prefabs.transform, 3)).gameObject);
            // the effects the battle's effect manager and commands load, each animated: the damage numbers and the rest
            foreach (var (path, type) in new[] { ("Battle/DamageCount/DamageCountAttack", typeof(DamageCount)), ("Battle/DamageCount/DamageCountShield", typeof(DamageCount)),
                ("Battle/DamageCount/DamageCountHeal", typeof(DamageCount)), ("Battle/DamageCount/DamageCountHealS", typeof(HealRegeneCount)),
                ("Battle/RobberedCommandBalloon", typeof(Animator)), ("Battle/Ability/AbilityCritical", typeof(Animator)),
                ("Debug/Model/Weapon/wp_0600/Prefab/wp_0600", typeof(Animator)), ("Effects/CommonEffects/ef_stateUpEXT/Prefab/ef_stateUpEXT", typeof(Animator)) })
            {
                var effect = ((Component)Bare(type, prefabs.transform, 3)).gameObject;
                (effect.GetComponent<Animator>() ?? effect.AddComponent<Animator>()).runtimeAnimatorController = new RuntimeAnimatorController();
                Resources.Provide(path, effect);
            }
            // and the command balloon's attack, on either side
            var balloon = Resources.Load<CommandBalloon>("Battle/CommandBalloon");
            Art(((UnityUI.AlphaSplitAtlas[])MenuRig.Get(balloon, "m_MyAtlasArray"))[0], "attack1");
            Art(((UnityUI.AlphaSplitAtlas[])MenuRig.Get(balloon, "m_EnemyAtlasArray"))[0], "attack2");
            // the models in the download's bundles: the course's map chip, background, objects and goal, the treasure, the vehicles
            foreach (var (bundle, asset) in new[] { ("dungeon/dg_0100", "cs_0101"), ("dungeon/dg_0100", "bg_0100"), ("dungeon/dg_0100", "oj_0001"),
                ("dungeon/dg_0100", "gl_0100"), ("item/it_0800", "it_0800"), ("vehicle/tr_0001", "tr_0001"), ("vehicle/tr_0002", "tr_0002"),
                ("chara/battle/ch_01001_0", "ch_01001_0_1"), ("chara/battle/ch_01001_0", "ch_01001_0_2") })
            {
                var model = new GameObject(asset);
                if (bundle.StartsWith("chara")) model.AddComponent<Animation>();    // a rider's clips (none here)
                if (bundle.StartsWith("vehicle"))   // a vehicle's wheel and its body's seats for two riders
                {
                    new GameObject("wheel").transform.SetParent(model.transform, false);
                    var body = new GameObject("body").transform;
                    body.SetParent(model.transform, false);
                    new GameObject("p21").transform.SetParent(body, false);
                    new GameObject("p22").transform.SetParent(body, false);
                }
                AssetBundle.Provide(Path.Combine(Util.GetDownloadDataPath() + AssetBundles.Utility.GetPlatformPath(), bundle), asset, model);
            }
            // the download's masters: the riders' unit, the course's symbol, a loading tip
            MenuRig.Masters();
            MasterDungeonSymbol.CreateFromJson("[{\"dungeonKind\":" + BattleRig.Kind + ",\"unlockTrophyCount\":0,\"name\":\"\",\"startDate\":\"2000/01/01\",\"endDate\":\"2100/01/01\"}]");
            MasterTips.CreateFromJson("[{\"id\":1,\"tipsKind\":1,\"text\":\"\"}]");
            // what the download step leaves, written by the game's own encrypting writer: the course the quest names and
            // the riders' animation table (every action, no clips; the rest pose "set")
            string data = Util.GetDownloadDataPath();
            FileManager.WriteEx(Path.Combine(data, "master/dungeon/dungeon_" + BattleRig.Kind + "_" + BattleRig.Terrain + ".txt"), w => w.Write(BattleRig.Course()), null, null, false, false, true);
            FileManager.Write(Path.Combine(data, "Text/battle/player.json"), w => w.Write("{\"actionList\":[" + string.Join(",",
                Enum.GetNames(typeof(BattlePlayer.eAction)).Select(n => "{\"name\":\"" + n + "\",\"clipList\":[]}")) + "],\"animationList\":[{\"name\":\"set\",\"speedRate\":1}]}"));
            // the lobby screen hands the battle data over; BattleManager starts with the scene
            SceneControlManager.Instance.SetTransferData(KeyConst.KEY_BATTLE_DATA, Get(Manager, "m_BattleData"));
            Manager.enabled = true;
            FrameDriver.PaceOnlyWhileTransferring = true;
        }

        /// <summary>An atlas's art as the code names it: a blank sprite under each name.</summary>
        static Sprite[] Art(UnityUI.AlphaSplitAtlas atlas, params string[] names)
        {
            var sprites = names.Select(n => new Sprite { name = n }).ToArray();
            MenuRig.Set(atlas, "m_Sprites", sprites);
            return sprites;
        }

        /// <summary>
        /// A scene object or prefab as the scene holds it, woken once filled: the component on an object of its own, its
        /// serialized fields that are empty given bare objects of their types (engine and game components, GameObjects,
        /// atlases, materials, [Serializable] classes; arrays and lists of eight), so many levels down; no art.
        /// </summary>
        static T Bare<T>() where T : Component { return (T)Bare(typeof(T), null, 4); }

        static object Bare(Type t, Transform parent, int depth, Action<Component> before = null)
        {
            if (t.IsAbstract && t.IsAssignableFrom(typeof(UnityEngine.UI.Image))) t = typeof(UnityEngine.UI.Image);   // a graphic: an image
            if (t.IsAbstract || depth < 0) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(t.Name, typeof(RectTransform));
                go.transform.SetParent(parent, false);
                if (t == typeof(GameObject)) return go;
                go.SetActive(false);
                Component c = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
                Fill(c, go.transform, depth);
                if (c is Animator animator) animator.runtimeAnimatorController = new RuntimeAnimatorController();   // the art they hold, blank
                if (c is Projector projector) projector.material = new Material(new Shader());
                before?.Invoke(c);
                go.SetActive(true);
                return c;
            }
            if (t == typeof(Material)) return new Material(new Shader());
            bool asset = typeof(ScriptableObject).IsAssignableFrom(t);
            if (!asset && (typeof(UnityEngine.Object).IsAssignableFrom(t) || !t.IsClass || !t.IsSerializable || depth < 1) || t.GetConstructor(Any, null, Type.EmptyTypes, null) == null) return null;
            object o = Activator.CreateInstance(t, true);
            Fill(o, parent, depth);
            return o;
        }

        static void Fill(object o, Transform at, int depth)
        {
            for (Type b = o.GetType(); b != null && b.Assembly != typeof(GameObject).Assembly; b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Any | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsNotSerialized) continue;
                    object v = f.GetValue(o);
                    if (v != null && !(v is System.Collections.IList held && held.Count == 0)) continue;
                    bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    if (!f.FieldType.IsArray && !list) { if ((v = Bare(e, at, depth - 1)) != null) f.SetValue(o, v); continue; }
                    var items = Enumerable.Range(0, 8).Select(i => Bare(e, at, depth - 1)).ToArray();
                    if (items[0] == null)
                    {
                        if (v == null) f.SetValue(o, list ? Activator.CreateInstance(f.FieldType) : Array.CreateInstance(e, 0));
                        continue;
                    }
                    var a = Array.CreateInstance(e, 8);
                    Array.Copy(items, a, 8);
                    f.SetValue(o, list ? Activator.CreateInstance(f.FieldType, a) : a);
                }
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
            if (!Manager.enabled) typeof(BattleManager).GetMethod("Update", Any).Invoke(Manager, null);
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
            var e = new EventData { Code = (byte)EventOperationCode.EVENT };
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
            MasterUnit.Release();
            MasterDungeonSymbol.Release();
            MasterTips.Release();
            AssetBundles.AssetBundleManager.EndRelease();   // the bundles Scene() provided, loaded: the next scene provides its own
            MenuRig.Reset();
            FrameDriver.PaceOnlyWhileTransferring = true;
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }
    }

    public class BattleJobTests
    {
        readonly ITestOutputHelper m_Out;
        public BattleJobTests(ITestOutputHelper output) { m_Out = output; }

        /// <summary>A second team's client on the room port: its status and answer.</summary>
        sealed class SecondPeer : IPhotonPeerListener
        {
            public readonly PhotonPeer Peer;
            public StatusCode Status = StatusCode.Disconnect;
            public short Joined = -1;
            public SecondPeer() { Peer = new PhotonPeer(ConnectionProtocol.Tcp) { Listener = this }; }
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnOperationResponse(OperationResponse response) { Joined = response.ReturnCode; }
            public void OnStatusChanged(StatusCode statusCode) { Status = statusCode; }
            public void OnEvent(EventData e) { }
        }

        /// <summary>Until done, each step given time for the sockets (pause 2 ms) or none (pause 0, the room alone).</summary>
        static void Pump(Func<bool> done, Action each, int pause = 2, int max = 3000)
        {
            for (int i = 0; i < max && !done(); i++) { each(); Thread.Sleep(pause); }
            Assert.True(done());
        }

        // The battle over TCP: BattleManager starts with the battle scene (its menu, map, treasure, teams and balloons bare);
        // TeamBattleInfo gives the room type, the lobby the room server; the room takes the client's team and a second
        // peer's, and the client loads its quest while the room plays on to the start. A tap on the client's attack
        // button is taken by the room's GameCtrl; the damage shows alike on the server and in BattleManager's own
        // GameCtrl; the room plays to both teams' goal, BattleManager follows its events there and puts up its result.
        // "Play again" tapped there reaches the room once (OK, relayed back to the team); a second tap sends nothing more.
        // No exception is raised on the way; the room server prints each operation it takes.
        [Fact]
        public void BattlePlaysOverTcpThroughTheRoomServer()
        {
            var lines = new List<string>();
            var errors = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) lock (errors) errors.Add(text + stack); };
            var other = new SecondPeer();
            using (var room = new RoomServer(line => { lock (lines) lines.Add(line); }))
            using (var scene = new BattleRoomRig((int)eBattleRoomType.Normal, listen: false))
            {
                Application.logMessageReceived += log;
                PlayerManager.Instance.SetMyData(1000010);   // the user of the battle data's team
                scene.Scene();
                Assert.True(other.Peer.Connect("127.0.0.1:" + RoomServer.RoomPort, "ASClient"));
                Pump(() => other.Status == StatusCode.Connect, () => other.Peer.Service());
                Assert.True(other.Peer.OpCustom((byte)OperationCodeClientRoom.CREATE_JOIN_ROOM, new Dictionary<byte, object> { { (byte)ParameterCode.Data, new OperationRequestCreateRoom { userId = 1000020, teamId = 100002, roomType = (short)eBattleRoomType.Normal }.Serialize() } }, true));
                // a frame of the client, then the room's (GameParameters' side is one per process: the client's again after)
                Action<int> play = steps => { scene.Frame(); for (int i = 0; i < steps; i++) room.Step(); BattleRig.Side(false); other.Peer.Service(); };
                Pump(() => scene.State == "QuestCreate", () => play(1));
                Assert.Equal("team/battleInfo", Assert.Single(scene.Server.Calls).Path);
                Assert.IsType<NormalBattleGameCtrl>(scene.Ctrl);
                Assert.Equal(0, other.Joined);
                var s = (NormalServer)room.Rooms.Single().Ctrl;
                Pump(() => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST), room.Step, 0);
                BattleRig.Side(false);
                Pump(() => scene.State == "Quest" && scene.Manager.myTeam.TeamState == TeamState.PLAY_QUEST, () => play(1));

                BattleRig.SideBySide(s, 100001, 100002);
                int before = s.GetTeam(100002).CurrentHP;
                var attack = ((BattleCommandButton[])MenuRig.Get(scene.Manager.menu.MainView, "m_MainBattleCommandBtns"))[0];
                Pump(() => lines.Any(l => l.Contains("ROOM_COMMAND")), () => { attack.OnClickCommand(); play(1); });
                Pump(() => s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT), () => play(1));
                int hp = s.GetTeam(100002).CurrentHP;
                Pump(() => scene.Ctrl.GetTeamData(100002).CurrentHP != before, () => play(1));
                Assert.Contains(s.Out, e => e.Code == EventCode.ACTIVATED_COMMAND && e.TeamId == 100001);
                Assert.InRange(hp, 1, before - 1);
                Assert.Equal(hp, scene.Ctrl.GetTeamData(100002).CurrentHP);

                // to the result: the room plays to both teams' goal (fast), BattleManager follows at the wall clock's pace
                Pump(() => s.Out.AllGoal > 0, () => play(30));
                Pump(() => MenuRig.Get(scene.Manager.menu, "m_GameResult") != null, () => play(1), 1, 30000);
                // "play again" once its button can be tapped: the room takes the choice and relays it (OK) to the team; a second tap sends nothing
                var result = (BattleGameResult2)MenuRig.Get(scene.Manager.menu, "m_GameResult");
                Func<int> sent = () => { lock (lines) return lines.Count(l => l.StartsWith("room 104 SEND_REMATCH_STATE team 100001")); };
                Pump(() => ((TorokkoButton)MenuRig.Get(result, "m_ButtonOk")).interactable, () => play(1), 1, 30000);
                result.OnClickOk();
                Pump(() => scene.Manager.MyMainPlayer.RematchState == ASClientOperations.Room.RequestEvent.RematchState.OK, () => play(1), 2, 300);
                result.OnClickOk();
                for (int i = 0; i < 100; i++) play(1);
                Assert.Equal(1, sent());
                Application.logMessageReceived -= log;
                lock (lines) foreach (string line in lines) m_Out.WriteLine(line);
                m_Out.WriteLine("team 100002 hp {0} -> {1} on the server, {2} in BattleManager's; its teams: {3}; result {4}", before, hp, scene.Ctrl.GetTeamData(100002).CurrentHP,
                    string.Join(", ", scene.Ctrl.GetBase().TeamCtrlArray.Select(t => t.TeamId + " " + t.MyState + " rank " + t.mActionCountArray[(int)ActionId.GOAL_RANKING])), scene.Manager.ResultScreenState);
                Assert.All(scene.Ctrl.GetBase().TeamCtrlArray, t => Assert.Equal(TeamState.GOAL, t.MyState));
                Assert.Equal(BattleManager.eResultScreenState.SCREEN_SET, scene.Manager.ResultScreenState);
                Assert.Empty(errors);
                Assert.Contains(lines, l => l.StartsWith("lobby 1 GET_CREATE_ROOMSERVER_IP"));
                Assert.Contains(lines, l => l.StartsWith("room 100 ROOM_COMMAND team 100001: USE_COMMAND"));
                other.Peer.Disconnect();
            }
        }

        // The tutorial over TCP: the room takes the user's team alone and adds 002's scripted enemy (team 10001, a mob);
        // as the two come together the room's tutorial moves to its attack step, which BattleManager's own GameCtrl
        // follows; the user's attack is taken there, and its damage and the next step show on the client too.
        [Fact]
        public void TutorialPlaysOverTcpAgainstTheScriptedEnemy()
        {
            var lines = new List<string>();
            var errors = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) lock (errors) errors.Add(text + stack); };
            using (var room = new RoomServer(line => { lock (lines) lines.Add(line); }))
            using (var scene = new BattleRoomRig((int)eBattleRoomType.Tutorial, listen: false))
            {
                Application.logMessageReceived += log;
                PlayerManager.Instance.SetMyData(1000010);
                scene.Scene();
                Action play = () => { scene.Frame(); room.Step(); BattleRig.Side(false); };
                Pump(() => scene.State == "QuestCreate", play);
                var s = (TutorialServer)room.Rooms.Single().Ctrl;
                Pump(() => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST), room.Step, 0);
                BattleRig.Side(false);
                Pump(() => scene.State == "Quest" && scene.Manager.myTeam.TeamState == TeamState.PLAY_QUEST, play);
                var mine = (TutorialBattleGameCtrlBase)scene.Ctrl.GetBase();
                Assert.True(TutorialBattleGameCtrlBase.CheckTutorialState(mine.TutorialState, eTutorialState.STEP_1_1_0));  // the lesson's first step, from the room's snapshot
                Assert.Equal(TeamType.MOB, s.GetTeam(10001).TeamType);
                Pump(() => TutorialBattleGameCtrlBase.CheckTutorialState(mine.TutorialState, eTutorialState.STEP_1_2_0), play);
                Assert.Equal(eTutorialState.STEP_1_2_0, s.TutorialState);

                int before = s.GetTeam(10001).CurrentHP;
                var attack = ((BattleCommandButton[])MenuRig.Get(scene.Manager.menu.MainView, "m_MainBattleCommandBtns"))[0];
                Pump(() => s.TutorialState != eTutorialState.STEP_1_2_0, () => { attack.OnClickCommand(); play(); });
                Assert.Equal(eTutorialState.STEP_1_3_0, s.TutorialState);
                Pump(() => s.GetTeam(10001).CurrentHP < before && mine.GetTeam(10001).CurrentHP == s.GetTeam(10001).CurrentHP
                    && TutorialBattleGameCtrlBase.CheckTutorialState(mine.TutorialState, eTutorialState.STEP_1_3_0), play);
                Application.logMessageReceived -= log;
                lock (lines) foreach (string line in lines) m_Out.WriteLine(line);
                m_Out.WriteLine("enemy hp {0} -> {1}; steps: room {2}, BattleManager's {3}", before, mine.GetTeam(10001).CurrentHP, s.TutorialState, mine.TutorialState);
                Assert.Empty(errors);
                Assert.Contains(lines, l => l.StartsWith("room 1 CREATE_JOIN_ROOM team 100001: room 1, 1 of 1 teams; quest SETQUEST_SUCCESS"));
            }
        }

        // Without the room server the lobby can't be reached: BattleManager's own error path puts up its alert.
        // TeamBattleInfo's room type has picked the client's GameCtrl before.
        [Theory]
        [InlineData((int)eBattleRoomType.Normal, typeof(NormalBattleGameCtrl))]
        [InlineData((int)eBattleRoomType.Three, typeof(ThreeBattleGameCtrl))]
        [InlineData((int)eBattleRoomType.Tournament, typeof(TournamentBattleGameCtrl))]
        [InlineData((int)eBattleRoomType.Tutorial, typeof(TutorialBattleGameCtrl))]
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
                Assert.Equal(roomType == (int)eBattleRoomType.Tutorial, scene.Manager.isTutorial);
                Assert.Single(MenuRig.Alerts());
            }
        }

        // The room server ends the game or reports an error while the client waits for its room: the client goes back to the start.
        [Theory]
        [InlineData(EventCode.END_GAME)]
        [InlineData(EventCode.ERROR)]
        public void RoomServersEndOrErrorSendsTheClientBackToTheStart(EventCode code)
        {
            using (var scene = new BattleRoomRig((int)eBattleRoomType.Normal))
            {
                scene.Until("LobbyConnectWait");
                scene.Until("RoomIpWait");
                scene.Answer((byte)OperationCodeClientLobby.GET_CREATE_ROOMSERVER_IP, new OperationResponseRoomServer { roomServerIPAddress = "127.0.0.1" }.Serialize());
                scene.Until("RoomJoinWait");
                scene.Answer((byte)OperationCodeClientRoom.CREATE_JOIN_ROOM);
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
            using (var scene = new BattleRoomRig((int)eBattleRoomType.Normal))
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

        // A team the room adds as an NPC (no entry banner of its own) does not hold back the banner of the
        // user team that joins after it.
        [Fact]
        public void AnNpcTeamsEntryLetsTheNextTeamsBannerPlay()
        {
            using (var scene = new BattleRoomRig((int)eBattleRoomType.Normal, listen: false))
            {
                scene.Scene();
                FrameDriver.Step(2);
                BattleMenu menu = scene.Manager.menu;
                menu.PlayNewEntryAnimation(new List<BattleNewEntryPlayer.NewEntryUserData> { new BattleNewEntryPlayer.NewEntryUserData(TeamType.Virtual, new List<uint>(), "cpu") });
                menu.PlayNewEntryAnimation(new List<BattleNewEntryPlayer.NewEntryUserData> { new BattleNewEntryPlayer.NewEntryUserData(TeamType.PLAYER, new List<uint>(), "Bob") });
                var user = ((BattleNewEntryUser[])MenuRig.Get(MenuRig.Get(menu, "m_NewEntry"), "m_NewEntryUserList"))[0];
                Assert.Equal("Bob", ((UnityEngine.UI.Text)MenuRig.Get(user, "m_UserNameText")).text);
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

        // A clip of the action that the model lacks is passed over: the action's next clip plays on the next update.
        [Fact]
        public void SkillActionPassesOverAClipTheModelLacks()
        {
            try
            {
                var player = new GameObject("BattlePlayer").AddComponent<BattlePlayer>();
                BattleRoomRig.Set(player, "mAnimJsonData", JsonUtility.FromJson<AnimationJsonData>(
                    "{\"actionList\":[{\"name\":\"HealSkil\",\"clipList\":[{\"name\":\"cast\",\"wrapMode\":\"Once\"},{\"name\":\"heal\",\"wrapMode\":\"Once\"}]}],"
                    + "\"animationList\":[{\"name\":\"cast\",\"speedRate\":1},{\"name\":\"heal\",\"speedRate\":1}]}"));
                var model = new GameObject("Model").AddComponent<Animation>();
                BattleRoomRig.Set(model, "m_Clips", new[] { new AnimationClip { name = "heal" } }); // no "cast" clip
                var controller = new AnimationController(model, null);
                BattleRoomRig.Set(player, "mAnimationController", controller);
                player.PlayPlayerAnimation((int)BattlePlayer.eAction.HealSkil);
                controller.Update();
                Assert.Equal("heal", controller.NowPlayingData?.Anim);
            }
            finally { MenuRig.Reset(); }
        }
    }
}
