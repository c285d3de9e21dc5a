/*
 * Runs the tutorial battle simulation on the client. A GameCtrlLogic helper, created in the
 * constructor and given this instance, receives the room setup, sync data, queued commands, the
 * update-count list and server events, while the base class runs the simulation steps. UpdateCtrl
 * and UpdateCtrlReplay split one frame's time budget into steps, hand any unspent milliseconds to
 * SetCarryOverMs, and bracket the work with the helper's UpdatePre and UpdatePost. During the
 * steps the base class calls the Callback overrides, which pass results on to
 * BattleManager.Instance or its observers, most of them with mUpdateWatch paused around the call.
 */
using System.Collections.Generic;
using ASClientOperations.Room;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.TutorialBattle;
using ASBattleMasterData;

/// <summary>
/// チュートリアルバトルGameCtrlクラス
/// </summary>
public class TutorialBattleGameCtrl:TutorialBattleGameCtrlBase, IGameCtrl
{
    /// <summary>
    /// Helper that most public members delegate to. It is set once in the constructor and never
    /// replaced here, yet the properties still check it for null and fall back to defaults.
    /// </summary>
    private GameCtrlLogic mLogic;

    /// <summary>
    /// Move steps added up by UpdateCtrl or UpdateCtrlReplay. It is reset to zero only when isOnce
    /// is true, otherwise it keeps growing across calls; MoveCountPerFrame reads it.
    /// </summary>
    private int mMoveCountFrame;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="isReplay">リプレイモードか</param>
    /// <param name="startMoveCountTotal">開始時の累計移動回数</param>
    public TutorialBattleGameCtrl(bool isReplay, uint startMoveCountTotal) {
        // Has to come before InitCtrl, which calls straight into mLogic.Init. The helper gets this
        // instance so it can call back into the controller.
        mLogic = new GameCtrlLogic(this);
        InitCtrl(isReplay, startMoveCountTotal);
        // Passes every slow-play change from the helper, with its countdown in milliseconds, on to
        // BattleManager.OnSlow.
        mLogic.SetOnSlowListener((isslowPlay, slowPlayCountdownMs) => {
            BattleManager.Instance.OnSlow(isslowPlay, slowPlayCountdownMs);
        });
    }
    /// <summary>
    /// Reports false instead of throwing when there is no helper.
    /// </summary>
    public bool IsRoomPrepared { get { return mLogic == null ? false : mLogic.IsRoomPrepared; } }
    /// <summary>
    /// Without a helper the neutral rate 1.0 is returned, so multiplying by it leaves a value
    /// unchanged.
    /// </summary>
    public float SlowRate { get { return mLogic == null ? 1.0f : mLogic.SlowRate; } }

    //============================================================
    public Treasure TreasureData { get { return base.Treasure; } }
    /// <summary>
    /// 0 is returned as the owner id when there is no treasure.
    /// </summary>
    public ulong TreasureOwnerTeamId { get { return base.Treasure == null ? 0 : base.Treasure.OwnerTeamId; } }
	public Dungeon DungeonData { get { return (base.Dungeon); } }
	public double OffsetX { get { return base.OffsetXTotal; } }
    public int MoveCountPerFrame { get { return mMoveCountFrame; } }
	/// <summary>
	/// Falls back to 0.0 while Dungeon is null.
	/// </summary>
	public float GoalPositionX { get { return (base.Dungeon == null ? 0.0f : base.Dungeon.GoalPosition); } }
	public uint FrameMoveCountTotal { get { return (base.UpdateCountTotal); } }
   
    /// <summary>
    /// Exposes the helper's UpdateCntTotalCount, or 0 when there is no helper.
    /// </summary>
    public int PreSetMessageCount { get { return mLogic == null ? 0 : mLogic.UpdateCntTotalCount; } }
	public bool IsSetQuestCreated { get { return (base.IsSetQuestCreated); } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="isReplay">リプレイモードか</param>
    /// <param name="startMoveCountTotal">開始時の累計移動回数</param>
    public bool InitCtrl(bool isReplay, uint startMoveCountTotal) {
        return(mLogic.Init(isReplay, startMoveCountTotal));
    }
    /// <summary>
    /// 解放
    /// </summary>
    public void ReleaseCtrl() {
        mLogic.Release();
    }
	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="isOnce">1フレーム毎に初期化行うがチェック</param>
	/// <param name="updateCntTotal">累計更新回数</param>
	public void UpdateCtrl ( bool isOnce, uint updateCntTotal ) {
        // The helper gets the received update count before any step runs; UpdatePost at the end
        // closes the frame.
        mLogic.UpdatePre(updateCntTotal);

        // Budget for this call, taken from the base with rate 1.0; the replay path passes
        // replaySpeed here instead.
        var millisec = GetIntervalMsCarry(1.0f);
        var loopTotalMs = 0.0;
        if (isOnce) mMoveCountFrame = 0;
        var isFirst = true;
        // Each pass asks the base for one step with the time still left and adds the milliseconds
        // it used. With a 40 ms budget, steps of 16 and 16 leave 8 ms, the loop runs again because
        // 32 <= 40, and if that third call returns a negative value the loop ends with 8 ms
        // unspent.
        while( loopTotalMs <= millisec ) {
            // isFirst is true only for the first step of each call.
            var ms = Update( millisec - loopTotalMs, isFirst);
            // A negative return ends the loop before its move count or time is added.
            if( ms < 0 ) break;
            if (isFirst ) isFirst = false;
            // MoveCount of the step just run is added, so after the loop the field covers every
            // step of this call, plus earlier calls when isOnce was false.
            mMoveCountFrame += MoveCount;
            loopTotalMs += ms;
        }
  
        // The unused time, 8 ms in the example above, is handed to SetCarryOverMs.
        SetCarryOverMs(millisec - loopTotalMs);
        mLogic.UpdatePost();
    }
    public void UpdateCtrlReplay ( bool isOnce, float replaySpeed, BattleReplayManager replayMgr, ulong teamId, ulong userId, ref uint updateCntTotal) {
 
        // Same budget as in UpdateCtrl, but computed with replaySpeed as the rate.
        var millisec = GetIntervalMsCarry(replaySpeed);
        var loopTotalMs = 0.0;
        if (isOnce) mMoveCountFrame = 0;
        while( loopTotalMs <= millisec ) {
            // The step length comes from the recording, looked up by the current total move count
            // and the slow-play state, not from the base's own timing.
            var ms = replayMgr.GetIntervalMs(FrameMoveCountTotal, IsSlowPlay);
            // Only whole recorded steps are replayed, and a step that would overrun the budget is
            // left for a later call. With a 50 ms budget and 16 ms steps, three steps run (48 ms),
            // the fourth would reach 64 ms and ends the loop, leaving 2 ms.
            if( ms + loopTotalMs > millisec ) break;
            // Recorded events for this move count are sent back through the peer before the step,
            // so they arrive the same way a live network event would. Only EVENT
            // is played again here, and any other code is ignored.
            var eventData = replayMgr.GetEventData(FrameMoveCountTotal, teamId, userId);
            // A null result skips straight to the step.
            if( eventData != null ) {
                foreach( var e in eventData ) {
                    var ev = e.Key;
                    switch( ev ) {
                    case EventOperationCode.EVENT:
                        BattleManager.Instance.peer.ParseEvent( e.Value.Parameters );
                        break; 
                    }
                }
            }

            // Takes the next entry off the helper's update-count list, which AddUpdateCntTotal
            // fills, and opens the step with it, as UpdateCtrl does with the received count.
            var removeUpdateCnt = mLogic.GetRemoveUpdateCntTotal();
            mLogic.UpdatePre(removeUpdateCnt);
            // The caller's counter, passed by ref, can only be raised to the replayed count, never
            // lowered. For example 120 stays 120 if the list gives 118, but becomes 125 if it
            // gives 125.
            if (updateCntTotal < removeUpdateCnt)
                updateCntTotal = removeUpdateCnt;

            // The step uses exactly the recorded length and is never flagged as the first step.
            Update( ms, false );
            mMoveCountFrame += MoveCount;
            loopTotalMs += ms;
        }
  
        // The leftover and the closing call work the same way as in UpdateCtrl.
        SetCarryOverMs(millisec - loopTotalMs);
        mLogic.UpdatePost();
    }
    /// <summary>
    /// コマンド情報を追加する
    /// </summary>
    /// <param name="code">コード</param>
    /// <param name="serializeData">Serializeデータ</param>
    /// <param name="updateCntTotal">累計更新回数</param>
	/// <param name="userId">プレイヤーID</param>
    /// <param name="teamId">チームID</param>
    public void AddMessage(OperationGameCode code, byte[] serializeData, uint updateCntTotal, ulong userId = 0, ulong teamId = 0) {
        // The command is queued in the helper under the update count it belongs to; userId and
        // teamId are 0 when left out.
        mLogic.AddMessage( code, serializeData, updateCntTotal, userId, teamId );
    }
    /// <summary>
    /// 更新回数リストに更新回数を追加する
    /// </summary>
    /// <param name="updateCntTotal">累計更新回数</param>
	public void AddUpdateCntTotal(uint updateCntTotal){
        // Fills the list that UpdateCtrlReplay drains, one entry per step, through
        // GetRemoveUpdateCntTotal.
        mLogic.AddUpdateCntTotal( updateCntTotal );
    }
	/// <summary>
    /// 更新回数リストから先頭の更新回数を削除する
	/// </summary>
	/// <returns>更新回数</returns>
	public uint GetRemoveUpdateCntTotal() {
        return mLogic.GetRemoveUpdateCntTotal();
    }
    /// <summary>
    /// ゲームの状態を設定する
    /// </summary>
    /// <param name="gameState">ゲームの状態</param>
    public void SetGameState(GameCtrlState gameState) {
        mLogic.SetGameState(gameState);
    }
    //============================================================
    //Setter
    //============================================================
    /// <summary>
    /// チームデータを設定する
    /// </summary>
    /// <param name="stream">バイト配列</param>
    /// <param name="readStartIndex">配列取得開始位置</param>
    /// <returns>true:正常, false:異常</returns>
	public bool SetTeamData(byte[] stream, int readStartIndex) {
        return mLogic.SetTeamData(stream, readStartIndex);
    }
    /// <summary>
    /// Teamデータ取得
    /// </summary>
    /// <param name="teamId">チームID</param>
    /// <returns>Teamデータ</returns>
    public TeamCtrl GetTeamData(ulong teamId) {
        return mLogic.GetTeamData(teamId);
    }
    /// <summary>
    /// ダメージMVPを獲得したチームのデータを取得する
    /// </summary>
    /// <returns>ダメージMVP獲得チームデータ</returns>
    public TeamCtrl GetDamageMvpTeamData() {
        return mLogic.GetDamageMvpTeamData();
    }
    /// <summary>
    /// カットMVPを獲得したチームのデータを取得する
    /// </summary>
    /// <returns>カットMVP獲得チームデータ</returns>
    public TeamCtrl GetShieldMvpTeamData() {
        return mLogic.GetShieldMvpTeamData();
    }
    /// <summary>
    /// Dungeonデータを設定する
    /// </summary>
    /// <param name="stream">バイト配列</param>
    /// <param name="readStartIndex">配列取得開始位置</param>
    /// <returns>配列取得終了位置</returns>
    public int SetDungeonData(byte[] stream, int readStartIndex) {
        // Unlike SetTeamData, which only reports success, this returns the position where reading
        // stopped, so the caller can keep parsing the same buffer from there.
        return mLogic.SetDungeonData(stream, readStartIndex);
    }
    /// <summary>
    /// 同期をとるデータを設定する
    /// </summary> 
    /// <param name="torokkoState">トロッコ状態</param>
    /// <param name="syncData">同期データ</param>
    /// <param name="notSet">ゆるい同期を取るか</param>
    /// <param name="updateCntTotal">累計更新回数</param>
    public void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal) {
        mLogic.SyncData(torokkoState, syncData, notSet, updateCntTotal);
    }
    /// <summary>
    /// 同期をとるデータを設定する(全て)
    /// </summary> 
    /// <param name="stream">バイト配列</param>
    /// <param name="readStartIndex">配列取得開始位置</param>
    /// <returns>true:正常, false:異常</returns>
    public bool SyncAllData(byte[] stream, int readStartIndex) {
        return mLogic.SyncAllData(stream, readStartIndex);
    }

    //============================================================
    //Event設定
    //============================================================
    /// <summary>
    /// 旗を倒した情報を設定
    /// </summary>
    /// <param name="eventData">旗倒した情報イベントデータ</param>
    /// <param name="isStopLoad">ロードを止めるか</param>
    public void SetRetireTeam(EventRetire eventData, bool isStopLoad) {
        // This and the other event setters below pass server events straight to the helper and do
        // not touch the base state here.
        mLogic.SetRetireTeam(eventData, isStopLoad);
    }
    /// <summary>
    /// ゴールした情報を設定
    /// </summary>
    /// <param name="eventData">ゴール情報イベントデータ</param>
    public void SetGoalTeam(EventGoal eventData) {
        mLogic.SetGoalTeam(eventData);
    }
    /// <summary>
    /// クリアした情報を設定
    /// </summary>
    /// <param name="eventData">クリアした情報イベントデータ</param>
    public void SetClearTeam(EventClear eventData) {
        mLogic.SetClearTeam(eventData);
    }
    /// <summary>
    /// 撤退情報を設定
    /// </summary>
    /// <param name="eventData">撤退情報データ</param>
    public void SetCancelTeam(EventCancel eventData) {
        mLogic.SetCancelTeam(eventData);
    }
    /// <summary>
    /// 復活情報を設定(復活開始)
    /// </summary>
    /// <param name="eventData">復活開始情報データ</param>
    public void SetFromRestartTeam(EventFromRestarting eventData) {
        mLogic.SetFromRestartTeam(eventData);
    }
    /// <summary>
    /// 復活情報を設定(復活完了)
    /// </summary>
    /// <param name="eventData">復活情報データ</param>
    public void SetToRestartTeam(EventToRestarting eventData) {
        mLogic.SetToRestartTeam(eventData);
    }
    /// <summary>
    /// ゲーム終了を設定
    /// </summary>
    public void SetEndGame() {
        mLogic.SetEndGame();
    }
    /// <summary>
    /// 移動不可コマンド番号を取得する
    /// </summary>
    /// <param name="teamId">取得するユーザ</param>
    public byte GetParalysisCommand(ulong teamId,ulong userId) {
        return mLogic.GetParalysisCommand(teamId,userId);
    }

	protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId) {
		// The string BattleManager returns for this dungeon kind and terrain goes back to the base
		// unchanged.
		return (BattleManager.Instance.CallbackSetQuestData(dungeonKind, terrainId));
	}
	protected override void CallbackSetCreateDungeon(Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString ) {
		// Stopping mUpdateWatch before the hand-off and starting it again afterwards keeps the
		// time BattleManager spends on its work out of what the watch measures. The same pattern
		// repeats in most callbacks below.
		mUpdateWatch.Stop();
		BattleManager.Instance.CallbackDungeonCreated(dungeon, frontObjectJsonString, backObjectJsonString, backGroundObjectJsonString);
		mUpdateWatch.Start();
	}
	protected override void CallbackSetCreateTeam(TeamCtrl team) {
		mUpdateWatch.Stop();
		BattleManager.Instance.CallbackTeamCreated(team);
		mUpdateWatch.Start();
	}
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false) {
		mUpdateWatch.Stop();
		BattleManager.Instance.CallbackActivateCommand(cmdRes);
		mUpdateWatch.Start();
	}
	protected override void CallbackRemoveCommand(uint commandReservationIndex, RemoveCondition removeCon) {
		mUpdateWatch.Stop();
		BattleManager.Instance.CallbackRemoveCommand(commandReservationIndex, removeCon);
		mUpdateWatch.Start();
	}
    protected override void CallbackCreateCommandHitArea( uint index, byte groupNumber, HitShape shape, ulong teamId, ulong userId )
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackCreateCommandHitArea( index, groupNumber, shape, teamId, userId );
        mUpdateWatch.Start();  
    }
    protected override void CallbackCommandHitArea( uint index, byte groupNumber, Vector3 pos, Vector3 sca, Vector3 rot )
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackUpdateCommandHitArea( index, groupNumber, pos, sca, rot );
        mUpdateWatch.Start();  
    }
    protected override void CallbackRemoveCommandHitArea( uint index, byte groupNumber )
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackRemoveCommandHitArea( index, groupNumber );
        mUpdateWatch.Start();  
    }
    protected override void CallbackCreateCommandObjectHitArea( uint index, HitShape shape, ulong teamId, ulong userId )
    {
		mUpdateWatch.Stop();
		BattleManager.Instance.CtrlCallbackCreateCommandObjectHitArea( index, shape, teamId, userId );
        mUpdateWatch.Start();  
    }
    protected override void CallbackCommandObjectHitArea( uint index, Vector3 pos, Vector3 sca, Vector3 rot )
    {
		mUpdateWatch.Stop();
		BattleManager.Instance.CtrlCallbackUpdateCommandObjectHitArea( index, pos, sca, rot );
        mUpdateWatch.Start();  
    }
    protected override void CallbackRemoveCommandObjectHitArea( uint index )
    {
		mUpdateWatch.Stop();
		BattleManager.Instance.CtrlCallbackRemoveCommandObjectHitArea( index );
        mUpdateWatch.Start();
    }
	protected override void CallbackCommandExecution(CommandID commandId, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData data, int waitTimer = 0) {
		mUpdateWatch.Stop();
		BattleManager.Instance.CallbackCommandExecution(commandId, myTeam, myPlayer, data);
		mUpdateWatch.Start();
	}
    /// <summary>
    /// The effect callbacks go straight to BattleManager's effect observer without pausing
    /// mUpdateWatch.
    /// </summary>
    protected override void CallbackAddEffect(ulong teamId,EffectData effectData,CommandID commandID, bool isSync = false) {
        BattleManager.Instance.effectGroupObserver.Add(teamId, effectData, commandID, isSync);
    }
    protected override void CallbackEndCountdownEffect(ulong teamId, EffectData effectData) {
        BattleManager.Instance.effectGroupObserver.Remove(teamId, effectData, false, false);
    }
    protected override void CallbackRemoveEffect(ulong teamId, EffectData effectData,eRemoveType type) {
        // The last flag is true only for eRemoveType.FORCE. The third argument is true here, while
        // CallbackEndCountdownEffect passes false, so the observer gets the two kinds of removal
        // apart.
        BattleManager.Instance.effectGroupObserver.Remove(teamId, effectData, true, type == eRemoveType.FORCE ? true : false);
    }
    public override void CallbackLandingVehicle(TeamCtrl team) {
        mUpdateWatch.Stop();
        BattleManager.Instance.CallbackLandingVehicle(team.TeamId);
        mUpdateWatch.Start();
    }
    /// <summary>
    /// The command-object callbacks go straight to BattleManager's command-object observer,
    /// likewise without pausing the watch.
    /// </summary>
    protected override void CallbackCreateCommandObject(CommandObject data) {
        BattleManager.Instance.commandObjectObserver.Create(data);
    }
    protected override void CallbackHideCommandObject(CommandObject data) {
        BattleManager.Instance.commandObjectObserver.Hide(data);
    }
    protected override void CallbackActivateCommandObject(CommandObject data, CommandObjectReservation reserveData) {
        BattleManager.Instance.commandObjectObserver.Activate(data,reserveData);
    }
    protected override void CallbackCommandObjectExecution(ASBattleMasterData.CommandObjectID commandObjectId,uint commandObjectReservationIndex, ActivateType activeType, Vector3 position, Vector3 rotate, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData cmdObjData) {
        // Builds the execution record for the observer. The simulation vector's components are
        // cast to float to make a UnityEngine.Vector3, and the team and user ids are read from
        // myTeam and myPlayer, so both must be non-null.
        var data = new CommandObjectExecuteData()
                                            .SetCommandObjectId( commandObjectId )
                                            .SetCommandObjectReservationIndex( commandObjectReservationIndex )
                                            .SetPosition( new UnityEngine.Vector3( (float)position.X, (float)position.Y, (float)position.Z ) )
                                            .SetTeamId( myTeam.TeamId )
                                            .SetUserId( myPlayer.UserId )
                                            .SetResultData( cmdObjData  );
        BattleManager.Instance.commandObjectObserver.Execute( data );
    }
    protected override void CallbackRemoveCommandObjectReservation(CommandObjectReservation reserveData) {
        BattleManager.Instance.commandObjectObserver.RemoveReservation(reserveData);
    }
    protected override void CallbackRemoveCommandObject(CommandObject cmdObj, RemoveCondition removeCon) {
        BattleManager.Instance.commandObjectObserver.Remove(cmdObj,removeCon);
    }

    protected override Vector3 CallbackSetCommandObjectPosition( ASBattleMasterData.CommandObjectID id, TeamCtrl team, Player player, TeamCtrl targetTeam) {
        // Starts from the base class's position and adds the offset BattleManager picks for this
        // object, team and user. A base of (10, 0, 0) plus an offset of (0, 2, 0) gives (10, 2,
        // 0).
        var v = base.CallbackSetCommandObjectPosition(id, team, player, targetTeam);
        v += BattleManager.Instance.GetCommandObjectAppearPositionOffset(id, team.TeamId, player.UserId);
        return v;
    }
    
    public override void CallbackLog(LogLevel logLevel, string message) {
		mUpdateWatch.Stop();
		// Log messages from the simulation go to the helper's DebugLog, with the watch paused as
		// in the other hand-offs.
		mLogic.DebugLog(logLevel, message);
		mUpdateWatch.Start();
    }
    protected override void CallbackFromRestartingTeam(TeamCtrl team) {
        BattleManager.Instance.CtrlCallbackRestartPlay(team);
    }
    protected override void CallbackEffectExecution(EffectData effectData, TeamCtrl myTeam, CommandResultBaseData data) {
        BattleManager.Instance.CtrlCallbackEffectExecution(effectData, myTeam, data);
    }
    protected override void CallbackChangeGoalProgressTeam(TeamCtrl team, GoalProgressState state) 
    {
		BattleManager.Instance.CtrlCallbackChangeGoalProgressTeam(team, state);        
    }
	protected override void CallbackAllTeamGoalComplete ()
	{
		BattleManager.Instance.CtrlCallbackAllTeamGoalComplete ();
	}
    protected override void CallbackChangeTutorialState(ASClientOperations.Room.Game.TutorialBattle.eTutorialState state, ASClientOperations.Room.Game.TutorialBattle.eTutorialState oldState)
    {
        // BattleManager receives both the new and the previous tutorial state, so it sees the
        // whole transition.
        BattleManager.Instance.CtrlCallbackTutorialStateChanged(state,oldState);
    }
    protected override void CallbackLightingCommand(TeamCtrl myTeam, Player myPlayer, byte commandNumber, bool isEffective) {
        BattleManager.Instance.CtrlCallbackLightingCommand(myTeam, myPlayer, commandNumber, isEffective);
    }
    protected override void CallbackRetireMoveStop (TeamCtrl team)
    {
        BattleManager.Instance.CtrlCallbackRetireMoveStop(team);
    }

	public GameCtrlBase GetBase () {
		// Returns this instance typed as GameCtrlBase, so TutorialBattleGameCtrlBase must derive
		// from it.
		return this;
	}
    protected override void CallbackRecoveryHpExecution(TeamCtrl myTeam, int healPower, eRecoveryType type) {
        // The overheal flag is true only for eRecoveryType.TEXT.
        BattleManager.Instance.CtrlCallbackHealExecution(myTeam.TeamId,healPower,type == eRecoveryType.TEXT ? true : false);
    }
    protected override void CallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber) {
        BattleManager.Instance.CtrlCallbackResetCoolTime(myTeam,player,commandNumber);
    }
    public override void CallbackGameReload()
    {
        BattleManager.Instance.CtrlCallbackGameReload();
    }
    //============================================================
    // ゲームインターフェース
    //============================================================
    bool IGameCtrl.IsSlowPlay {
        // Explicit interface members can only be reached through an IGameCtrl reference; both
        // return the base class's values as they are.
        get{
            return base.IsSlowPlay;
        }
    }
	List<CommandReservation> IGameCtrl.CommandReservationArray {
        get {
            return base.CommandReservationArray;
        }
    }
}
