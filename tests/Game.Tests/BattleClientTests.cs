/*
 * Runs the battle's Normal game controller both as server and as client in one process, and checks
 * that the two agree. A command used on the server moves the client's HP and effects the same way
 * once its events are serialized and delivered. Messages cut short are refused while frames keep
 * running. A hidden reservation stays hidden through a full sync. A replay recorded from the
 * server plays back to the same HP and positions at the same frames. BattleRig builds the quest
 * bytes, steps the controllers and serializes events, and NormalClient records the effects the
 * client is told to show.
 */
using System.Collections.Generic;
using System.Linq;
using ASClientOperations.Room;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>The client's Normal controller, as 005's NormalBattleGameCtrl reads its course.</summary>
    public class NormalClient : NormalBattleGameCtrlBase
    {
        /// <summary>
        /// Both arguments are ignored, so every quest this client loads uses BattleRig's course.
        /// </summary>
        protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRig.Course(); }
        public readonly List<string> Effects = new List<string>(); // what 005's view is handed to show
        /// <summary>
        /// Logs each effect as "team command group type": the two ids are written as numbers and
        /// the type by its enum name. For example, team 100001, command 12, group 200002 and type
        /// FRONT_MOVE give "100001 12 200002 FRONT_MOVE", which a test can then look for as an
        /// exact string.
        /// </summary>
        protected override void CallbackAddEffect(ulong teamId, EffectData effectData, CommandID commandId, bool isSync = false) { Effects.Add(teamId + " " + (uint)commandId + " " + (uint)effectData.EffectGroupId + " " + effectData.EffectType); }
    }

    [Collection("battle")]
    public class BattleClientTests
    {
        readonly ITestOutputHelper output;
        public BattleClientTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void ClientMirrorsTheServersCommandThroughTheWire()
        {
            // Team 100001 holds a normal attack and a dash, while team 100002 holds only a normal
            // attack, so only 100001 can produce the dash effect checked at the end.
            var quest = BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK, CommandID.DASH), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK));
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(quest);
            s.ChangeState(GameCtrlState.IDLE);
            // Every team must be in PLAY_QUEST before the snapshot is taken, so the client joins a
            // battle that is already running.
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            BattleRig.Frames(s, 100);
            BattleRig.SideBySide(s, 100002, 100001);
            var syncAll = BattleRig.SyncAll(s);

            var c = new NormalClient();
            BattleRig.Start(c, false);
            Assert.Equal((int)SetError.SETQUEST_SUCCESS, c.SetQuestData(quest));
            c.ChangeState(GameCtrlState.IDLE);
            // The client built from the server's full sync must match it: team 100002's X must be
            // exactly equal, and 100001 must be playing.
            Assert.True(c.SyncAll(syncAll));
            Assert.Equal(s.GetTeam(100002).mVehicle.mPosition.X, c.GetTeam(100002).mVehicle.mPosition.X);
            Assert.Equal(TeamState.PLAY_QUEST, c.GetTeam(100001).MyState);

            // Side(true) is called before working on the server and Side(false) before working on
            // the client, each time the test switches between them.
            BattleRig.Side(true);
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            // s.Out keeps the server's events in order. The server runs until a command result is
            // among them, and only then are the events carried over to the client.
            BattleRig.Until(s, () => s.Out.Any(e => e.Code == EventCode.COMMAND_RESULT));

            BattleRig.Side(false);
            int before = c.GetTeam(100001).CurrentHP;
            // Every server event so far is serialized with Wire and delivered, then the client
            // runs until team 100001's HP moves.
            foreach (var e in s.Out) BattleRig.Deliver(c, BattleRig.Wire(e));
            BattleRig.Until(c, () => c.GetTeam(100001).CurrentHP != before, 500);
            output.WriteLine("events {0}; client hp {1} -> {2}, server hp {3}", string.Join(",", s.Out.Select(e => e.Code)),
                before, c.GetTeam(100001).CurrentHP, s.GetTeam(100001).CurrentHP);
            // The client's HP must equal the server's, not merely have changed from before.
            Assert.Equal(s.GetTeam(100001).CurrentHP, c.GetTeam(100001).CurrentHP);

            BattleRig.Side(true);
            // sent marks the end of the first command's events, so only the events after it go to
            // the client below.
            int sent = s.Out.Count;
            // Team 100001 uses its second command, the dash, on itself.
            s.SetMessage(BattleRig.UseCommand(100001, 2, 100001));
            // Waits for the second command result, which is the dash's.
            BattleRig.Until(s, () => s.Out.Count(e => e.Code == EventCode.COMMAND_RESULT) == 2);
            BattleRig.Side(false);
            foreach (var e in s.Out.Skip(sent)) BattleRig.Deliver(c, BattleRig.Wire(e));
            // Fifty client frames give the delivered events time to reach CallbackAddEffect.
            BattleRig.Frames(c, 50);
            output.WriteLine("client effects: {0}", string.Join(" | ", c.Effects));
            Assert.Contains("100001 12 200002 FRONT_MOVE", c.Effects); // the dash group 005's EffectGroup200002 plays
        }

        /// <summary>A message that ends before a one-byte field is refused by its reader on either side; the frame goes on.</summary>
        [Fact]
        public void AMessageCutShortIsRefusedAndTheFrameGoesOn()
        {
            var quest = BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK));
            var c = new NormalClient();
            BattleRig.Start(c, false);
            // A quest cut to its first 9 bytes must be refused, and the same client must still
            // accept the whole quest right afterwards.
            Assert.Equal((int)SetError.SETQUEST_NOT_DESERIALIZE, c.SetQuestData(quest.Take(9).ToArray())); // ends before the team count
            Assert.Equal((int)SetError.SETQUEST_SUCCESS, c.SetQuestData(quest));
            c.ChangeState(GameCtrlState.IDLE);
            // team holds 100001 as 8 bytes in the machine's byte order, and header holds 8 zero
            // bytes. Each message below is built to stop just before the field named beside it.
            byte[] team = System.BitConverter.GetBytes(100001UL), header = new byte[8];
            var cut = new Dictionary<OperationGameCode, byte[]>
            {
                { OperationGameCode.BATTLE_WIN, team },                                     // before the win count
                { OperationGameCode.JOIN_WAIT, team },                                      // before the state
                { OperationGameCode.ACTIVATE_COMMAND_OBJECT, header },                      // before the activate type
                { OperationGameCode.EFFECT, header.Concat(new byte[] { 1 }).Concat(team).ToArray() }, // a team before its effect count
                { OperationGameCode.COMMAND_RESULT, new EventCommandResult { commandId = CommandID.COMMAND_ID_10, commandResultData = new CommandResultBaseData() }.Serialize() }, // a combo before its count
                { OperationGameCode.SYNC, new EventGameSync().Serialize().SkipLast(1).ToArray() }, // before the team count
            };
            // Each cut message is handed over and run through a frame of its own. Afterwards team
            // 100001 must not be in END, so a refused message must not end the battle.
            foreach (var m in cut)
            {
                c.SetMessage(new OperationGameMessage(m.Key, m.Value));
                BattleRig.Frames(c, 1);
            }
            Assert.NotEqual(TeamState.END, c.GetTeam(100001).MyState);

            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(quest);
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            // Both bodies are a single byte, too short for the number each message needs. 1000010
            // and 100001 are the same user and team ids that the replay test uses for team 100001.
            s.SetMessage(new OperationGameMessage(OperationGameCode.USE_COMMAND, new byte[] { 0 }, 1000010, 100001)); // before the command number
            s.SetMessage(new OperationGameMessage(OperationGameCode.USE_PHRASE, new byte[] { 0 }, 1000010, 100001));  // before the phrase number
            BattleRig.Frames(s, 1);
            // Neither refused message may produce its follow-up event on the server.
            Assert.DoesNotContain(s.Out, e => e.Code == EventCode.ACTIVATED_COMMAND || e.Code == EventCode.RECEIVE_PHRASE);

            var replay = new ReplayDataCtrl();
            replay.Init();
            Assert.False(replay.Deserialize(new byte[8])); // a replay file that ends before its room type
        }

        /// <summary>A reservation the server keeps hidden (its bar not shown) stays hidden on a client that joins by the full sync.</summary>
        [Fact]
        public void AHiddenReservationComesBackHiddenInTheFullSync()
        {
            var quest = BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK));
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(quest);
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            var sync = new EventGameSync();
            // The server's real full sync is decoded so that its reservation list can be replaced
            // with one reservation whose dispFlg is false, and then reserialized.
            Assert.True(sync.TryDeserialize(BattleRig.SyncAll(s)));
            sync.cmdResArray = new[] { new EventCommandReservationSync { commandReservationIndex = 1, commandId = CommandID.NORMAL_ATTACK, commandNumber = 1,
                teamId = 100002, userId = 1000020, targetTeamId = 100001, activateCountdownMs = 5000, dispFlg = false } };

            var c = new NormalClient();
            BattleRig.Start(c, false);
            Assert.Equal((int)SetError.SETQUEST_SUCCESS, c.SetQuestData(quest));
            c.ChangeState(GameCtrlState.IDLE);
            Assert.True(c.SyncAll(sync.Serialize()));
            // Single fails if there are zero or several reservations, so the client must hold
            // exactly this one, still not shown.
            Assert.False(c.CommandReservationArray.Single().IsDisp);
        }
    
        [Fact]
        public void ReplayPlaysBackTheRecordedFrames()
        {
            var quest = BattleRig.Quest(BattleRig.Team(1, 100001, CommandID.NORMAL_ATTACK), BattleRig.Team(2, 100002, CommandID.NORMAL_ATTACK));
            var s = new NormalServer();
            BattleRig.Start(s, true);
            s.SetQuestData(quest);
            s.ChangeState(GameCtrlState.IDLE);
            BattleRig.Until(s, () => s.TeamCtrlArray.All(t => t.MyState == TeamState.PLAY_QUEST));
            BattleRig.SideBySide(s, 100002, 100001);
            // team 100001's replay starts where it got the quest and the full snapshot
            var rec = new TeamReplayDataCtrl();
            rec.Init();
            rec.Set();
            // The recording's start frame is the server's current total, and the replay must
            // report it back unchanged.
            rec.mStartUpdateCountTotal = s.UpdateCountTotal;
            rec.AddEventAndSerialize(new ReplayData { updateCount = s.UpdateCountTotal, sendType = SendType.MY_USER, teamId = 100001, userId = 1000010, opCode = EventOperationCode.EVENT, eventCode = EventCode.GET_QUEST_DATA, data = quest });
            rec.AddEventSyncAllAndSerialize(new ReplayData { updateCount = s.UpdateCountTotal, sendType = SendType.MY_USER, teamId = 100001, userId = 1000010, opCode = EventOperationCode.EVENT, eventCode = EventCode.GAME_SYNC_ALL, data = BattleRig.SyncAll(s) });
            // The recording covers 600 frames, counted from start.
            uint start = s.UpdateCountTotal, end = start + 600;
            var track = new List<string>();
            s.SetMessage(BattleRig.UseCommand(100002, 1, 100001));
            // Each pass calls Update once with an interval of 1000 and records the value it
            // returns as a ushort. It then appends every event sent since the previous pass, each
            // stamped with the frame the event carries.
            for (int sent = 0; s.UpdateCountTotal < end; )
            {
                rec.AddUpdateCountAndSerialize((ushort)s.Update(1000, true));
                for (; sent < s.Out.Count; sent++)
                    rec.AddEventAndSerialize(new ReplayData { updateCount = s.Out[sent].Frame, sendType = SendType.ALL_USER, opCode = EventOperationCode.EVENT, eventCode = s.Out[sent].Code, data = BattleRig.Wire(s.Out[sent]) });
                if (s.UpdateCountTotal % 100 == 0) track.Add(string.Join(" ", s.TeamCtrlArray.Select(t => t.CurrentHP + "@" + (t.mVehicle.mPosition.X + s.OffsetXTotal).ToString("F3"))));
            }
            var bytes = rec.Serialize();

            var replay = new ReplayDataCtrl();
            replay.Init();
            Assert.True(replay.Deserialize(bytes));
            var c = new NormalClient();
            BattleRig.Start(c, false, replay: true);
            // The client is set up only from what the recording holds, the quest and the full sync
            // that were stored for team 100001.
            Assert.Equal((int)SetError.SETQUEST_SUCCESS, c.SetQuestData((byte[])replay.GetQuestData(100001).Parameters[0]));
            c.ChangeState(GameCtrlState.IDLE);
            Assert.True(c.SyncAll((byte[])replay.GetGameSyncAll(100001).Parameters[0]));
            var played = new List<string>();
            Assert.Equal(start, replay.GetStartUpdateCountTotal(100001));
            // Frames are replayed from start up to end. Each frame's recorded events for team
            // 100001's user are delivered first, then the client advances by the interval recorded
            // for that frame.
            for (uint frame = start; frame < end; frame++)
            {
                var events = replay.GetEventData(frame, 100001, 1000010);
                if (events != null)
                    foreach (var data in events[EventOperationCode.EVENT].Parameters.Values) BattleRig.Deliver(c, (byte[])data);
                c.Update(replay.GetIntervalMs(frame), false);
                if (c.UpdateCountTotal % 100 == 0) played.Add(string.Join(" ", c.TeamCtrlArray.Select(t => t.CurrentHP + "@" + (t.mVehicle.mPosition.X + c.OffsetXTotal).ToString("F3"))));
            }
            output.WriteLine("{0} bytes; live   {1}", bytes.Length, string.Join(" | ", track));
            output.WriteLine("{0} bytes; replay {1}", bytes.Length, string.Join(" | ", played));
            // Identical snapshot lists at identical frames mean the replay reproduced both HP and
            // positions.
            Assert.Equal(track, played);
        }
    }
}
