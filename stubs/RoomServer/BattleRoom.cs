// Stands in for the battle room server (which can't be had here): its part around 002's server GameCtrl, the
// quest data, the side, time and what goes out on the wire (Outbox, where each kind's server hands its callbacks).
// RoomServer runs rooms with it; the tests' BattleRig builds on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.TutorialBattle;
using ASClientOperations.Room.RequestEvent;

/// <summary>One event as the room server sends it (event code, frame, payload).</summary>
public class Sent
{
    public uint Frame;
    public EventCode Code;
    public ulong TeamId, UserId;
    public byte[] Data;
}

/// <summary>
/// What a server GameCtrl sends, in order, as the room server sends it; its log (Lines) and how often every team was at
/// the goal (AllGoal). Each kind's server (Servers.cs) hands its callbacks here, one line each: C# takes one base class,
/// and the kinds' 002 bases differ (Tutorial's is not Normal's).
/// </summary>
public class Outbox : List<Sent>
{
    public readonly GameCtrlBase Ctrl;
    public readonly List<string> Lines = new List<string>();
    public int AllGoal;
    public Outbox(GameCtrlBase ctrl) { Ctrl = ctrl; }

    public void Send(EventCode code, byte[] data, ulong teamId = 0, ulong userId = 0) { Add(new Sent { Frame = Ctrl.UpdateCountTotal, Code = code, Data = data, TeamId = teamId, UserId = userId }); }
    public void Activated(CommandReservation cmdRes, bool useCommandId) { Send(EventCode.ACTIVATED_COMMAND, BattleRoom.Activated(cmdRes, useCommandId), cmdRes.TeamId, cmdRes.UserId); }
    public void Result(CommandID commandId, uint index, CommandResultBaseData data) { Send(EventCode.COMMAND_RESULT, BattleRoom.Result(commandId, index, data)); }
    public void Goal(TeamCtrl team, int rank) { Send(EventCode.GOAL, new EventGoal { teamId = team.TeamId, rank = rank }.Serialize(), team.TeamId); }
    public void Phrase(SendPhrase phraseData, ulong userId, ulong teamId) { Send(EventCode.RECEIVE_PHRASE, phraseData.Serialize(), teamId, userId); }
    public void Win(ulong teamId, byte winCount, bool isGoal, int goalReadIndex, float goalPosX)
    {
        Send(EventCode.BATTLE_WIN, new EventBattleWin { teamId = teamId, winCount = winCount, isGoal = isGoal, goalReadIndex = goalReadIndex, goalPosX = goalPosX }.Serialize(), teamId);
    }
    public void Log(LogLevel level, string message) { Lines.Add(level + " " + message); }

    /// <summary>Every team at the goal: each user's rematch choice starts as THINKING, which sends the client to its result screen.</summary>
    public void AllTeamGoal()
    {
        AllGoal++;
        foreach (var team in Ctrl.TeamCtrlArray)
            foreach (var user in team.PlayerArray.Where(p => p.PlayerType == PlayerType.MAIN))
                Send(EventCode.RECEIVE_REMATCH_STATE, new SendRematchState { state = RematchState.THINKING }.Serialize(), team.TeamId, user.UserId);
    }
}

public class BattleRoom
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

    /// <summary>The master rows, the side and the GameCtrl set up; false when the GameCtrl refuses its settings.</summary>
    public static bool Start(GameCtrlBase ctrl, bool server, bool replay = false)
    {
        MstCommandData.Instance.Set(null);
        MstEffectData.Instance.Set(null);
        MstCommandObjectData.Instance.Set(null);
        MstVehicleData.Instance.Set(null);
        Side(server);
        ctrl.Init();
        return ctrl.Set(new GameCtrlSetData { serverFlg = server, logLevel = LogLevel.WARN, isReplay = replay });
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
            treasure = s.Treasure.GetEventTreasureSync(), tutorialState = (ushort)((s as TutorialBattleGameCtrlServerBase)?.TutorialState ?? 0)
        };
        foreach (var t in s.TeamCtrlArray) sync.teamArray.Add(t.GetEventTeamSync(true));
        return sync.Serialize();
    }

    /// <summary>
    /// An event-20 entry as the client's TorokkoPhotonPeer reads it: [ushort code][uint frame], the user and team
    /// ids where the event names a player (commands, phrases, rematch), then the payload.
    /// </summary>
    public static byte[] Wire(Sent e)
    {
        var head = BitConverter.GetBytes((ushort)e.Code).Concat(BitConverter.GetBytes(e.Frame));
        if (e.Code == EventCode.ACTIVATED_COMMAND || e.Code == EventCode.RECEIVE_PHRASE || e.Code == EventCode.RECEIVE_REMATCH_STATE)
            head = head.Concat(BitConverter.GetBytes(e.UserId)).Concat(BitConverter.GetBytes(e.TeamId));
        return head.Concat(e.Data).ToArray();
    }
}
