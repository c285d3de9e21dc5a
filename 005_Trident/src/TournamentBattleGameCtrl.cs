/*
 * Runs a tournament battle by combining a simulation engine base class with the IGameCtrl
 * interface. Queued messages, team and dungeon data, sync packets and team status events all go to
 * a GameCtrlLogic instance that the constructor creates. Engine callbacks are forwarded to the
 * BattleManager singleton so it can present them. UpdateCtrl (live) and UpdateCtrlReplay (replay)
 * step the base Update in a loop that uses up one frame's elapsed milliseconds and carries the
 * remainder into the next frame. Each of these calls mLogic.UpdatePre before stepping and
 * mLogic.UpdatePost after it.
 */
using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game.TournamentBattle;
using ASClientOperations.Room.Event;
using System.Collections.Generic;
using System;

/// <summary>
/// Engine callbacks that reach into BattleManager often stop mUpdateWatch before the call and start
/// it again afterwards. This keeps the manager's own work out of whatever that watch measures.
/// </summary>
public class TournamentBattleGameCtrl : TournamentBattleGameCtrlBase, IGameCtrl
{
    //ロジック
    private GameCtrlLogic mLogic = null;

    //画面1フレームあたりの処理回数.
    private int mMoveCountFrame = 0;

    /***************************************
     * 詳細説明
     ***************************************/

    public TournamentBattleGameCtrl(bool isReplay, uint startMoveCountTotal)
    {
        // The logic must exist before InitCtrl runs, because InitCtrl calls mLogic.Init directly.
        // Swapping these two lines would throw a NullReferenceException in the constructor.
        mLogic = new GameCtrlLogic(this);
        InitCtrl(isReplay, startMoveCountTotal);

        // The listener is registered after Init, so the logic reports slow-play changes (a flag
        // plus a countdown in milliseconds) straight to BattleManager.OnSlow.
        mLogic.SetOnSlowListener((isSlowPlay, slowPlayCountdownMs) =>
        {
            SingletonMonoBehaviour<BattleManager>.Instance.OnSlow(isSlowPlay, slowPlayCountdownMs);
        });
    }


    /***************************************
     * プロパティ
     ***************************************/

    public bool IsRoomPrepared
    {
        get
        {
            // Falls back to false when there is no logic object, rather than throwing.
            if (mLogic == null) { return false; }
            else { return mLogic.IsRoomPrepared; }

        }
    }


    public float SlowRate
    {
        get
        {
            // Returns 1 when there is no logic object, so a caller that multiplies by this rate
            // leaves its values unchanged.
            if (mLogic == null) { return 1f; }
            else { return this.mLogic.SlowRate; }
        }
    }

    public Treasure TreasureData
    {
        get { return Treasure; }
    }

    public UInt64 TreasureOwnerTeamId
    {
        get
        {
            // Returns 0 when no treasure exists. A caller therefore cannot tell "no treasure"
            // apart from an owner whose team id is 0.
            if (Treasure == null) { return 0; }
            return Treasure.OwnerTeamId;
        }
    }

    public Dungeon DungeonData
    {
        get { return Dungeon; }
    }

    public double OffsetX
    {
        get { return OffsetXTotal; }
    }

    /// <summary>
    /// This is the sum of the base MoveCount over every step taken in UpdateCtrl or
    /// UpdateCtrlReplay. It is reset only when those calls get isOnce set to true; otherwise it
    /// keeps growing across calls.
    /// </summary>
    public int MoveCountPerFrame
    {
        get { return mMoveCountFrame; }
    }

    public float GoalPositionX
    {
        get
        {
            // Returns 0 when no dungeon has been set yet.
            if (this.Dungeon == null) { return 0f; }
            return this.Dungeon.GoalPosition;
        }
    }

    public uint FrameMoveCountTotal
    {
        get { return UpdateCountTotal; }
    }

    public int PreSetMessageCount
    {
        get
        {
            // Despite the property name, this reports mLogic.UpdateCntTotalCount. It returns 0
            // when there is no logic object.
            if ((this.mLogic == null)) { return 0; }
            return this.mLogic.UpdateCntTotalCount;
        }
    }

    public bool IsSetQuestCreated
    {
        get { return base.IsSetQuestCreated; }
    }

    /***************************************
     * key interface
     ***************************************/
    public bool InitCtrl(bool isReplay, uint startMoveCountTotal)
    {
        return mLogic.Init(isReplay, startMoveCountTotal);
    }

    public void ReleaseCtrl()
    {
        mLogic.Release();
    }

    /// <summary>
    /// Live update for one rendered frame. UpdatePre first receives the caller's update count, then
    /// the engine is stepped until the frame's elapsed time is used up, and UpdatePost runs last.
    /// </summary>
    public void UpdateCtrl(bool isOnce, uint updateCntTotal)
    {
        this.mLogic.UpdatePre(updateCntTotal);

        //実描画と合致する座標計算.
        double elapsedIntervalMs = this.GetIntervalMsCarry(1f);

        // Holds the milliseconds already consumed by engine steps during this frame.
        double totalIntervalMs = 0;
        if (isOnce == true)
        {
            mMoveCountFrame = 0;
        }
        bool isNewCheck = true;
        // The loop ends when base.Update returns a negative interval, or when the consumed time
        // goes past the elapsed time. Example: 50 ms elapsed, steps returning 20 and 20, then -1.
        // That gives total 40, and 10 ms is carried over.
        while (totalIntervalMs <= elapsedIntervalMs)
        {
            // Each step receives the time still unused in this frame. isNewCheck is true only for
            // the first step of each UpdateCtrl call.
            var updateIntervalMs = base.Update(elapsedIntervalMs - totalIntervalMs, isNewCheck);

            if (updateIntervalMs < 0)
            {
                break;
            }

            if(true == isNewCheck) { isNewCheck = false; }

            // Adds each step's move count into the per-frame counter that MoveCountPerFrame
            // exposes.
            mMoveCountFrame += MoveCount;

            totalIntervalMs += updateIntervalMs;
        }
        // Whatever elapsed time the steps did not consume is carried into the next
        // GetIntervalMsCarry. The value can be negative if the last step overshot the elapsed
        // time.
        this.SetCarryOverMs(elapsedIntervalMs - totalIntervalMs);

        this.mLogic.UpdatePost();
    }

    /// <summary>
    /// Replay update. The length of each step comes from the replay manager for the current
    /// FrameMoveCountTotal, and the recorded events for that frame are replayed before the engine
    /// steps. updateCntTotal is passed by reference so the caller can see the highest update count
    /// the logic has reached.
    /// </summary>
    public void UpdateCtrlReplay(bool isOnce, float replaySpeed, BattleReplayManager replayMgr, UInt64 teamId, UInt64 userId, ref UInt32 updateCntTotal)
    {
        //実描画と合致する座標計算.
        double elapsedIntervalMs = GetIntervalMsCarry(replaySpeed);
        // Holds the milliseconds of replay time consumed during this frame.
        double totalIntervalMs = 0;
        if (isOnce == true)
        {
            mMoveCountFrame = 0;
        }

        // A step is taken only if it fits completely into the remaining time, so total never
        // exceeds elapsed here. Example: 40 ms elapsed with 16 ms intervals gives two steps, total
        // 32, and 8 ms carried over.
        while (totalIntervalMs <= elapsedIntervalMs)
        {
            var checkIntervalMs = replayMgr.GetIntervalMs(this.FrameMoveCountTotal, IsSlowPlay);

            if ((checkIntervalMs + totalIntervalMs) > elapsedIntervalMs)
            {
                break;
            }

            //イベント処理.
            var evData = replayMgr.GetEventData(this.FrameMoveCountTotal, teamId, userId);
            // When no event is recorded for this frame, the code goes straight to the message and
            // engine steps.
            if (evData != null)
            {
                foreach (var key in evData)
                {
                    EventOperationCode eventKey = key.Key;
                    // Only EVENT entries are replayed; other event codes are ignored here.
                    switch (eventKey)
                    {
                        case EventOperationCode.EVENT:
                            {
                                //イベント受信は各プレイヤーの呼び出し毎にUpdateCntTotalカウント.
                                SingletonMonoBehaviour<BattleManager>.Instance.peer.ParseEvent(key.Value.Parameters);
                            }
                            break;
                    }
                }
            }

            //RemoveMessage.
            uint newUpdateCntTotal = this.mLogic.GetRemoveUpdateCntTotal();
            // Each replay step feeds the logic the update count it reports as removable, instead
            // of a count supplied by the caller.
            this.mLogic.UpdatePre(newUpdateCntTotal);
            // The ref counter is only ever raised to the newer value and is never lowered.
            if(updateCntTotal < newUpdateCntTotal) { updateCntTotal = newUpdateCntTotal; }

            //リプレイエンジン.
            base.Update(checkIntervalMs, false);

            // Move counts are added up in the same way as in the live loop.
            mMoveCountFrame += MoveCount;

            //実描画の時間を消費.
            totalIntervalMs += checkIntervalMs;
        }
        // The carry-over is always zero or positive here, because of the overshoot check before
        // each step.
        this.SetCarryOverMs(elapsedIntervalMs - totalIntervalMs);

        // UpdatePost runs once per frame after all replay steps, the same as in the live path.
        this.mLogic.UpdatePost();
    }

    /// <summary>
    /// Stores a serialized game message in the logic along with the update count it belongs to.
    /// userId and teamId default to 0 when they are not given.
    /// </summary>
    public void AddMessage(OperationGameCode code, byte[] serializeData, uint updateCntTotal, UInt64 userId = 0, UInt64 teamId = 0)
    {
        this.mLogic.AddMessage(code, serializeData, updateCntTotal, userId, teamId);
    }

    public void AddUpdateCntTotal(uint updateCntTotal)
    {
        this.mLogic.AddUpdateCntTotal(updateCntTotal);
    }

    public uint GetRemoveUpdateCntTotal()
    {
        return this.mLogic.GetRemoveUpdateCntTotal();
    }

    public void SetGameState(GameCtrlState gameState)
    {
        this.mLogic.SetGameState(gameState);
    }

    /// <summary>
    /// Both readers take a byte stream and a start offset. This one returns the logic's success
    /// flag, while SetDungeonData returns an int.
    /// </summary>
    public bool SetTeamData(byte[] stream, int readStartIndex)
    {
        return mLogic.SetTeamData(stream, readStartIndex);
    }

    public TeamCtrl GetTeamData(ulong teamId)
    {
        return mLogic.GetTeamData(teamId);
    }

    public TeamCtrl GetDamageMvpTeamData()
    {
        return this.mLogic.GetDamageMvpTeamData();
    }
    public TeamCtrl GetShieldMvpTeamData()
    {
        return this.mLogic.GetShieldMvpTeamData();
    }
    public int SetDungeonData(byte[] stream, int readStartIndex)
    {
        return this.mLogic.SetDungeonData(stream, readStartIndex);
    }

    /// <summary>
    /// The torokkoState byte, the payload and the notSet flag are passed to the logic exactly as
    /// received.
    /// </summary>
    public void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal)
    {
        mLogic.SyncData(torokkoState, syncData, notSet, updateCntTotal);
    }

    public bool SyncAllData(byte[] stream, int readStartIndex)
    {
        return mLogic.SyncAllData(stream, readStartIndex);
    }

    /// <summary>
    /// Team status events (retire, goal, clear, cancel, restart and end game) are all handled
    /// entirely by the logic.
    /// </summary>
    public void SetRetireTeam(ASClientOperations.Room.Event.EventRetire eventData, bool isStopLoad)
    {
        this.mLogic.SetRetireTeam(eventData, isStopLoad);
    }

    public void SetGoalTeam(ASClientOperations.Room.Event.EventGoal eventData)
    {
        this.mLogic.SetGoalTeam(eventData);
    }

    public void SetClearTeam(ASClientOperations.Room.Event.EventClear eventData)
    {
        this.mLogic.SetClearTeam(eventData);
    }

    public void SetCancelTeam(ASClientOperations.Room.Event.EventCancel eventData)
    {
        this.mLogic.SetCancelTeam(eventData);
    }

    public void SetFromRestartTeam(ASClientOperations.Room.Event.EventFromRestarting eventData)
    {
        this.mLogic.SetFromRestartTeam(eventData);
    }

    public void SetToRestartTeam(ASClientOperations.Room.Event.EventToRestarting eventData)
    {
        this.mLogic.SetToRestartTeam(eventData);
    }

    public void SetEndGame()
    {
        this.mLogic.SetEndGame();
    }

    public byte GetParalysisCommand(ulong teamId, ulong userId)
    {
        return this.mLogic.GetParalysisCommand(teamId, userId);
    }
    /***************************************
     * callback
     ***************************************/
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId)
    {
        return SingletonMonoBehaviour<BattleManager>.Instance.CallbackSetQuestData(dungeonKind, terrainId);
    }

    protected override void CallbackSetCreateDungeon(Dungeon dungeon,
        string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString)
    {
        // The watch is stopped before BattleManager builds the dungeon and restarted afterwards,
        // so creation work is not counted.
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CallbackDungeonCreated(dungeon, frontObjectJsonString, backObjectJsonString, backGroundObjectJsonString);

        mUpdateWatch.Start();
    }

    protected override void CallbackSetCreateTeam(TeamCtrl team)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CallbackTeamCreated(team);

        mUpdateWatch.Start();
    }

    /// <summary>
    /// Only the reservation is forwarded to BattleManager; useCommandId is not passed on.
    /// </summary>
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CallbackActivateCommand(cmdRes);

        mUpdateWatch.Start();
    }
    protected override void CallbackRemoveCommand(uint commandReservationIndex, RemoveCondition removeCon)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CallbackRemoveCommand(commandReservationIndex, removeCon);

        mUpdateWatch.Start();
    }
    protected override void CallbackCreateCommandHitArea(uint index, byte groupNumber, ASBattleMasterData.HitShape shape, UInt64 teamId, UInt64 userId)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackCreateCommandHitArea(index, groupNumber, shape, teamId, userId);

        mUpdateWatch.Start();
    }

    protected override void CallbackCommandHitArea(uint index, byte groupNumber, Vector3 pos, Vector3 sca, Vector3 rot)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackUpdateCommandHitArea(index, groupNumber, pos, sca, rot);

        mUpdateWatch.Start();
    }

    protected override void CallbackRemoveCommandHitArea(uint index, byte groupNumber)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRemoveCommandHitArea(index, groupNumber);

        mUpdateWatch.Start();
    }

    protected override void CallbackCreateCommandObjectHitArea(uint index, ASBattleMasterData.HitShape shape, UInt64 teamId, UInt64 userId)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackCreateCommandObjectHitArea(index, shape, teamId, userId);

        mUpdateWatch.Start();
    }

    protected override void CallbackCommandObjectHitArea(uint index, Vector3 pos, Vector3 sca, Vector3 rot)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackUpdateCommandObjectHitArea(index, pos, sca, rot);

        mUpdateWatch.Start();
    }

    protected override void CallbackRemoveCommandObjectHitArea(uint index)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRemoveCommandObjectHitArea(index);

        mUpdateWatch.Start();
    }

    /// <summary>
    /// commandId, team, player and result are forwarded; waitTimer is not.
    /// </summary>
    protected override void CallbackCommandExecution(ASBattleMasterData.CommandID commandId, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData data, int waitTimer = 0)
    {
        mUpdateWatch.Stop();

        SingletonMonoBehaviour<BattleManager>.Instance.CallbackCommandExecution(commandId, myTeam, myPlayer, data);

        mUpdateWatch.Start();
    }

    /// <summary>
    /// The effect and command-object callbacks do not stop mUpdateWatch, unlike most of the other
    /// callbacks.
    /// </summary>
    protected override void CallbackAddEffect(UInt64 teamId, EffectData effectData, ASBattleMasterData.CommandID commandID, bool isSync = false)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Add(teamId, effectData, commandID, isSync);
    }
    protected override void CallbackEndCountdownEffect(UInt64 teamId, EffectData effectData)
    {
        // A countdown that ends removes the effect with both flags false. CallbackRemoveEffect
        // instead passes true, and adds a force flag only for eRemoveType.FORCE.
        SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Remove(teamId, effectData, false, false);
    }

    protected override void CallbackRemoveEffect(UInt64 teamId, EffectData effectData, eRemoveType type)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.effectGroupObserver.Remove(teamId, effectData, true, type == eRemoveType.FORCE);
    }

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

    protected override void CallbackCommandObjectExecution(ASBattleMasterData.CommandObjectID commandObjectId, UInt32 commandObjectReservationIndex, ActivateType activeType, Vector3 position, Vector3 rotate, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData cmdObjData)
    {
        // The engine's Vector3 components are cast to float to build a UnityEngine.Vector3 for
        // presentation. Only the values chained here are set on the execute data.
        CommandObjectExecuteData execData = new CommandObjectExecuteData()
            .SetCommandObjectId(commandObjectId)
            .SetCommandObjectReservationIndex(commandObjectReservationIndex)
            .SetPosition(new UnityEngine.Vector3((float)position.X, (float)position.Y, (float)position.Z))
            .SetTeamId(myTeam.TeamId)
            .SetUserId(myPlayer.UserId)
            .SetResultData(cmdObjData);

        SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Execute(execData);
    }

    protected override void CallbackRemoveCommandObjectReservation(CommandObjectReservation reserveData)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.RemoveReservation(reserveData);
    }

    protected override void CallbackRemoveCommandObject(CommandObject cmdObj, RemoveCondition removeCon)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.commandObjectObserver.Remove(cmdObj, removeCon);
    }

    protected override Vector3 CallbackSetCommandObjectPosition(ASBattleMasterData.CommandObjectID id, TeamCtrl team, Player player, TeamCtrl targetTeam)
    {
        // The base position for the command object comes first, then BattleManager adds its own
        // appearance offset for this id, team and user.
        var retVec = base.CallbackSetCommandObjectPosition(id, team, player, targetTeam);

        retVec += SingletonMonoBehaviour<BattleManager>.Instance.GetCommandObjectAppearPositionOffset(id, team.TeamId, player.UserId);

        return retVec;
    }
    /// <summary>
    /// Log messages go through the logic's DebugLog while the watch is stopped.
    /// </summary>
    public override void CallbackLog(ASClientOperations.Room.Game.Base.LogLevel logLevel, string message)
    {
        mUpdateWatch.Stop();

        this.mLogic.DebugLog(logLevel, message);

        mUpdateWatch.Start();
    }

    protected override void CallbackFromRestartingTeam(ASClientOperations.Room.Game.Base.TeamCtrl team)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRestartPlay(team);
    }
    protected override void CallbackEffectExecution(ASClientOperations.Room.Game.Base.EffectData effectData, ASClientOperations.Room.Game.Base.TeamCtrl myTeam, CommandResultBaseData data)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackEffectExecution(effectData, myTeam, data);
    }

    protected override void CallbackChangeGoalProgressTeam(ASClientOperations.Room.Game.Base.TeamCtrl team, ASClientOperations.Room.Game.Base.GoalProgressState state)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackChangeGoalProgressTeam(team, state);
    }

    protected override void CallbackAllTeamGoalComplete()
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackAllTeamGoalComplete();
    }

    protected override void CallbackLightingCommand(ASClientOperations.Room.Game.Base.TeamCtrl myTeam, ASClientOperations.Room.Game.Base.Player myPlayer, byte commandNumber, bool isEffective)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackLightingCommand(myTeam, myPlayer, commandNumber, isEffective);
    }

    protected override void CallbackRetireMoveStop(ASClientOperations.Room.Game.Base.TeamCtrl team)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackRetireMoveStop(team);
    }

    /// <summary>
    /// Gives IGameCtrl callers access to this object as its engine base type.
    /// </summary>
    public GameCtrlBase GetBase()
    {
        return this;
    }

    protected override void CallbackRecoveryHpExecution(TeamCtrl myTeam, int healPower, eRecoveryType type)
    {
        // The final flag sent to the heal callback is true only for eRecoveryType.TEXT.
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackHealExecution(myTeam.TeamId, healPower, (type == eRecoveryType.TEXT));
    }

    protected override void CallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackResetCoolTime(myTeam, player, commandNumber);
    }

    public override void CallbackGameReload()
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackGameReload();
    }

    protected override void CallbackChangeTreasure(TreasureType oldTreasureType, TreasureType newTreasureType)
    {
        SingletonMonoBehaviour<BattleManager>.Instance.CtrlCallbackChangeTreasure(oldTreasureType, newTreasureType);
    }

    /// <summary>
    /// These explicit interface members expose the base class's slow-play flag and command
    /// reservation list through IGameCtrl.
    /// </summary>
    bool IGameCtrl.IsSlowPlay { get { return this.IsSlowPlay; } }

    List<CommandReservation> IGameCtrl.CommandReservationArray { get { return base.CommandReservationArray; } }
}
