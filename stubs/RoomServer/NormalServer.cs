// Stands in for the battle room server (which can't be had here): 002's Normal battle on the server side, what
// it sends out recorded in order (Out) as the room server sends it.
using System.Collections.Generic;
using System.Linq;
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using ASClientOperations.Room.RequestEvent;

public class NormalServer : NormalBattleGameCtrlServerBase
{
    public readonly List<Sent> Out = new List<Sent>();
    public readonly List<string> Lines = new List<string>();
    public int AllGoal;

    void Send(EventCode code, byte[] data, ulong teamId = 0, ulong userId = 0) { Out.Add(new Sent { Frame = UpdateCountTotal, Code = code, Data = data, TeamId = teamId, UserId = userId }); }
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRoom.Course(); }
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) { Send(EventCode.ACTIVATED_COMMAND, BattleRoom.Activated(cmdRes, useCommandId), cmdRes.TeamId, cmdRes.UserId); }
    protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Send(EventCode.COMMAND_RESULT, BattleRoom.Result(commandId, index, data)); }
    protected override void CallbackGoalTeam(TeamCtrl team, int rank) { Send(EventCode.GOAL, new EventGoal { teamId = team.TeamId, rank = rank }.Serialize(), team.TeamId); }
    protected override void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId) { Send(EventCode.RECEIVE_PHRASE, phraseData.Serialize(), teamId, userId); }
    // every team at the goal: each user's rematch choice starts as THINKING, which sends the client to its result screen
    protected override void CallbackAllTeamGoalComplete()
    {
        AllGoal++;
        foreach (var team in TeamCtrlArray)
            foreach (var user in team.PlayerArray.Where(p => p.PlayerType == PlayerType.MAIN))
                Send(EventCode.RECEIVE_REMATCH_STATE, new SendRematchState { state = RematchState.THINKING }.Serialize(), team.TeamId, user.UserId);
    }
    public override void CallbackLog(LogLevel level, string message) { Lines.Add(level + " " + message); }
}
