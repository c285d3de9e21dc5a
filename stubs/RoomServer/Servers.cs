// Stands in for the battle room server (which can't be had here): 002's server GameCtrl of each battle kind a room
// hosts, what it sends out recorded in order (Out) as the room server sends it. Each kind overrides the callbacks
// itself, one line each handing them to its Outbox (C# takes one base class).
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using ASClientOperations.Room.Game.ThreeBattle;
using ASClientOperations.Room.Game.TournamentBattle;
using ASClientOperations.Room.Game.TutorialBattle;
using ASClientOperations.Room.RequestEvent;

public class NormalServer : NormalBattleGameCtrlServerBase
{
    public readonly Outbox Out;
    public NormalServer() { Out = new Outbox(this); }
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRoom.Course(); }
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) { Out.Activated(cmdRes, useCommandId); }
    protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Result(commandId, index, data); }
    protected override void CallbackGoalTeam(TeamCtrl team, int rank) { Out.Goal(team, rank); }
    protected override void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId) { Out.Phrase(phraseData, userId, teamId); }
    protected override void CallbackAllTeamGoalComplete() { Out.AllTeamGoal(); }
    public override void CallbackLog(LogLevel level, string message) { Out.Log(level, message); }
}

public class ThreeServer : ThreeBattleGameCtrlServerBase
{
    public readonly Outbox Out;
    public ThreeServer() { Out = new Outbox(this); }
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRoom.Course(); }
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) { Out.Activated(cmdRes, useCommandId); }
    protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Result(commandId, index, data); }
    protected override void CallbackGoalTeam(TeamCtrl team, int rank) { Out.Goal(team, rank); }
    protected override void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId) { Out.Phrase(phraseData, userId, teamId); }
    protected override void CallbackAllTeamGoalComplete() { Out.AllTeamGoal(); }
    public override void CallbackLog(LogLevel level, string message) { Out.Log(level, message); }
}

/// <summary>The tournament: the last player team standing wins (BATTLE_WIN); 002 tells the room of its start, end and removed teams, which sends the client nothing.</summary>
public class TournamentServer : TournamentBattleGameCtrlServerBase
{
    public readonly Outbox Out;
    public TournamentServer()
    {
        Out = new Outbox(this);
        delegateBattleStartNortify = () => { };
        delegateBattleEndNotify = (isGoal, team) => true;
        delegateRemoveTeamCtrlNortify = teamId => { };
    }
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRoom.Course(); }
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) { Out.Activated(cmdRes, useCommandId); }
    protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Result(commandId, index, data); }
    protected override void CallbackGoalTeam(TeamCtrl team, int rank) { Out.Goal(team, rank); }
    protected override void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId) { Out.Phrase(phraseData, userId, teamId); }
    protected override void CallbackAllTeamGoalComplete() { Out.AllTeamGoal(); }
    public override void CallbackLog(LogLevel level, string message) { Out.Log(level, message); }
    protected override void CallbackSendBattleWin(ulong teamId, byte winCount, bool isGoal, int goalReadIndex, float goalPosX) { Out.Win(teamId, winCount, isGoal, goalReadIndex, goalPosX); }
}

/// <summary>The tutorial from its first step (002's enemy is scripted; the room adds it): each step change goes out to the client.</summary>
public class TutorialServer : TutorialBattleGameCtrlServerBase
{
    public readonly Outbox Out;
    public TutorialServer() { Out = new Outbox(this); mTutorialState = eTutorialState.STEP_1_1_0; }
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) { return BattleRoom.Course(); }
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string f, string b, string bg) { LoadingDungeonData(); }
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) { Out.Activated(cmdRes, useCommandId); }
    protected override void CallbackSendCommandResult(CommandID commandId, uint index, CommandResultBaseData data) { Out.Result(commandId, index, data); }
    protected override void CallbackGoalTeam(TeamCtrl team, int rank) { Out.Goal(team, rank); }
    protected override void CallbackSendPhrase(SendPhrase phraseData, ulong userId, ulong teamId) { Out.Phrase(phraseData, userId, teamId); }
    protected override void CallbackAllTeamGoalComplete() { Out.AllTeamGoal(); }
    public override void CallbackLog(LogLevel level, string message) { Out.Log(level, message); }
    protected override void CallbackSendBattleWin(ulong teamId, byte winCount, bool isGoal, int goalReadIndex, float goalPosX) { Out.Win(teamId, winCount, isGoal, goalReadIndex, goalPosX); }
    protected override void CallbackChangeTutorialState(eTutorialState state, eTutorialState oldState) { Out.Send(EventCode.CHANGE_TUTORIAL_STATE, new EventChangeTutorialState { state = (ushort)state }.Serialize()); }
}
