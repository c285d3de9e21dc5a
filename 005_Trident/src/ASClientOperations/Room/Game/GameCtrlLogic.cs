/*
 * Sits between the room's network layer and the battle simulation in GameCtrlBase. Init configures
 * and resets the simulation for a battle or a replay. AddMessage and SyncData buffer incoming
 * operations by frame count, and UpdatePre later hands them to the simulation in arrival order.
 * UpdatePost polls the simulation's slow-play flag and reports each change to a listener. The
 * other methods forward team, quest, sync and end-of-battle events to GameCtrlBase, returning
 * early with a fallback value when no GameCtrlBase was supplied. Init must run before a new
 * battle's messages are queued, because it clears every buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Event;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game {
    /// <summary>
    /// @brief バトル中に行われる操作用ロジック
    /// </summary>
    public sealed class GameCtrlLogic {
        /// <summary>
        /// @brief ゲーム管理
        /// </summary>
        private GameCtrlBase mGameCtrlBase = null;
        /// <summary>
        /// Shared scratch buffer for DebugLog; it is emptied before each message, so it holds no
        /// text between calls.
        /// </summary>
        private StringBuilder mLogBuilder = null;

        /// <summary>
        /// Distinct frame counts that have had messages queued, in the order AddUpdateCntTotal
        /// sorts them. Entries leave only through GetRemoveUpdateCntTotal or Init, independently of
        /// mMessageQueueDic, whose keys UpdatePre removes.
        /// </summary>
        private List<uint> m_UpdateCntTotalList = null;
        /// <summary>
        /// @brief メッセージキュー
        /// </summary>
        private Dictionary<uint, Queue<OperationGameMessage>> mMessageQueueDic = null;
		/// <summary>
		/// Receives (isSlow, countdown in ms) from UpdatePost whenever the simulation's slow-play
		/// flag flips; while it is null no change is reported and mIsSlowPlay keeps the value Init
		/// read.
		/// </summary>
		private System.Action<bool, int> mOnSlowListener = null;
		private bool mIsSlowPlay = false;
        /// <summary>
        /// Last room state byte passed to SyncData; it starts at 0 and is only compared numerically
        /// by IsRoomPrepared.
        /// </summary>
        private byte mTorokkoState = 0;
        private bool mIsAlreadyEnd = false;


        /// <summary>
        /// @brief コンストラクタ
        /// </summary>
        /// <param name="gameCtrlBase">ゲーム管理</param>
        public GameCtrlLogic(GameCtrlBase gameCtrlBase) {
            mGameCtrlBase = gameCtrlBase;
            mLogBuilder = new StringBuilder();
            mMessageQueueDic = new Dictionary<uint, Queue<OperationGameMessage>>();
            m_UpdateCntTotalList = new List<uint>();
            mIsAlreadyEnd = false;
        }



        public int UpdateCntTotalCount{
            get{ return this.m_UpdateCntTotalList.Count;}
        }

        public bool IsSlowPlay {
			get {return mIsSlowPlay ;}
        }

        /// <summary>
        /// @brief 
        /// @description
        /// デバイスの処理が重くなった時の演出の倍率
        /// 例）この値が0.9だとすると1.111...倍の時間がかかるように見せる
        /// </summary>
        public float SlowRate {
            get {
                if (IsSlowPlay) {
                    return GameParameters.Instance.SlowRate;
                }
                return 1.0f;
            }
        }

        public bool IsRoomPrepared {
            get {
                // Any state at or past PREPARATION_COMPLETE in the enum's numeric order counts as
                // prepared, so later states also return true.
                return mTorokkoState >= (byte)Room.eTorokkoType.PREPARATION_COMPLETE ;
            }
        }

        /// <summary>
        /// @brief 
        /// @description
        ///  
        /// </summary>
        /// <returns>成功: true 失敗: false</returns>
        public bool Init(bool isReplay, uint startMoveCountTotal) {
            // Buffers and the end flag are cleared first, so nothing queued or ended in a previous
            // battle carries into the new one.
            this.mMessageQueueDic.Clear();
            this.m_UpdateCntTotalList.Clear();
            this.mIsAlreadyEnd = false;

            this.mGameCtrlBase.Init();
            GameCtrlSetData gameCtrlSetData = new GameCtrlSetData();

            // Product turns debugging and logging off, and Staging and Produce keep normal
            // logging. Every other mode enables the debug flag and switches the master command
            // data into debug mode.
            switch (SystemManager.Mode) {
                case global::Configuration.eSystemMode.Product:
                    gameCtrlSetData.debugFlg = false;
                    gameCtrlSetData.logLevel = LogLevel.NONE;
                    gameCtrlSetData.serverFlg = false;
                    break;

                case global::Configuration.eSystemMode.Staging:
                case global::Configuration.eSystemMode.Produce:
                    gameCtrlSetData.debugFlg = false;
                    gameCtrlSetData.logLevel = LogLevel.NORMAL;
                    gameCtrlSetData.serverFlg = false;
                    break;

                default:
                    gameCtrlSetData.debugFlg = true;
                    gameCtrlSetData.logLevel = LogLevel.ALL;
                    gameCtrlSetData.serverFlg = false;
                    MstCommandData.Instance.DebugMode();
                    break;
            }
            gameCtrlSetData.isReplay = isReplay;
            // Lets the simulation start counting from a frame other than zero.
            gameCtrlSetData.startFrameMoveCountTotal = startMoveCountTotal;

            if (isReplay) {
                DebugLogView.Instance.AddLog("GameCtrlSetData.IsReplay true", Color.red);
            }

            gameCtrlSetData.logLevel = LogLevel.NORMAL;

            bool resultSet = this.mGameCtrlBase.Set(gameCtrlSetData);

            // The slow-play flag is read after Set, so the cache reflects the new configuration;
            // UpdatePost compares against this cached value.
            this.mIsSlowPlay = this.mGameCtrlBase.IsSlowPlay;

            // 通信に依存する遅延時間を攻める演出倍率に反映
            this.mGameCtrlBase.SetLatency(50);

            return resultSet;
        }

        public void UpdatePre(uint updateCntTotal) {
            Queue<OperationGameMessage> msgQueue;
            // Only the queue for exactly this frame count is consumed and its key removed. Queues
            // for other counts wait for their own call, and a second call for the same count finds
            // nothing.
            if (this.mMessageQueueDic.ContainsKey(updateCntTotal) ){
                msgQueue = this.mMessageQueueDic[updateCntTotal];
                this.mMessageQueueDic.Remove(updateCntTotal);

            }else{
                return;
            }

            // メッセージ
            while ( msgQueue.Count > 0) {
                OperationGameMessage msg = msgQueue.Dequeue();

                this.mGameCtrlBase.SetMessage(msg);

            }
        }

        public void Update(ushort useIntervalMs = 0) {}

        public void UpdatePost() {
			// Change detection runs only while a listener is set. Example: the cache holds false
			// and the simulation now reports true, so the cache becomes true and the listener gets
			// (true, SlowPlayCountdownMs); the next call sees no change and stays silent.
			if( this.mOnSlowListener != null ){
				bool isSlowOld = this.mGameCtrlBase.IsSlowPlay ;

				if( this.mIsSlowPlay != isSlowOld ){
					this.mIsSlowPlay = isSlowOld;
					this.mOnSlowListener( this.mIsSlowPlay, this.mGameCtrlBase.SlowPlayCountdownMs );
				}
			}
        }

        public void Release() {
            this.mGameCtrlBase.Release();
        }

        public void SetOnSlowListener(System.Action<bool, int> onSlowListener){
			this.mOnSlowListener = onSlowListener;
        }

        public void AddMessage(OperationGameCode code, byte[] serializeData, uint updateCntTotal, ulong userId= 0, ulong teamId= 0) {
            OperationGameMessage msg = new OperationGameMessage(code, serializeData, userId, teamId);

            // The count is registered in the sorted list even when its queue already exists;
            // AddUpdateCntTotal ignores duplicates.
            this.AddUpdateCntTotal(updateCntTotal);

            if (!this.mMessageQueueDic.ContainsKey(updateCntTotal)) {
                this.mMessageQueueDic.Add(updateCntTotal, new Queue<OperationGameMessage>());
            }

            this.mMessageQueueDic[updateCntTotal].Enqueue(msg);

        }

        public void AddUpdateCntTotal(uint updateCntTotal){
            if (!this.m_UpdateCntTotalList.Contains(updateCntTotal)) {
                //まだ登録していなければ
                this.m_UpdateCntTotalList.Add(updateCntTotal);
                // Re-sorting after each new insert decides which entry sits first, and that first
                // entry is the one GetRemoveUpdateCntTotal hands out next.
                this.m_UpdateCntTotalList.Sort((a, b)=>{
                    return (int)(a-b);
                });
            }
        }

        public uint GetRemoveUpdateCntTotal(){
            // Returns 0 when the list is empty. Otherwise it removes and returns the list's first
            // entry; the queued messages for that count are not touched here.
            uint max = 0;
            if( this.UpdateCntTotalCount> 0){
                // 先頭の要素は最小値のはず
                max = this.m_UpdateCntTotalList[0];
                this.m_UpdateCntTotalList.Remove(max);
            }
            return max;
        }

		public void SetGameState(GameCtrlState gameState) {
			if( this.mGameCtrlBase == null ){
				return ;
			}
            this.mGameCtrlBase.ChangeState( gameState);
        }

        /// <summary>
        /// @brief 
        /// @description
        ///  
        /// </summary>
        /// <param name="stream">データ[in]</param>
        /// <param name="readStartIndex">読み込み開始位置</param>
        /// <returns>成功: true 失敗: false</returns>
		public bool SetTeamData(byte[] stream, int readStartIndex) {
			if( this.mGameCtrlBase == null ){
				return false;
			}
		    // readStartIndex is passed through unchanged; GameCtrlBase does all parsing of the
		    // stream.
		    return this.mGameCtrlBase.SetJoinNewTeam(stream, readStartIndex);
		}

        /// <summary>
        /// @brief 
        /// @description
        ///  
        /// </summary>
        /// <param name="teamId">チームID</param>
        public TeamCtrl GetTeamData(ulong teamId) {
            if (mGameCtrlBase == null) {
                return null;
            }
            return this.mGameCtrlBase.GetTeam(teamId);
        }

        /// <summary>
        /// @brief 
        /// @description
        ///  
        /// </summary>
        /// <param name="stream">データ[in]</param>
        /// <param name="readStartIndex">読み込み開始位置</param>
        public int SetDungeonData(byte[] stream, int readStartIndex) {
            if (this.mGameCtrlBase == null) {
                // Without a GameCtrlBase, the fixed value 999999 comes back in place of a frame
                // count.
                return 999999;
            }
            int currentFrameCount = this.mGameCtrlBase.SetQuestData(stream, readStartIndex);
            return currentFrameCount;
        }

        public void SyncData(byte torokkoState, byte[] syncData, bool notSet, uint updateCntTotal) {
            // The room state is stored on every call. The sync payload is queued as a SYNC message
            // for updateCntTotal only when notSet is false, and UpdatePre then applies it like any
            // other message.
            this.mTorokkoState = torokkoState;
            if (!notSet) {
                this.AddMessage(OperationGameCode.SYNC, syncData, updateCntTotal);
            }
        }

        public bool SyncAllData(byte[] stream, int readStartIndex) {

            if (this.mGameCtrlBase == null) {
                    return false;
            }
            return this.mGameCtrlBase.SyncAll(stream, readStartIndex);
        }

        /// <summary>
        /// @brief リタイアイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetRetireTeam(EventRetire eventData, bool isStopLoad) {
            if (this.mGameCtrlBase == null) {
                return ;
            }
            this.mGameCtrlBase.RetireTeam(eventData, isStopLoad);
        }

        /// <summary>
        /// @brief 全滅ゴールイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetGoalTeam(EventGoal eventData) {
            if (this.mGameCtrlBase == null) {
                return;
            }
            this.mGameCtrlBase.GoalTeam(eventData);
        }

        /// <summary>
        /// @brief 討伐クリアイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetClearTeam(EventClear eventData) {
            if (this.mGameCtrlBase == null) {
                return;
            }
            this.mGameCtrlBase.ClearTeam(eventData);
        }

        /// <summary>
        /// @brief リスタートキャンセルイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetCancelTeam(EventCancel eventData) {
            if (this.mGameCtrlBase == null) {
                return;
            }
            this.mGameCtrlBase.CancelTeam(eventData);
        }

        /// <summary>
        /// @brief リスタート戻しイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetFromRestartTeam(EventFromRestarting eventData) {
            if (this.mGameCtrlBase == null) {
                return;
            }
            this.mGameCtrlBase.FromRestartingTeam(eventData);
        }

        /// <summary>
        /// @brief リスタート戻しイベント
        /// @description
        ///  
        /// </summary>
        /// <param name="eventData">イベントデータ[in]</param>
        public void SetToRestartTeam(EventToRestarting eventData) {
            if (this.mGameCtrlBase == null) {
                return;
            }
            this.mGameCtrlBase.ToRestartingTeam(eventData);
        }

        /// <summary>
        /// @brief 結果表示イベント
        /// </summary>
        public void SetEndGame() {
            if (this.mGameCtrlBase == null) {
                return;
            }

            // The end trigger fires at most once per battle, even if the end event arrives
            // again; Init resets this.
            if (this.mIsAlreadyEnd) {
                return;
            }

            this.mGameCtrlBase.EndGameTrigger();
            this.mIsAlreadyEnd = true;
        }

        /// <summary>
        /// @brief 
        /// @description
        ///  
        /// </summary>
        /// <param name="teamId">チームID</param>
        /// <param name="userId">ユーザーID</param>
        public byte GetParalysisCommand(ulong teamId, ulong userId) {
            // Each missing link yields 0 instead of a command: no simulation, no team for teamId,
            // or no player for userId in that team.
            if (this.mGameCtrlBase == null) {
                return 0;
            }
            TeamCtrl team = this.mGameCtrlBase.GetTeam(teamId);
            if (team == null) {
                return 0;
            }
            Player player = team.GetPlayer(userId);
            if (player == null) {
                return 0;
            }
            return this.mGameCtrlBase.GetParalysisCommand(team, player);
        }

        public TeamCtrl GetDamageMvpTeamData() {
            if (this.mGameCtrlBase == null) {
                return null;
            }
            return this.mGameCtrlBase.MaxDamageTeam;
        }
        public TeamCtrl GetShieldMvpTeamData() {
            if (this.mGameCtrlBase == null) {
                return null;
            }
            return this.mGameCtrlBase.LargestShieldTeam;
        }

        /// <summary>
        /// @brief ログ出力
        /// @description
        ///  
        /// </summary>
        /// <param name="logLevel">ログレベル[in]</param>
        /// <param name="message">メッセージ[in]</param>
        public void DebugLog(LogLevel logLevel, string message) {
            // Setting Length to 0 empties the shared builder. With level NORMAL and message "x",
            // the logged line is "<NORMAL>:x".
            this.mLogBuilder.Length = 0;
            this.mLogBuilder.AppendFormat("<{0}>:{1}", logLevel, message);

            DebugLogView.Instance.AddLog(this.mLogBuilder.ToString(), Color.yellow );
        }
    }
}
