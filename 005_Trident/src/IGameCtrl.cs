/*
 * Contract for client game controllers. It covers the lifecycle (InitCtrl, then UpdateCtrl or
 * UpdateCtrlReplay, then ReleaseCtrl) and the intake of room messages. Serialized team, dungeon
 * and sync data are read from byte streams at a start index. It also holds team event setters and
 * read-only state such as treasure, dungeon, offsets and slow play. Update counters
 * (updateCntTotal) are passed to most calls.
 */
using System.Collections.Generic;
using ASClientOperations.Room;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// BattleManagerが保持するクライアント用GameCtrl(Normal/Three/Tournament/Tutorial)の共通窓口
/// </summary>
public interface IGameCtrl
{
	bool IsRoomPrepared { get; }
	float SlowRate { get; }
	Treasure TreasureData { get; }
	ulong TreasureOwnerTeamId { get; }
	Dungeon DungeonData { get; }
	double OffsetX { get; }
	int MoveCountPerFrame { get; }
	float GoalPositionX { get; }
	int PreSetMessageCount { get; }
	bool IsSetQuestCreated { get; }
	bool IsSlowPlay { get; }
	List<CommandReservation> CommandReservationArray { get; }

	bool InitCtrl(bool isReplay, uint startMoveCountTotal);
	void ReleaseCtrl();
	void UpdateCtrl(bool isOnce, uint updateCntTotal);
	/// <summary>
	/// updateCntTotal is passed by ref, so an implementation can change the caller's counter.
	/// </summary>
	void UpdateCtrlReplay(bool isOnce, float replaySpeed, BattleReplayManager replayMgr, ulong teamId, ulong userId, ref uint updateCntTotal);
	/// <summary>
	/// userId and teamId are optional and default to 0.
	/// </summary>
	void AddMessage(OperationGameCode code, byte[] serializeData, uint updateCntTotal, ulong userId = 0, ulong teamId = 0);
	void AddUpdateCntTotal(uint updateCntTotal);
	uint GetRemoveUpdateCntTotal();
	void SetGameState(GameCtrlState gameState);
	/// <summary>
	/// SetTeamData and SyncAllData return a bool, while SetDungeonData returns an int; all read
	/// from readStartIndex.
	/// </summary>
	bool SetTeamData(byte[] stream, int readStartIndex);
	TeamCtrl GetTeamData(ulong teamId);
	TeamCtrl GetDamageMvpTeamData();
	TeamCtrl GetShieldMvpTeamData();
	int SetDungeonData(byte[] stream, int readStartIndex);
	void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal);
	bool SyncAllData(byte[] stream, int readStartIndex);
	void SetRetireTeam(EventRetire eventData, bool isStopLoad);
	void SetGoalTeam(EventGoal eventData);
	void SetClearTeam(EventClear eventData);
	void SetCancelTeam(EventCancel eventData);
	void SetFromRestartTeam(EventFromRestarting eventData);
	void SetToRestartTeam(EventToRestarting eventData);
	void SetEndGame();
	byte GetParalysisCommand(ulong teamId, ulong userId);
	GameCtrlBase GetBase();
}
