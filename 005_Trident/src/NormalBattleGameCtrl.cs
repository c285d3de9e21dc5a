/*
 * Connects a battle simulation base class to the client's BattleManager. It derives from
 * NormalBattleGameCtrlBase and implements IGameCtrl. Room, sync and team calls go to a
 * GameCtrlLogic built in the constructor, and simulation callbacks are relayed to the
 * BattleManager singleton. UpdateCtrl (live) and UpdateCtrlReplay (replay) both run base Update
 * steps until the interval for this call is used up, store the leftover with SetCarryOverMs, and
 * wrap the work in mLogic.UpdatePre and mLogic.UpdatePost. Many callbacks pause mUpdateWatch
 * around the client handler and restart it afterwards.
 */
using System.Collections.Generic;
using ASClientOperations.Room;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.NormalBattle;
using ASBattleMasterData;

/// <summary>
/// ノーマルバトル用のGame
/// ゲーム内一意の情報を持つ
/// </summary>
public class NormalBattleGameCtrl : NormalBattleGameCtrlBase, IGameCtrl
{
	/// <summary>
	/// Game進行の管理
	/// </summary>
	GameCtrlLogic mLogic;

	/// <summary>
	/// Sum of MoveCount over every base Update step run by UpdateCtrl or UpdateCtrlReplay. It is
	/// reset to zero only when isOnce is true, so with isOnce false it keeps growing across calls.
	/// </summary>
	int mMoveCountFrame;

	public NormalBattleGameCtrl(bool isReplay, uint startMoveCountTotal)
	{
		// The logic object must exist before InitCtrl runs, because InitCtrl calls mLogic.Init.
		// Swapping these two lines would throw a NullReferenceException.
		mLogic = new GameCtrlLogic(this);
		InitCtrl(isReplay, startMoveCountTotal);

		// Each slow-play change reported by the logic goes to BattleManager.OnSlow, which receives
		// the on/off flag and the countdown in milliseconds.
		mLogic.SetOnSlowListener((isslowPlay, slowPlayCountdownMs) => {
			// スローとするかのデータをタイマーに通知する
			SingletonMonoBehaviour<BattleManager>.Instance.OnSlow(isslowPlay, slowPlayCountdownMs);
		});
	}

	/// <summary>
	/// 部屋準備が出来ているか.
	/// </summary>
	public bool IsRoomPrepared
	{
		get
		{
			// Without a logic object the room is reported as not prepared.
			if (mLogic == null)
			{
				return false;
			}
			return mLogic.IsRoomPrepared;
		}
	}
	/// <summary>
	/// スロー中の移動係数を取得.
	/// </summary>
	public float SlowRate
	{
		get
		{
			if (mLogic == null)
			{
				// 1 is the neutral factor, so with no logic object movement is not scaled.
				return 1f;
			}
			return mLogic.SlowRate;
		}
	}
	/// <summary>
	/// 財宝登録
	/// </summary>
	public Treasure TreasureData
	{
		get { return Treasure; }
	}
	/// <summary>
	/// 財宝所持チームID
	/// </summary>
	public ulong TreasureOwnerTeamId
	{
		get
		{
			if (Treasure == null)
			{
				// 0 is also the result when no treasure is set, so a caller cannot tell missing
				// treasure data apart from an owner id of 0.
				return 0;
			}
			return Treasure.OwnerTeamId;
		}
	}
	/// <summary>
	/// ダンジョン
	/// </summary>
	public Dungeon DungeonData
	{
		get { return Dungeon; }
	}
	/// <summary>
	/// X累積移動量
	/// </summary>
	public double OffsetX
	{
		get { return OffsetXTotal; }
	}
	/// <summary>
	/// フレーム移動距離
	/// </summary>
	public int MoveCountPerFrame
	{
		get { return mMoveCountFrame; }
	}
	/// <summary>
	/// ゴールとなる横位置
	/// </summary>
	public float GoalPositionX
	{
		get
		{
			if (Dungeon == null)
			{
				// With no dungeon loaded the goal is reported at x = 0.
				return 0;
			}
			return Dungeon.GoalPosition;
		}
	}
	/// <summary>
	/// 更新回数
	/// </summary>
	public uint FrameMoveCountTotal
	{
		get { return UpdateCountTotal; }
	}
	/// <summary>
	/// GameCtrlに事前に通知を行う更新回数
	/// </summary>
	public int PreSetMessageCount
	{
		get
		{
			if (mLogic == null)
			{
				return 0;
			}
			// Forwards the logic's UpdateCntTotalCount, or 0 when there is no logic object.
			return mLogic.UpdateCntTotalCount;
		}
	}
	/// <summary>
	/// 生成確定したか
	/// </summary>
	public bool IsSetQuestCreated
	{
		// Reads the base class member with the same name, so IGameCtrl callers see the base value
		// through this public property.
		get { return base.IsSetQuestCreated; }
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public bool InitCtrl(bool isReplay, uint startMoveCountTotal)
	{
		return mLogic.Init(isReplay, startMoveCountTotal);
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	public void ReleaseCtrl()
	{
		mLogic.Release();
	}
	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateCtrl(bool isOnce, uint updateCntTotal)
	{
		// UpdatePre gets the caller's update count before any step runs, and UpdatePost closes the
		// call after the carry-over is stored.
		mLogic.UpdatePre(updateCntTotal);

		// The speed factor 1f gives the normal-speed interval. The replay path passes replaySpeed
		// here instead.
		var intervalMs = GetIntervalMsCarry(1f);

		double intervalMsTotal = 0;

		if (isOnce)
		{
			// Only a call with isOnce set starts the per-call move total again at zero.
			mMoveCountFrame = 0;
		}

		// isInit is true only for the first Update call in this UpdateCtrl call. Later steps in
		// the same loop get false.
		var isInit = true;

		// Each pass gives Update the time still unused and adds the milliseconds it reports.
		// Example: against an interval of 40 with steps reporting 16 each, the totals go 16, 32,
		// 48, and then the loop exits.
		while (intervalMsTotal <= intervalMs)
		{
			var intervalMsFrame = Update(intervalMs - intervalMsTotal, isInit);
			// A negative result means no step was taken. The loop stops, and the unused time is
			// kept as carry-over.
			if (intervalMsFrame < 0)
			{
				break;
			}
			if (isInit)
			{
				isInit = false;
			}
			// MoveCount is the movement of the step just run.
			mMoveCountFrame += MoveCount;
			intervalMsTotal += intervalMsFrame;
		}
		// The carry can be negative when the last step overshot. In the example above, 40 - 48
		// gives -8. It is positive when the loop broke early.
		SetCarryOverMs(intervalMs - intervalMsTotal);

		mLogic.UpdatePost();
	}
	/// <summary>
	/// Replays recorded frames paced by the replay manager's intervals, not by live timing. The ref
	/// updateCntTotal can only be raised to the logic's latest count, never lowered.
	/// </summary>
	public void UpdateCtrlReplay(bool isOnce, float replaySpeed, BattleReplayManager replayMgr, ulong teamId, ulong userId,  ref uint updateCntTotal)
	{
		// replaySpeed scales the interval budget for this call, just as 1f does in UpdateCtrl.
		var intervalMs = GetIntervalMsCarry(replaySpeed);
		var intervalMsTotal = 0d;

		if (isOnce)
		{
			mMoveCountFrame = 0;
		}

		// Unlike the live loop, a frame runs only if its recorded interval still fits in the
		// budget.
		while (intervalMsTotal <= intervalMs)
		{
			// 次のフレームリプレイイベントを得る
			var intervalMsFrame = replayMgr.GetIntervalMs(FrameMoveCountTotal, IsSlowPlay);
			// オーバーするなら抜ける
			if (intervalMsFrame + intervalMsTotal > intervalMs)
			{
				// A frame that would overshoot is not run, and its time waits for the next call.
				// Example: budget 50 with frames of 20 runs two frames (40), stops before the
				// third (60), and carries 10.
				break;
			}

			// 1フレーム分のリプレイイベント群を得る
			Dictionary<EventOperationCode, EventReplayData> eventData = replayMgr.GetEventData(FrameMoveCountTotal, teamId, userId);
			// A null dictionary means there are no recorded events for this frame, but the frame
			// is still simulated below.
			if (eventData != null)
			{
				foreach (KeyValuePair<EventOperationCode, EventReplayData> d in eventData)
				{
					switch (d.Key)
					{
						// Only EVENT entries are replayed, through peer.ParseEvent. Other
						// operation codes in the dictionary are skipped.
						case EventOperationCode.EVENT:
							{
								SingletonMonoBehaviour<BattleManager>.Instance.peer.ParseEvent(d.Value.Parameters);
								continue;
							}
					}
				}
			}

			// 最新の更新回数の捕捉数を取得する
			var libUpdateCntTotal = mLogic.GetRemoveUpdateCntTotal();
			// The replay path takes its update count from the logic itself, not from the caller as
			// UpdateCtrl does.
			mLogic.UpdatePre(libUpdateCntTotal);
			// This keeps the caller's counter from moving backwards.
			if (updateCntTotal < libUpdateCntTotal)
			{
				updateCntTotal = libUpdateCntTotal;
			}

			// The step always runs with isInit false. Its return value is ignored, and the
			// recorded interval is what gets added to the total.
			Update(intervalMsFrame, false);
			mMoveCountFrame += MoveCount;
			intervalMsTotal += intervalMsFrame;
		}
		SetCarryOverMs(intervalMs - intervalMsTotal);

		mLogic.UpdatePost();
	}

	/// <summary>
	/// Passes the serialized game message with its update count and optional user and team ids on
	/// to the logic. Both ids default to 0.
	/// </summary>
	public void AddMessage(OperationGameCode code, byte[] serializeData, uint updateCntTotal, ulong userId = 0, ulong teamId = 0)
	{
		mLogic.AddMessage(code, serializeData, updateCntTotal, userId, teamId);
	}
	/// <summary>
	/// 更新回数の捕捉数を追加
	/// </summary>
	public void AddUpdateCntTotal(uint updateCntTotal)
	{
		// Forwards an update count to the logic. GetRemoveUpdateCntTotal below reads the latest
		// one back.
		mLogic.AddUpdateCntTotal(updateCntTotal);
	}
	/// <summary>
	/// 最新の更新回数の捕捉数を取得
	/// </summary>
	public uint GetRemoveUpdateCntTotal()
	{
		return mLogic.GetRemoveUpdateCntTotal();
	}
	public void SetGameState(GameCtrlState gameState)
	{
		mLogic.SetGameState(gameState);
	}
	/// <summary>
	/// チーム情報をキャッシュする.
	/// </summary>
	public bool SetTeamData(byte[] stream, int readStartIndex)
	{
		// Returns the logic's success flag for reading team data from stream, starting at
		// readStartIndex.
		return mLogic.SetTeamData(stream, readStartIndex);
	}
	/// <summary>
	/// キャッシュにあるチーム情報を取得する.
	/// </summary>
	public TeamCtrl GetTeamData(ulong teamId)
	{
		return mLogic.GetTeamData(teamId);
	}
	/// <summary>
	/// ダメージMVPチームを取得する.
	/// </summary>
	public TeamCtrl GetDamageMvpTeamData()
	{
		return mLogic.GetDamageMvpTeamData();
	}
	/// <summary>
	/// シールドMVPチームを取得する.
	/// </summary>
	public TeamCtrl GetShieldMvpTeamData()
	{
		return mLogic.GetShieldMvpTeamData();
	}
	/// <summary>
	/// ダンジョンをキャッシュする.
	/// </summary>
	public int SetDungeonData(byte[] stream, int readStartIndex)
	{
		// Returns the logic's integer result for reading dungeon data from the stream.
		return mLogic.SetDungeonData(stream, readStartIndex);
	}
	public void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal)
	{
		// Forwards sync data with its update count. notSet is passed through unchanged.
		mLogic.SyncData(torokkoState, syncData, notSet, updateCntTotal);
	}
	public bool SyncAllData(byte[] stream, int readStartIndex)
	{
		return mLogic.SyncAllData(stream, readStartIndex);
	}
	public void SetRetireTeam(EventRetire eventData, bool isStopLoad)
	{
		mLogic.SetRetireTeam(eventData, isStopLoad);
	}
	public void SetGoalTeam(EventGoal eventData)
	{
		mLogic.SetGoalTeam(eventData);
	}
	public void SetClearTeam(EventClear eventData)
	{
		mLogic.SetClearTeam(eventData);
	}
	public void SetCancelTeam(EventCancel eventData)
	{
		mLogic.SetCancelTeam(eventData);
	}
	public void SetFromRestartTeam(EventFromRestarting eventData)
	{
		mLogic.SetFromRestartTeam(eventData);
	}
	public void SetToRestartTeam(EventToRestarting eventData)
	{
		mLogic.SetToRestartTeam(eventData);
	}
	public void SetEndGame()
	{
		mLogic.SetEndGame();
	}
	public byte GetParalysisCommand(ulong teamId, ulong userId)
	{
		// The logic decides the paralysis command byte for the given team and user.
		return mLogic.GetParalysisCommand(teamId, userId);
	}

	/// <summary>
	/// クエストデータ取得.
	/// </summary>
	protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId)
	{
		return SingletonMonoBehaviour<BattleManager>.Instance.CallbackSetQuestData(dungeonKind, terrainId);
	}

	/// <summary>
	/// ダンジョン生成完了(データ更新等も含む).
	/// </summary>
	protected override void CallbackSetCreateDungeon(Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString)
	{
		// The watch is paused while the client builds the dungeon, then restarted. The other
		// pause-wrapped callbacks follow the same pattern.
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackDungeonCreated(dungeon, frontObjectJsonString, backObjectJsonString, backGroundObjectJsonString);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// チーム生成完了(データ更新等も含む).
	/// </summary>
	protected override void CallbackSetCreateTeam(TeamCtrl team)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackTeamCreated(team);
		mUpdateWatch.Start();
	}

	/// <summary>
	/// コマンド発動.
	/// </summary>
	protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false)
	{
		// useCommandId is not forwarded; BattleManager receives only the reservation.
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackActivateCommand(cmdRes);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンド解除.
	/// </summary>
	protected override void CallbackRemoveCommand(uint commandReservationIndex, RemoveCondition removeCon)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackRemoveCommand(commandReservationIndex, removeCon);
		mUpdateWatch.Start();
	}

	/// <summary>
	/// コマンドの当たり判定作成.
	/// </summary>
	protected override void CallbackCreateCommandHitArea(uint index, byte groupNumber, HitShape shape, ulong teamId, ulong userId)
	{
		mUpdateWatch.Stop();
		// BattleManager receives the hit area's index and group number with its shape and owner
		// ids. The update and remove callbacks below address the same area by index and group.
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackCreateCommandHitArea(index, groupNumber, shape, teamId, userId);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンド当たり判定移動.
	/// </summary>
	protected override void CallbackCommandHitArea(uint index, byte groupNumber, Vector3 pos, Vector3 sca, Vector3 rot)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackUpdateCommandHitArea(index, groupNumber, pos, sca, rot);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンド当たり判定削除.
	/// </summary>
	protected override void CallbackRemoveCommandHitArea(uint index, byte groupNumber)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRemoveCommandHitArea(index, groupNumber);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンドオブジェクトの当たり判定作成.
	/// </summary>
	protected override void CallbackCreateCommandObjectHitArea(uint index, HitShape shape, ulong teamId, ulong userId)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackCreateCommandObjectHitArea(index, shape, teamId, userId);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンドオブジェクト当たり判定移動.
	/// </summary>
	protected override void CallbackCommandObjectHitArea(uint index, Vector3 pos, Vector3 sca, Vector3 rot)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackUpdateCommandObjectHitArea(index, pos, sca, rot);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// コマンドオブジェクト当たり判定削除.
	/// </summary>
	protected override void CallbackRemoveCommandObjectHitArea(uint index)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRemoveCommandObjectHitArea(index);
		mUpdateWatch.Start();
	}

	/// <summary>
	/// コマンド効果用コールバック.
	/// </summary>
	protected override void CallbackCommandExecution(CommandID commandId, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData data, int waitTimer = 0)
	{
		// waitTimer is not forwarded to BattleManager.
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackCommandExecution(commandId, myTeam, myPlayer, data);
		mUpdateWatch.Start();
	}
	/// <summary>
	/// 追加エフェクト管理.
	/// </summary>
	protected override void CallbackAddEffect(ulong teamId, EffectData effectData, CommandID commandID, bool isSync = false)
	{
		// Effects are added to the observer without pausing mUpdateWatch.
		SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Add(teamId, effectData, commandID, isSync);
	}
	protected override void CallbackEndCountdownEffect(ulong teamId, EffectData effectData)
	{
		// カウンターが最終カウントを迎えるので削除
		SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Remove(teamId, effectData, false, false);
	}
	/// <summary>
	/// 終了エフェクト管理.
	/// </summary>
	protected override void CallbackRemoveEffect(ulong teamId, EffectData effectData, eRemoveType type)
	{
		// The force flag is true only when the remove type is FORCE.
		SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Remove(teamId, effectData, true, (type == eRemoveType.FORCE));
	}

	/// <summary>
	/// ライブ中のみクリア予想高速化のための着地削除通知.
	/// </summary>
	public override void CallbackLandingVehicle(TeamCtrl team)
	{
		mUpdateWatch.Stop();
		SingletonMonoBehaviour<BattleManager>.Instance.CallbackLandingVehicle(team.TeamId);
		mUpdateWatch.Start();
	}
	protected override void CallbackCreateCommandObject(CommandObject data)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Create(data);
	}
	protected override void CallbackHideCommandObject(CommandObject data)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Hide(data);
	}
	protected override void CallbackActivateCommandObject(CommandObject data, CommandObjectReservation reserveData)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Activate(data, reserveData);
	}
	protected override void CallbackCommandObjectExecution(CommandObjectID commandObjectId, uint commandObjectReservationIndex, ActivateType activeType, Vector3 position, Vector3 rotate, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData cmdObjData)
	{
		// The position becomes a UnityEngine.Vector3 by casting each component to float. rotate
		// and activeType are not put into the execute data.
		CommandObjectExecuteData data = new CommandObjectExecuteData()
			.SetCommandObjectId(commandObjectId)
			.SetCommandObjectReservationIndex(commandObjectReservationIndex)
			.SetPosition(new UnityEngine.Vector3((float)position.X, (float)position.Y, (float)position.Z))
			.SetTeamId(myTeam.TeamId)
			.SetUserId(myPlayer.UserId)
			.SetResultData(cmdObjData);

		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Execute(data);
	}
	protected override void CallbackRemoveCommandObjectReservation(CommandObjectReservation reserveData)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.RemoveReservation(reserveData);
	}
	protected override void CallbackRemoveCommandObject(CommandObject cmdObj, RemoveCondition removeCon)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Remove(cmdObj, removeCon);
	}
	protected override Vector3 CallbackSetCommandObjectPosition(CommandObjectID id, TeamCtrl team, Player player, TeamCtrl targetTeam)
	{
		// The base position is shifted by a per-command offset that BattleManager looks up from
		// the command id, team id and user id.
		Vector3 res = base.CallbackSetCommandObjectPosition(id, team, player, targetTeam);
		res += SingletonMonoBehaviour<BattleManager>.Instance.GetCommandObjectAppearPositionOffset(id, team.TeamId, player.UserId);
		return res;
	}

	/// <summary>
	/// Logコールバック.
	/// </summary>
	public override void CallbackLog(LogLevel logLevel, string message)
	{
		// Updateがとまるので一旦
		mUpdateWatch.Stop();
		// 情報ラベルに細かな情報を表示
		mLogic.DebugLog(logLevel, message);
		mUpdateWatch.Start();
	}

	/// <summary>
	/// リスタート復帰時のコールバック.
	/// </summary>
	protected override void CallbackFromRestartingTeam(TeamCtrl team)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRestartPlay(team);
	}

	/// <summary>
	/// エフェクト発動.
	/// </summary>
	protected override void CallbackEffectExecution(EffectData effectData, TeamCtrl myTeam, CommandResultBaseData data)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackEffectExecution(effectData, myTeam, data);
	}

	/// <summary>
	/// 残り距離からゴール演出の状態遷移をさせるし母チームのコールバック.
	/// </summary>
	protected override void CallbackChangeGoalProgressTeam(TeamCtrl team, GoalProgressState state)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackChangeGoalProgressTeam(team, state);
	}

	/// <summary>
	/// 全てのチームが完走した際のコールバック.
	/// </summary>
	protected override void CallbackAllTeamGoalComplete()
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackAllTeamGoalComplete();
	}

	/// <summary>
	/// バトルコマンド用ライティングコールバック.
	/// </summary>
	protected override void CallbackLightingCommand(TeamCtrl myTeam, Player myPlayer, byte commandNumber, bool isEffective)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackLightingCommand(myTeam, myPlayer, commandNumber, isEffective);
	}

	/// <summary>
	/// リタイアチーム表示非表示コールバック.
	/// </summary>
	protected override void CallbackRetireMoveStop(TeamCtrl team)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRetireMoveStop(team);
	}

	/// <summary>
	///	GameCtrlのBaseを返却する.
	/// </summary>
	public GameCtrlBase GetBase()
	{
		// GetBase returns this, since the class itself is a GameCtrlBase through its base class.
		return this;
	}

	/// <summary>
	/// 回復パワーを発動時に呼び出される.
	/// </summary>
	protected override void CallbackRecoveryHpExecution(TeamCtrl myTeam, int healPower, eRecoveryType type)
	{
		// The second flag is true only for the TEXT recovery type.
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackHealExecution(myTeam.TeamId, healPower, type == eRecoveryType.TEXT);
	}

	/// <summary>
	/// コマンドのクールタイムがリセットされる場合のCallback処理.
	/// </summary>
	protected override void CallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber)
	{
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackResetCoolTime(myTeam, player, commandNumber);
	}

	/// <summary>
	/// ゲームがリロードされた際に呼び出される.
	/// </summary>
	public override void CallbackGameReload()
	{
		// Reload handling is left entirely to BattleManager, and mUpdateWatch is not paused.
		SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackGameReload();
	}

	/// <summary>
	/// SlowPlay中かを取得.
	/// </summary>
	bool IGameCtrl.IsSlowPlay => base.IsSlowPlay;

	/// <summary>
	/// CommandReservationArrayを取得.
	/// </summary>
	List<CommandReservation> IGameCtrl.CommandReservationArray => base.CommandReservationArray;	
}
