using System.IO;
using System.Collections.Generic;

using UnityEngine;

using ASClientOperations.Room;
using ASClientOperations.Room.Game;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.ThreeBattle;

using ASBattleMasterData;

using Vector3 = ASClientOperations.Room.Game.Base.Vector3;

/// <summary>
/// Client-side controller that runs the shared battle simulation (base class) and sends its
/// callbacks to BattleManager. Most public methods hand straight off to mLogic, so mLogic must be
/// built before InitCtrl or any other call. The constructor does this first.
/// </summary>
public class ThreeBattleGameCtrl : ThreeBattleGameCtrlBase, IGameCtrl
{
    //ゲーム可否の状態
    public bool IsRoomPrepared { get { if (mLogic == null) { return false; } return mLogic.IsRoomPrepared; } }
    //スロー率を参照
    public float SlowRate { get { if (mLogic == null) { return 1.0f; } return mLogic.SlowRate; } }
    //お宝データを参照
    public Treasure TreasureData { get { return Treasure; } }
    //お宝保持チームID
    public ulong TreasureOwnerTeamId { get { if (Treasure == null) { return 0; } return Treasure.OwnerTeamId; } }
    //ダンジョンデータを参照
    public Dungeon DungeonData { get { return Dungeon; } }
    //ダンジョン位置計算用、更新された合計速度
    public double OffsetX { get { return OffsetXTotal; } }
    //一フレームで行える最大移動回数
    public int MoveCountPerFrame { get { return mMoveCountFrame; } }
    //ゴール地点
    public float GoalPositionX { get { if (Dungeon == null) { return 0.0f; } return Dungeon.GoalPosition; } }
    //更新された合計フレーム数
    public uint FrameMoveCountTotal { get { return UpdateCountTotal; } }
    //事前に溜まったメッセージ数
    public int PreSetMessageCount { get { if (mLogic == null) { return 0; } return mLogic.UpdateCntTotalCount; } }
    //クエストの生成が完了したか
    public bool IsSetQuestCreated { get { return base.IsSetQuestCreated; } }

    //ロジック
    private GameCtrlLogic mLogic;
    //一フレームで行える最大移動回数
    private int mMoveCountFrame;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="isReplay">リプレイするか</param>
    /// <param name="startMoveCountTotal">開始時点の合計フレーム数</param>
    public ThreeBattleGameCtrl(bool isReplay, uint startMoveCountTotal)
    {
        //ロジック初期化
        mLogic = new GameCtrlLogic(this);

        //コントローラー初期化
        InitCtrl(isReplay, startMoveCountTotal);

        // The slow-play listener sends the simulation's slow state and countdown to BattleManager.
        // BattleManager.Instance must exist before any slow change fires.
        mLogic.SetOnSlowListener((bool isslowPlay, int slowPlayCountdownMs) =>
        {
            BattleManager.Instance.OnSlow(isslowPlay, slowPlayCountdownMs);
        });
    }

    /// <summary>
    /// コントローラーの初期化
    /// ※スーパークラスなため、概ね必要な機能はこちらで
    /// </summary>
    public bool InitCtrl(bool isReplay, uint startMoveCountTotal)
    {
        //ロジック初期化
        // Returns the logic's init result unchanged, and the constructor ignores it.
        return mLogic.Init(isReplay, startMoveCountTotal);
    }

    /// <summary>
    /// コントローラーの解放
    /// </summary>
    public void ReleaseCtrl()
    {
        //ロジック解放
        mLogic.Release();
    }

    /// <summary>
    /// コントローラー更新
    /// </summary>
    /// <param name="isOnce">一度限りの為に、初期化が必要か</param>
    /// <param name="updateCntTotal">事前に更新が必要なフレーム数をセットする</param>
    public void UpdateCtrl(bool isOnce, uint updateCntTotal)
    {
        //事前の更新
        mLogic.UpdatePre(updateCntTotal);
        //繰越秒数込みの間隔の取得
        var interval = GetIntervalMsCarry();
        //時間が足りる限り更新
        double totalElapsedMs = 0;
        // Reset only for a one-off call. Otherwise the move count runs on across calls, and
        // MoveCountPerFrame reports that running total.
        if(isOnce)
        {
            mMoveCountFrame = 0;
        }
        bool isFirst = true;
        // Uses <= rather than <, so one more step is tried when the interval is used up exactly.
        // The loop ends only when Update returns a negative value. So Update must return negative
        // once the remaining budget can't cover another step, or this loop never ends.
        while (totalElapsedMs <= interval)
        {
            //一度経過した時間（ミリ秒）
            int elapsedMs = Update(interval - totalElapsedMs, isFirst);
            // A negative elapsed value means no step was taken. Leaving here keeps totalElapsedMs
            // unchanged, so the full unused remainder carries over to the next call.
            if(elapsedMs < 0)
            {
                break;
            }
            else if (isFirst)
            {
                isFirst = false;
            }

            // Adds to the count already held, so across several calls with isOnce false,
            // mMoveCountFrame grows across calls. It is reset only when isOnce is true.
            mMoveCountFrame += MoveCount;

            totalElapsedMs += elapsedMs;
        }
        //この時点で経過した時間で繰越秒数を更新
        SetCarryOverMs((interval - totalElapsedMs));

        //事後の更新
        mLogic.UpdatePost();
    }

    /// <summary>
    /// リプレイコントローラー更新
    /// </summary>
    /// <param name="isOnce">一度限りの為に、初期化が必要か</param>
    /// <param name="replaySpeed">リプレイ速度</param>
    /// <param name="replayMgr">リプレイマネージャー</param>
    /// <param name="teamId">チームID</param>
    /// <param name="userId">ユーザーID</param>
    /// <param name="updateCntTotal">事前に更新が必要なフレーム数をセットする</param>
    public void UpdateCtrlReplay(bool isOnce, float replaySpeed, BattleReplayManager replayMgr, ulong teamId, ulong userId, ref uint updateCntTotal)
    {
        //繰越秒数込みの間隔の取得
        var interval = GetIntervalMsCarry(replaySpeed);
        //時間が足りる限り更新
        double totalElapsedMs = 0;
        if(isOnce)
        {
            mMoveCountFrame = 0;
        }
        // As in live play, the loop ends through the break above once the next recorded step no
        // longer fits.
        while (totalElapsedMs <= interval)
        {
            //インターバル値の取得
            int elapsed = replayMgr.GetIntervalMs(FrameMoveCountTotal, IsSlowPlay);
            //時間が足りなかったら終了
            if (elapsed + totalElapsedMs > interval)
            {
                break;
            }
            //リプレイデータからイベント情報を取得してRPC
            var eventData = replayMgr.GetEventData(FrameMoveCountTotal, teamId, userId);
            //このタイミングにアクションはない！
            if (eventData != null)
            {
                //イベントRPCのみ
                foreach (var data in eventData)
                {
                    // Only EVENT entries are re-sent through the peer parser. All other operation
                    // codes in the recorded data are skipped here.
                    switch (data.Key)
                    {
                        case EventOperationCode.EVENT:
                            {
                                BattleManager.Instance.peer.ParseEvent(data.Value.Parameters);
                                break;
                            }
                    }
                }
            }
            //まだ受信していなかったらここで取る
            var removeUpdate = mLogic.GetRemoveUpdateCntTotal();
            // Applies the frame total pulled off the list before stepping. Recorded messages for
            // this frame then reach the simulation first.
            mLogic.UpdatePre(removeUpdate);
            // updateCntTotal is passed by ref and only ever raised, never lowered. After the call,
            // the caller holds the highest frame total pulled off the list during this call.
            if(updateCntTotal < removeUpdate)
            {
                updateCntTotal = removeUpdate;
            }
            //最大フレーム数が無効になる作りの為、先に増やしてチェック時に合計を再確認するようにする
            Update(elapsed, false);

            mMoveCountFrame += MoveCount;

            // Counts the recorded interval, not any measured time. For example, interval 100 with
            // recorded steps of 40 plays two frames (80). The third is refused (120 > 100), and 20
            // ms carries over.
            totalElapsedMs += elapsed;
        }
        //この時点で経過した時間で繰越秒数を更新
        SetCarryOverMs((interval - totalElapsedMs));

        //事後の更新
        mLogic.UpdatePost();
    }

    /// <summary>
    /// メッセージを追加
    /// </summary>
    /// <param name="code">オペレーションコード</param>
    /// <param name="serializeData">シリアライズ済みデータ</param>
    /// <param name="updateCntTotal">更新された合計フレーム数</param>
    /// <param name="userId">ユーザーID</param>
    /// <param name="teamId">チームID</param>
    public void AddMessage(
        OperationGameCode code, 
        byte[] serializeData, 
        uint updateCntTotal, 
        ulong userId = 0,
        ulong teamId = 0)
    {
        //ロジックのメッセージ追加
        mLogic.AddMessage(code, serializeData, updateCntTotal, userId, teamId);
    }

    /// <summary>
    /// リストに合計フレーム数を追加
    /// </summary>
    /// <param name="updateCntTotal">合計フレーム数</param>
    public void AddUpdateCntTotal(uint updateCntTotal)
    {
        //ロジックのフレーム追加
        mLogic.AddUpdateCntTotal(updateCntTotal);
    }

    /// <summary>
    /// リストから取り出す
    /// </summary>
    /// <returns>合計フレーム数</returns>
    public uint GetRemoveUpdateCntTotal()
    {
        // Takes the value off the logic's list. Each call consumes one entry, so calling it only
        // to peek changes the state.
        return mLogic.GetRemoveUpdateCntTotal();
    }

    /// <summary>
    /// ゲーム状態セット
    /// </summary>
    /// <param name="gameState">ゲーム状態</param>
    public void SetGameState(GameCtrlState gameState)
    {
        //ロジックの状態セット
        mLogic.SetGameState(gameState);
    }

    /// <summary>
    /// チームデータのセット
    /// <param name="stream">ストリーム</param>
    /// <param name="readStartIndex">読み込み開始位置</param>
    /// </summary>
    public bool SetTeamData(byte[] stream, int readStartIndex)
    {
        return mLogic.SetTeamData(stream, readStartIndex);
    }

    /// <summary>
    /// チームデータの取得
    /// </summary>
    /// <param name="teamId">チームID</param>
    /// <returns>チームコントローラー</returns>
    public TeamCtrl GetTeamData(ulong teamId)
    {
        return mLogic.GetTeamData(teamId);
    }

    /// <summary>
    /// ダメージMVP取得
    /// </summary>
    public TeamCtrl GetDamageMvpTeamData()
    {
        return mLogic.GetDamageMvpTeamData();
    }

    /// <summary>
    /// シールドMVP取得
    /// </summary>
    public TeamCtrl GetShieldMvpTeamData()
    {
        return mLogic.GetShieldMvpTeamData();
    }

    /// <summary>
    /// ダンジョンデータのセット
    /// </summary>
    /// <param name="stream">ストリーム</param>
    /// <param name="readStartIndex">読み込み開始位置</param>
    public int SetDungeonData(byte[] stream, int readStartIndex)
    {
        return mLogic.SetDungeonData(stream, readStartIndex);
    }

    /// <summary>
    /// 全データの送信
    /// </summary>
    /// <param name="torokkoState">トロッコの状態</param>
    /// <param name="syncData">データ全体</param>
    /// <param name="notSet">数値の更新は行わないか</param>
    /// <param name="updateCntTotal">更新された合計フレーム数（事前に確認する場合に物を入れる）</param>
    public void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal)
    {
        mLogic.SyncData(torokkoState, syncData, notSet, updateCntTotal);
    }

    /// <summary>
    /// すべてのデータをセットする
    /// </summary>
    /// <param name="stream">ストリーム</param>
    /// <param name="readStartIndex">読み込み開始位置</param>
    public bool SyncAllData(byte[] stream, int readStartIndex)
    {
        return mLogic.SyncAllData(stream, readStartIndex);
    }

    /// <summary>
    /// 僚機のリタイア処理
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    /// <param name="isStopLoad">エンドを待機させるか</param>
    public void SetRetireTeam(EventRetire eventData, bool isStopLoad)
    {
        mLogic.SetRetireTeam(eventData, isStopLoad);
    }

    /// <summary>
    /// 僚機のゴール処理
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public void SetGoalTeam(EventGoal eventData)
    {
        mLogic.SetGoalTeam(eventData);
    }

    /// <summary>
    /// 僚機のクリア処理
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public void SetClearTeam(EventClear eventData)
    {
        mLogic.SetClearTeam(eventData);
    }

    /// <summary>
    /// 僚機のキャンセル処理
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public void SetCancelTeam(EventCancel eventData)
    {
        mLogic.SetCancelTeam(eventData);
    }

    /// <summary>
    /// 僚機を再スタート地点に移動させて移動を再開させる
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public void SetFromRestartTeam(EventFromRestarting eventData)
    {
        mLogic.SetFromRestartTeam(eventData);
    }

    /// <summary>
    /// 僚機を再スタート地点に止める処理
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public void SetToRestartTeam(EventToRestarting eventData)
    {
        mLogic.SetToRestartTeam(eventData);
    }

    /// <summary>
    /// 終了パケットの受信状態のセット
    /// </summary>
    public void SetEndGame()
    {
        mLogic.SetEndGame();
    }

    /// <summary>
    /// マヒ時のコマンドを取得
    /// </summary>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="userId">ユーザーID</param>
    /// <returns>コマンドID</returns>
    public byte GetParalysisCommand(ulong teamId, ulong userId)
    {
        return mLogic.GetParalysisCommand(teamId, userId);
    }

    //------------------------------------------
    //コールバック
    //------------------------------------------

    #region CallBack

    #region ゲーム

    /// <summary>
    /// 自分でクエスト生成を行うためのコールバック
    /// </summary>
    /// <param name="dungeonKind">ダンジョンの種類</param>
    /// <param name="terrainId">地形ID</param>
    protected override string CallbackSetQuestData(uint dungeonKind, uint terrainId)
    {
        return BattleManager.Instance.CallbackSetQuestData(dungeonKind, terrainId);
    }

    #endregion ゲーム

    #region ダンジョン

    /// <summary>
    /// ダンジョン生成時のコールバック
    /// </summary>
    /// <param name="dungeon">ダンジョンデータ</param>
    /// <param name="frontObjectJsonString">表示前面オブジェクトのJSON文字列</param>
    /// <param name="backObjectJsonString">表示背面オブジェクトのJSON文字列</param>
    /// <param name="backGroundObjectJsonString">背景ガジェットのJSON文字列</param>
    protected override void CallbackSetCreateDungeon(Dungeon dungeon, string frontObjectJsonString, string backObjectJsonString, string backGroundObjectJsonString)
    {
        // mUpdateWatch is paused around screen-side work. Time spent building objects in
        // BattleManager then doesn't count toward the update time measured by the base class. The
        // same Stop/Start pair wraps the other callbacks below.
        mUpdateWatch.Stop();
        BattleManager.Instance.CallbackDungeonCreated(dungeon, frontObjectJsonString, backObjectJsonString, backGroundObjectJsonString);
        // Must restart after the call. Leaving the watch stopped would freeze the measured update
        // time for later steps.
        mUpdateWatch.Start();
    }

    #endregion ダンジョン

    #region チーム

    /// <summary>
    /// チーム生成時のコールバック
    /// </summary>
    /// <param name="team">チームデータ</param>
    protected override void CallbackSetCreateTeam(TeamCtrl team)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CallbackTeamCreated(team);
        mUpdateWatch.Start();
    }

    #endregion チーム

    #region コマンド

    /// <summary>
    /// 命令実行有効時のコールバック
    /// </summary>
    /// <param name="cmdRes">命令予約</param>
    /// <param name="useCommandId">コマンドIDを使用して探すかどうか</param>
    protected override void CallbackActivateCommand(CommandReservation cmdRes, bool useCommandId = false)
    {
        mUpdateWatch.Stop();
        // useCommandId is not passed on. BattleManager gets only the reservation.
        BattleManager.Instance.CallbackActivateCommand(cmdRes);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// 命令を削除する時のコールバック
    /// </summary>
    /// <param name="commandReservationIndex">命令予約のインデックス</param>
    /// <param name="removeCon">削除可能となるコマンドを実行するための条件</param>
    protected override void CallbackRemoveCommand(uint commandReservationIndex, RemoveCondition removeCon)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CallbackRemoveCommand(commandReservationIndex, removeCon);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// 命令実行中の判定エリアを生成するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    /// <param name="groupNumber">コマンド効果マスターが持つグループ番号</param>
    /// <param name="shape">形状</param>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="userId">ユーザーID</param>
    protected override void CallbackCreateCommandHitArea(uint index, byte groupNumber, HitShape shape, ulong teamId, ulong userId)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackCreateCommandHitArea(index, groupNumber, shape, teamId, userId);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// 命令実行中の判定エリアを更新するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    /// <param name="groupNumber">コマンド効果マスターが持つグループ番号</param>
    /// <param name="pos">位置</param>
    /// <param name="sca">スケール</param>
    /// <param name="rot">回転</param>
    protected override void CallbackCommandHitArea(uint index, byte groupNumber, Vector3 pos, Vector3 sca, Vector3 rot)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackUpdateCommandHitArea(index, groupNumber, pos, sca, rot);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// 命令実行中の判定エリアを削除するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    /// <param name="groupNumber">コマンド効果マスターが持つグループ番号</param>
    protected override void CallbackRemoveCommandHitArea(uint index, byte groupNumber)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackRemoveCommandHitArea(index, groupNumber);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// オブジェクト用命令実行中の判定エリアを生成するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    /// <param name="shape">形状</param>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="userId">ユーザーID</param>
    protected override void CallbackCreateCommandObjectHitArea(uint index, HitShape shape, ulong teamId, ulong userId)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackCreateCommandObjectHitArea(index, shape, teamId, userId);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// オブジェクト用命令実行中の判定エリアを更新するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    /// <param name="pos">位置</param>
    /// <param name="sca">スケール</param>
    /// <param name="rot">回転</param>
    protected override void CallbackCommandObjectHitArea(uint index, Vector3 pos, Vector3 sca, Vector3 rot)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackUpdateCommandObjectHitArea(index, pos, sca, rot);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// オブジェクト用命令実行中の判定エリアを削除するコールバック
    /// </summary>
    /// <param name="index">コマンドの予約時のインデックス</param>
    protected override void CallbackRemoveCommandObjectHitArea(uint index)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CtrlCallbackRemoveCommandObjectHitArea(index);
        mUpdateWatch.Start();
    }

    /// <summary>
    /// 命令を受ける地点に到達するタイミング時のコールバック
    /// </summary>
    /// <param name="commandId">コマンドID</param>
    /// <param name="myTeam">自チームのデータ</param>
    /// <param name="myPlayer">自プレイヤーのデータ</param>
    /// <param name="data">コマンド結果データ</param>
    /// <param name="waitTimer">処理に時間や条件がかかる場合はこのメソッド内で条件をセットしておく</param>
    protected override void CallbackCommandExecution(CommandID commandId, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData data, int waitTimer = 0)
    {
        mUpdateWatch.Stop();
        // waitTimer is not passed on, so any wait set by the caller has no effect here.
        BattleManager.Instance.CallbackCommandExecution(commandId, myTeam, myPlayer, data);
        mUpdateWatch.Start();
    }

    #endregion コマンド

    #region エフェクト

    /// <summary>
    /// エフェクトを付け加えた際のコールバック
    /// </summary>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="effectData">エフェクトデータ</param>
    /// <param name="commandID">コマンドID</param>
    /// <param name="isSync">同期を行ったかどうか</param>
    protected override void CallbackAddEffect(ulong teamId, EffectData effectData, CommandID commandID, bool isSync = false)
    {
        //エフェクト追加
        BattleManager.Instance.effectGroupObserver.Add(teamId, effectData, commandID, isSync);
    }

    /// <summary>
    /// エフェクト削除計算を行う際のコールバック
    /// </summary>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="effectData">エフェクトデータ</param>
    protected override void CallbackEndCountdownEffect(ulong teamId, EffectData effectData)
    {
        //カウントダウン終了時の特例
        BattleManager.Instance.effectGroupObserver.Remove(teamId, effectData, false, false);
    }

    /// <summary>
    /// エフェクトを削除した際のコールバック
    /// </summary>
    /// <param name="teamId">チームＩＤ</param>
    /// <param name="effectData">エフェクトデータ</param>
    /// <param name="type">削除が発生した時のタイミング</param>
    protected override void CallbackRemoveEffect(ulong teamId, EffectData effectData, eRemoveType type)
    {
        //エフェクト削除
        BattleManager.Instance.effectGroupObserver.Remove(teamId, effectData, true, type == eRemoveType.FORCE);
    }

    #endregion エフェクト

    #region プレイヤー

    /// <summary>
    /// 到着中のコールバック
    /// </summary>
    /// <param name="team">チームデータ</param>
    public override void CallbackLandingVehicle(TeamCtrl team)
    {
        mUpdateWatch.Stop();
        BattleManager.Instance.CallbackLandingVehicle(team.TeamId);
        mUpdateWatch.Start();
    }

    #endregion プレイヤー

    #region オブジェクト

    /// <summary>
    /// オブジェクト生成時のコールバック
    /// </summary>
    /// <param name="data">オブジェクトのデータ</param>
    protected override void CallbackCreateCommandObject(CommandObject data)
    {
        BattleManager.Instance.commandObjectObserver.Create(data);
    }

    /// <summary>
    /// オブジェクト非表示時のコールバック
    /// </summary>
    /// <param name="data">オブジェクトのデータ</param>
    protected override void CallbackHideCommandObject(CommandObject data)
    {
        BattleManager.Instance.commandObjectObserver.Hide(data);
    }

    /// <summary>
    /// オブジェクト活性化時のコールバック
    /// </summary>
    /// <param name="data">オブジェクトのデータ</param>
    /// <param name="reserveData">予約データ</param>
    protected override void CallbackActivateCommandObject(CommandObject data, CommandObjectReservation reserveData)
    {
        //オブジェクト活性化実行
        BattleManager.Instance.commandObjectObserver.Activate(data, reserveData);
    }

    /// <summary>
    /// オブジェクト起動時のコールバック
    /// </summary>
    /// <param name="commandObjectId">コマンドオブジェクトID</param>
    /// <param name="commandObjectReservationIndex">予約インデックス</param>
    /// <param name="activeType">起動タイプ</param>
    /// <param name="position">位置</param>
    /// <param name="rotate">回転</param>
    /// <param name="myTeam">自チームのデータ</param>
    /// <param name="myPlayer">自プレイヤーのデータ</param>
    /// <param name="cmdObjData">結果データ</param>
    protected override void CallbackCommandObjectExecution(CommandObjectID commandObjectId, uint commandObjectReservationIndex, ActivateType activeType, Vector3 position, Vector3 rotate, TeamCtrl myTeam, Player myPlayer, CommandResultBaseData cmdObjData)
    {
        // The rotation and activation type are not carried into the execute data. Only the
        // position, converted to Unity's float vector, and the IDs and result go on. The doubles
        // are narrowed to float here.
        var executeData = new CommandObjectExecuteData()
            .SetCommandObjectId(commandObjectId) // コマンドオブジェクトIDをセットする
            .SetCommandObjectReservationIndex(commandObjectReservationIndex) // コマンドオブジェクト予約のインデックスをセットする
            .SetPosition(new UnityEngine.Vector3((float)position.X, (float)position.Y, (float)position.Z)) // 位置をセットする
            .SetTeamId(myTeam.TeamId) // チームIDをセットする
            .SetUserId(myPlayer.UserId) // プレイヤーのユーザIDをセットする
            .SetResultData(cmdObjData) // 結果データをセットする
            ;
        //オブジェクト活性化実行
        BattleManager.Instance.commandObjectObserver.Execute(executeData);
    }

    /// <summary>
    /// オブジェクト予約削除時のコールバック
    /// </summary>
    /// <param name="reserveData">予約データ</param>
    protected override void CallbackRemoveCommandObjectReservation(CommandObjectReservation reserveData)
    {
        BattleManager.Instance.commandObjectObserver.RemoveReservation(reserveData);
    }

    /// <summary>
    /// オブジェクトがチーム又は自身を削除する時のコールバック
    /// </summary>
    /// <param name="cmdObj">オブジェクトのデータ</param>
    /// <param name="removeCon">削除可能となるデータを実行するための条件</param>
    protected override void CallbackRemoveCommandObject(CommandObject cmdObj, RemoveCondition removeCon)
    {
        BattleManager.Instance.commandObjectObserver.Remove(cmdObj, removeCon);
    }

    /// <summary>
    /// オブジェクト生成時の位置調整を行うためのコールバック
    /// </summary>
    /// <param name="id">コマンドID</param>
    /// <param name="team">自チームのデータ</param>
    /// <param name="player">自プレイヤーのデータ</param>
    /// <param name="targetTeam">対象チームのデータ</param>
    /// <returns>コマンドオブジェクトの生成位置</returns>
    protected override Vector3 CallbackSetCommandObjectPosition(CommandObjectID id, TeamCtrl team, Player player, TeamCtrl targetTeam)
    {
        //指定位置の取得
        var putPos = base.CallbackSetCommandObjectPosition(id, team, player, targetTeam);
        //視点変更オブジェクトの場合、位置をずらす
        putPos += BattleManager.Instance.GetCommandObjectAppearPositionOffset(id, team.TeamId, player.UserId);
        return putPos;
    }

    #endregion オブジェクト
    
    #region ログ

    public override void CallbackLog(LogLevel logLevel, string message)
    {
        // Pausing the watch keeps log output out of the measured update time.
        mUpdateWatch.Stop();
        //デバッグログ
        mLogic.DebugLog(logLevel, message);
        mUpdateWatch.Start();
    }

    #endregion ログ

    #region リスタート

    /// <summary>
    /// リスタートのコールバック
    /// </summary>
    /// <param name="team">チームデータ</param>
    protected override void CallbackFromRestartingTeam(TeamCtrl team)
    {
        //リスタート
        BattleManager.Instance.CtrlCallbackRestartPlay(team);
    }

    #endregion リスタート

    #region エフェクト

    /// <summary>
    /// エフェクト実行時のコールバック
    /// </summary>
    /// <param name="effectData">エフェクトデータ</param>
    /// <param name="myTeam">自チームのデータ</param>
    protected override void CallbackEffectExecution(EffectData effectData, TeamCtrl myTeam, CommandResultBaseData data)
    {
        BattleManager.Instance.CtrlCallbackEffectExecution(effectData, myTeam, data);
    }

    #endregion エフェクト

    #region お宝

    /// <summary>
    /// ゴール可能ゲージのチームが変更されるときのコールバック
    /// </summary>
    /// <param name="team">チームのデータ</param>
    protected override void CallbackChangeGoalProgressTeam(TeamCtrl team, GoalProgressState state)
    {
        BattleManager.Instance.CtrlCallbackChangeGoalProgressTeam(team, state);
    }

    #endregion お宝

    #region ゴール

    /// <summary>
    /// 全てのチームがゴールに到着した時のコールバック
    /// </summary>
    protected override void CallbackAllTeamGoalComplete()
    {
        BattleManager.Instance.CtrlCallbackAllTeamGoalComplete();
    }

    #endregion ゴール

    #region 点灯

    /// <summary>
    /// 命令が点灯する時のコールバック
    /// </summary>
    /// <param name="myTeam">自チームのデータ</param>
    /// <param name="myPlayer">自プレイヤーのデータ</param>
    protected override void CallbackLightingCommand(TeamCtrl myTeam, Player myPlayer, byte commandNumber, bool isEffective)
    {
        BattleManager.Instance.CtrlCallbackLightingCommand(myTeam, myPlayer, commandNumber, isEffective);
    }

    #endregion 点灯

    #region リタイア

    /// <summary>
    /// リタイアから地点に移動完了したコールバック
    /// </summary>
    protected override void CallbackRetireMoveStop(TeamCtrl team)
    {
        BattleManager.Instance.CtrlCallbackRetireMoveStop(team);
    }

    #endregion リタイア

    #endregion CallBack

    //==============================================
    // インターフェース
    //==============================================

    //--------------------------------------
    //Ctrl Getter
    //--------------------------------------

    /// <summary>
    /// スロー再生中かどうか
    /// </summary>
    bool IGameCtrl.IsSlowPlay { get { return IsSlowPlay; } }

    /// <summary>
    /// 命令予約配列を取得
    /// </summary>
    List<CommandReservation> IGameCtrl.CommandReservationArray { get { return CommandReservationArray; } }

    /// <summary>
    /// 基底を取得
    /// </summary>
    public GameCtrlBase GetBase()
    {
        // Returns this controller itself as the base type. No copy is made, so changes through the
        // result affect this instance.
        return this;
    }

    #region CallBack

    #region 回復

    /// <summary>
    /// 回復実行する時のコールバック
    /// </summary>
    /// <param name="myTeam">自チームのデータ</param>
    /// <param name="healPower">回復量</param>
    /// <param name="type">回復タイプ</param>
    protected override void CallbackRecoveryHpExecution(TeamCtrl myTeam, int healPower, eRecoveryType type)
    {
        // The bool sent on is true only for the Onstage recovery type.
        BattleManager.Instance.CtrlCallbackHealExecution(myTeam.TeamId, healPower, type == eRecoveryType.TEXT);
    }

    #endregion 回復

    #region 点灯

    /// <summary>
    /// コマンドのクールタイムがリセットするコールバック
    /// </summary>
    /// <param name="myTeam">自チームのデータ</param>
    /// <param name="player">プレイヤーのデータ</param>
    /// <param name="commandNumber">コマンドのインデックス</param>
    protected override void CallbackResetCoolTime(TeamCtrl myTeam, Player player, byte commandNumber)
    {
        BattleManager.Instance.CtrlCallbackResetCoolTime(myTeam, player, commandNumber);
    }

    #endregion 点灯

    #region リスト再生成

    /// <summary>
    /// リスト値を更新する場合のコールバック
    /// </summary>
    public override void CallbackGameReload()
    {
        //リスト再生成
        BattleManager.Instance.CtrlCallbackGameReload();
    }

    #endregion リスト再生成

    #endregion CallBack
}
