using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.RequestEvent;
using Xunit;

namespace Game.Tests
{
    // GameParameters (IsServer among it) is one static instance per process: battle tests run one at a time.
    [CollectionDefinition("battle", DisableParallelization = true)]
    public class BattleCollection { }

    /// <summary>One event as the room server sends it (event code, frame, payload).</summary>
    public class Sent
    {
        public uint Frame;
        public EventCode Code;
        public ulong TeamId, UserId;
        public byte[] Data;
    }

    /// <summary>The room server's part around a GameCtrl: quest data, joins, messages, time, what goes out.</summary>
    public static class BattleRig
    {
        public const uint Kind = 1000001, Terrain = 1;

        /// <summary>The course file shipped with the client (master/dungeon/dungeon_{kind}_{terrain}.txt).</summary>
        public static string Course()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "005_Trident"))) dir = dir.Parent;
            return File.ReadAllText(Path.Combine(dir.FullName, "005_Trident", "Download", "master", "dungeon",
                "dungeon_" + Kind + "_" + Terrain + ".txt"));
        }

        /// <summary>GameParameters keeps the first side set until Init: switch it for the side that runs next.</summary>
        public static void Side(bool server)
        {
            GameParameters.Instance.Init();
            GameParameters.Instance.Set(new GameParametersSetData { serverFlg = server });
        }

        public static void Start(GameCtrlBase ctrl, bool server, bool replay = false)
        {
            MstCommandData.Instance.Set(null);
            MstEffectData.Instance.Set(null);
            MstCommandObjectData.Instance.Set(null);
            MstVehicleData.Instance.Set(null);
            Side(server);
            ctrl.Init();
            Assert.True(ctrl.Set(new GameCtrlSetData { serverFlg = server, logLevel = LogLevel.WARN, isReplay = replay }));
        }

        public static EventTeamBase Team(byte number, ulong teamId, params CommandID[] commands)
        {
            var team = new EventTeamBase { teamNumber = number, teamId = teamId, leaderUserId = teamId * 10 };
            team.vehicleInfo.vehicleId = VehicleID.TOROKKO;
            team.vehicleInfo.hp = 1000;
            var p = team.playerInstanceArray[0];
            p.no = 1; p.userId = teamId * 10; p.uniqueUserId = teamId * 10; p.playerType = PlayerType.MAIN;
            p.playmode = Playmode.MANUAL; p.userName = "team" + teamId; p.level = 10; p.hp = 500; p.atk = 100; p.def = 50;
            for (int i = 0; i < commands.Length; i++)
            {
                var c = p.commandInstanceArray[i];
                c.commandNumber = (byte)(i + 1); c.dispNumber = (byte)(i + 1); c.commandId = commands[i]; c.useFlg = true;
                p.commandInfoArray.Add(c);
            }
            team.playerInfoArray.Add(p);
            return team;
        }

        public static byte[] Quest(params EventTeamBase[] teams)
        {
            var quest = new EventQuestData { dungeonKind = Kind, terrainId = Terrain };
            quest.teamBaseArray.AddRange(teams);
            return quest.Serialize();
        }

        /// <summary>A player's USE_COMMAND as the room server hands it on.</summary>
        public static OperationGameMessage UseCommand(ulong teamId, byte commandNumber, ulong targetTeamId)
        {
            var data = new SendCommand { commandNumber = commandNumber, userId = teamId * 10, targetTeamId = targetTeamId }.Serialize();
            return new OperationGameMessage(OperationGameCode.USE_COMMAND, data, teamId * 10, teamId);
        }

        /// <summary>Runs frames; after each, teams past the goal line are declared goal as the room server does.</summary>
        public static void Frames(GameCtrlBase ctrl, int count, bool judgeGoal = true)
        {
            for (int i = 0; i < count; i++)
            {
                ctrl.Update(1000, true);
                if (!judgeGoal || ctrl.Dungeon.GoalPosition <= -1f) continue; // -1: no goal set
                foreach (var t in ctrl.TeamCtrlArray.ToArray())
                    if (t.MyState == TeamState.PLAY_QUEST && t.mVehicle.mPosition.X + ctrl.OffsetXTotal >= ctrl.Dungeon.GoalPosition)
                        ctrl.GoalTeam(new EventGoal { teamId = t.TeamId });
            }
        }

        public static void Until(GameCtrlBase ctrl, Func<bool> done, int max = 5000)
        {
            for (int i = 0; i < max && !done(); i++) Frames(ctrl, 1);
            Assert.True(done());
        }

        /// <summary>Setup: a joining team starts 17.6 behind the last one; put the attacker 2 behind its target.</summary>
        public static void SideBySide(GameCtrlBase ctrl, ulong attackerId, ulong targetId)
        {
            ctrl.GetTeam(attackerId).mVehicle.mPosition.X = ctrl.GetTeam(targetId).mVehicle.mPosition.X - 2;
        }

        // ---- what the room server makes of the callbacks ----

        public static byte[] Activated(CommandReservation cmdRes, bool useCommandId)
        {
            var send = new SendCommand
            {
                sendCommandIdFlg = useCommandId, commandId = cmdRes.CommandId, commandNumber = cmdRes.CommandNumber,
                targetTeamId = cmdRes.TargetTeamId, userId = cmdRes.UserId, commandReservationIndex = cmdRes.CommandReservationIndex,
                param1 = cmdRes.Param1, param2 = cmdRes.Param2, dispFlg = cmdRes.IsDisp, addHitAreaX = cmdRes.mAddHitAreaX,
                repeatCount = cmdRes.mRepeatCount
            };
            foreach (var area in cmdRes.mHitAreaList) send.hitAreaList.Add(area.GetEventData());
            return send.Serialize();
        }

        public static byte[] Result(CommandID commandId, uint index, CommandResultBaseData data)
        {
            return new EventCommandResult { commandReservationIndex = index, commandId = commandId, commandResultData = data }.Serialize();
        }

        /// <summary>The full snapshot a joining client gets (GAME_SYNC_ALL).</summary>
        public static byte[] SyncAll(GameCtrlBase s)
        {
            var sync = new EventGameSync
            {
                syncAllFlg = true, battlePoint = s.BattlePoint, offsetXTotal = s.OffsetXTotal, moveCountTotal = s.MoveCountTotal,
                updateCountTotal = s.UpdateCountTotal, slowCountdownMs = s.SlowPlayCountdownMs,
                dungeonPartsFrontNumber = s.Dungeon.DungeonSetFrontNumber, dungeonPartsRearNumber = s.Dungeon.DungeonSetRearNumber,
                dungeonGoalPartsReadIndex = s.Dungeon.mGoalPartsReadIndex, dungeonGoalPosX = s.Dungeon.GoalPosition,
                dungeonLastParts = s.Dungeon.DungeonPartsArray[0].GetEventDungeonPartsSync(), // the rear part: SyncAll reads the rest after it
                treasure = s.Treasure.GetEventTreasureSync()
            };
            foreach (var t in s.TeamCtrlArray) sync.teamArray.Add(t.GetEventTeamSync(true));
            return sync.Serialize();
        }

        /// <summary>Event payload on the wire: [ushort code][uint frame][payload].</summary>
        public static byte[] Wire(Sent e)
        {
            return BitConverter.GetBytes((ushort)e.Code).Concat(BitConverter.GetBytes(e.Frame)).Concat(e.Data).ToArray();
        }

        /// <summary>The client peer's part: an event from the server becomes a message for the client's GameCtrl.</summary>
        public static void Deliver(GameCtrlBase client, byte[] wire)
        {
            var code = (EventCode)BitConverter.ToUInt16(wire, 0);
            var e = new Sent { Code = code, Frame = BitConverter.ToUInt32(wire, 2), Data = wire.Skip(6).ToArray() };
            switch (code)
            {
                case EventCode.ACTIVATED_COMMAND:
                    var cmd = new SendCommand();
                    Assert.True(cmd.TryDeserialize(e.Data));
                    var team = client.TeamCtrlArray.First(t => t.GetPlayer(cmd.userId) != null);
                    client.SetMessage(new OperationGameMessage(OperationGameCode.ACTIVATE_COMMAND, e.Data, cmd.userId, team.TeamId));
                    break;
                case EventCode.COMMAND_RESULT:
                    client.SetMessage(new OperationGameMessage(OperationGameCode.COMMAND_RESULT, e.Data));
                    break;
                case EventCode.GOAL:
                    var goal = new EventGoal();
                    Assert.True(goal.TryDeserialize(e.Data));
                    client.GoalTeam(goal);
                    break;
            }
        }
    }
}
