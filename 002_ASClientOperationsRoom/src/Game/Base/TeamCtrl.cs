/*
 * Holds the state of one team in a quest: its vehicle, its players, effects and command slots, its
 * HP, a TeamState state machine and several millisecond timers. Objects are pooled through
 * ReuseObject. The constructor allocates fixed pools. Init resets everything. Set fills the pools
 * from a TeamSetData or an EventTeamBase and moves the team to WAIT_START_QUEST. Release hands the
 * pool entries back. Each tick the owner calls Update, which decrements the timers that belong to
 * the current state, and Offset, which shifts the vehicle and drives the LEAVE to RETIRE and
 * out-of-range END transitions through ChangeState. GetEventTeamBase and GetEventTeamSync copy
 * this state into event objects.
 */
using System;
using System.Collections.Generic;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// チームクラス.
    /// QUEST_UPDATE_30FRAME_SPEC
    /// </summary>
    public class TeamCtrl : ReuseObject
    {
        /// <summary>
        /// チームメンバーMAX.
        /// </summary>
        public static readonly byte MAX_PLAYER_COUNT = 4;
        /// <summary>
        /// チームコマンド最大数.
        /// </summary>
        public static readonly byte MAX_TEAM_COMMAND_COUNT = 50;
        /// <summary>
        /// エフェクト最大数.
        /// 複合パターンで1つ1つがチーム数分ずつ増えるので注意
        /// </summary>
        public static readonly byte MAX_EFFECT_COUNT = 200;
									
        /// <summary>
        /// Only Set with an EventTeamBase or SetTeamNumber writes this field. Init does not reset
        /// it, so a reused object keeps its previous team number until one of those runs.
        /// </summary>
        private byte mTeamNumber; // チーム番号
 
        /// <summary>
        /// 車体.
        /// </summary>
        public Vehicle mVehicle;
        /// <summary>
        /// チームID.
        /// </summary>
        private ulong mTeamId;

        /// <summary>
        /// チームタイプ.
        /// </summary>
        private TeamType mTeamType;

        /// <summary>
        /// 状態.
        /// </summary>
        private TeamState mState;

        /// <summary>
        /// バトルを終えた状態.
        /// </summary>
        private TeamState mEndType;

        /// <summary>
        /// チームリーダーのユーザID.
        /// </summary>
        private ulong mLeaderUserId;

        /// <summary>
        /// 最大HP.
        /// </summary>
        public int mMaxHP;

        /// <summary>
        /// 現在HP.
        /// </summary>
        public int mCurrentHP;

        /// <summary>
        /// チームの死に方(リトライ・リスタート)
        /// </summary>
        private TeamState mDeadType;

        /// <summary>
        /// プレイヤー情報配列(生情報保持用).
        /// </summary>
        public Player[] mPlayerArray;

        /// <summary>
        /// プレイヤー情報配列(表示用).
        /// </summary>
        public List<Player> mPlayerList;

        /// <summary>
        /// エフェクト配列(共通).
        /// </summary>
        public EffectData[] mEffectArray;

        /// <summary>
        /// エフェクト配列(共通).
        /// </summary>
        public List<EffectData> mCommonEffectList;
        /// <summary>
        /// エフェクト配列(移動).
        /// </summary>
        public List<EffectData> mMoveEffectList;

        /// <summary>
        /// コマンド関連の状態配列.
        /// </summary>
        public CommandState[] mCommandStateArray;

        /// <summary>
        /// コマンド関連の状態配列.
        /// </summary>
        public List<CommandState> mCommandStateList;
	
        /// <summary>
        /// アクション回数配列.
        /// </summary>
        public int[] mActionCountArray;

        /// <summary>
        /// コマンドナンバーカウント.
        /// 1オリジン.
        /// </summary>
        private byte mCommandNumberCount;

        /// <summary>
        /// 全エフェクトカウント.
        /// </summary>
        public uint mTotalEffectCount;

        /// <summary>
        /// カウントダウン.
        /// </summary>
        public int mCountdownTimeMs;

        /// <summary>
        /// リスタートのカウントダウン.
        /// </summary>
        public int mRestartCountdownMs;
		
        /// <summary>
        /// ログ
        /// 遷移不正の場合終了の原因を書き込む
        /// </summary>
        public string mLog;

        /// <summary>
        /// 遷移待ちカウント.
        /// </summary>
        public int mRetireStopCountdownMs;

        /// <summary>
        /// リタイヤ停止フラグ.
        /// </summary>
        public bool mRetireMoveStopFlg;

        /// <summary>
        /// ゴール進行状態ゴールエフェクト.
        /// </summary>
        public GoalProgressState mGoalProgress;

        /// <summary>
        /// ゴールのタイマー.
        /// </summary>
        public int mGoalWaitCountMs;

        /// <summary>
        /// マッチング時間カウント.
        /// </summary>
        public int mConnectingCountMs;

        /// <summary>
        /// 連結チーム一覧.
        /// </summary>
        public List<TeamCtrl> mChainTeamList;


        /// <summary>
        /// 連結チーム一覧.
        /// </summary>
        public List<TeamCtrl> ChainTeamArray
        {
            get {
                // Returns the live list rather than a copy, so a caller that adds or removes
                // entries changes this team's chain directly.
                return mChainTeamList;
            }
        }

        /// <summary>
        /// 盾最大フラグ.
        /// </summary>
        public bool isMaxDamage;
        /// <summary>
        /// 盾巨大フラグ.
        /// </summary>
        public bool isLargestShield;

        /// <summary>
        /// 勝利回数.
        /// </summary>
        public byte mWinCount;

        /// <summary>
        /// 勝利最大回数.
        /// </summary>
        public byte mMaxWinCount;

        /// <summary>
        /// NPCコマンドタイプカウンター.
        /// </summary>
        public Dictionary<CommandType, int> mNpcCommandTypeCountdownMsHashList;

        /// <summary>
        /// NPCコマンドパラメーター.
        /// </summary>
        public NpcCtrlParameter mNpcCommandParameters;

        /// <summary>
        /// NPCコマンドのカウントダウン.
        /// </summary>
        public int mNpcCommandStopCountdownMs;

        /// <summary>
        /// キャンセルフラグ.
        /// カウントダウン中のみセットされる.
        /// </summary>
        public bool mCancelFlg;

        /// <summary>
        /// リトライフラグ.
        /// </summary>
        public bool mRetryFlg;

        /// <summary>
        /// アクションフラグ(幕に行動していたか).
        /// </summary>
        public bool mActFlg;

        /// <summary>
        /// エフェクト受信状態(初回の送信完了を待ち).
        /// </summary>
        public EffectMixReceive mEffectReceiveData;
		
        /// <summary>
        /// デバック機能でリタイヤをさせ全滅させるテスト演出をさせるフラグ
        /// </summary>
        public bool mDebugRetireFlg;

  	    /// <summary>
        /// デバック機能でリタイヤをさせ全滅させるテスト演出をさせるフラグ
        /// </summary>
        public bool mDebugGoalFlg;

        /// <summary>
        /// チームナンバー.
        /// </summary>
        public byte TeamNumber
        {
            get { return mTeamNumber; }
        }

        /// <summary>
        /// チームの状態.
        /// </summary>
        public TeamState MyState
        {
            get { return mState; }
        }

        /// <summary>
        /// チームID.
        /// </summary>
        public ulong TeamId
        {
            get { return mTeamId; }
        }

        /// <summary>
        /// チームタイプ.
        /// </summary>
        public TeamType TeamType
        {
            get { return mTeamType; }
        }

        /// <summary>
        /// チームリーダーのユーザID.
        /// </summary>
        public ulong LeaderUserId
        {
            get { return mLeaderUserId; }
        }

        /// <summary>
        /// 最大HP.
        /// </summary>
        public int MaxHP
        {
            get { return mMaxHP; }
        }

        /// <summary>
        /// 現在HP.
        /// </summary>
        public int CurrentHP
        {
            get { return mCurrentHP; }
        }

        /// <summary>
        /// カウントダウン.
        /// </summary>
        public int CountdownTimer
        {
            get { return mCountdownTimeMs; }
        }

        /// <summary>
        /// リスタートのカウントダウン.
        /// </summary>
        public int RestartCountdownMs
        {
            get { return mRestartCountdownMs; }
        }

        /// <summary>
        /// 車体.
        /// </summary>
        public Vehicle Vehicle
        {
            get { return mVehicle; }
        }


        /// <summary>
        /// プレイヤー情報配列.
        /// </summary>
        public List<Player> PlayerArray
        {
            // Exposes mPlayerList, which holds only the players Set placed in slots, not the fixed
            // four-entry mPlayerArray pool.
            get { return mPlayerList; }
        }

        /// <summary>
        /// バトルを終えた状態.
        /// </summary>
        public TeamState EndType
        {
            get { return mEndType; }
        }

        /// <summary>
        /// エフェクト配列(共通).
        /// </summary>
        public List<EffectData> CommonEffectArray
        {
            get { return mCommonEffectList; }
        }

        /// <summary>
        /// エフェクト配列(移動).
        /// </summary>
        public List<EffectData> MoveEffectArray
        {
            get { return mMoveEffectList; }
        }

        /// <summary>
        /// コマンド関連の状態配列.
        /// </summary>
        public List<CommandState> CommandStateArray
        {
            get { return mCommandStateList; }
        }

        /// <summary>
        /// アクション回数配列.
        /// 16を上回る可能性が出てきたら4bit→8bit→16bit化
        /// 情報量を縮小する形で対応するよう考えるが、24時間クエストのサーバ負荷対策を考えた場合最悪40
        /// </summary>
        public int[] ActionCountArray
        {
            get { return mActionCountArray; }
        }

        /// <summary>
        /// NPCがコマンドを使用してよいかの判定.
        /// </summary>
        /// <returns>NPCが使用可能性.</returns>
        public bool IsNpcUseCommand
        {
            get
            {
                // NPC commands are blocked while the stop countdown is positive.
                // ChangeState(PLAY_QUEST) loads the countdown with JoinNpcCommandWaitTimeMs and
                // UpdatePlayQuest lowers it only while it is positive, so it can finish slightly
                // below zero, for example at -10 after a 30 ms step from 20.
                if(mNpcCommandStopCountdownMs > 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// カウントダウンキャンセルが行われているかのフラグ.
        /// </summary>
        public bool IsCancel
        {
            get { return mCancelFlg; }
        }

        /// <summary>
        /// 正常にリタイヤをして停止中かのフラグ.
        /// 不正リタイヤで停止していてもfalseが返却される.
        /// IsRetireStop
        /// </summary>
        public bool IsRetireStopMove
        {
            // 完全にリタイヤ防止、キック防止用のもので今回は使用しない.
            get
            {
                // Returns false in every state. The completed retire stop is recorded in
                // mRetireMoveStopFlg by RetireStopMoveTrigger instead.
                return false;
            }
        }

        /// <summary>
        /// 死ぬタイプの取得/設定 (センテンス専用)
        /// 設定出来るのはRETIRE or RESTARTING
        /// </summary>
        public TeamState DeadType
        {
            get { return mDeadType; }
        }

        /// <summary>
        /// マッチング完了までの時間カウント.
        /// </summary>
        public int ConnectingCountMs
        {
            get { return mConnectingCountMs; }
        }

        /// <summary>
        /// 盾最大フラグ.
        /// </summary>
        public bool IsLargestShield
        {
            get { return isLargestShield; }
        }
        /// <summary>
        /// 盾巨大フラグ.
        /// </summary>
        public bool IsMaxDamage
        {
            get { return isMaxDamage; }
        }

        /// <summary>
        /// 勝利回数.
        /// </summary>
        public byte WinCount
        {
            get { return mWinCount; }
        }

        /// <summary>
        /// 勝利最大回数.
        /// </summary>
        public byte MaxWinCount
        {
            get { return mMaxWinCount; }
        }



#pragma warning disable
        /// <summary>
        /// ゲットされた宝箱のID一覧.
        /// </summary>
        public List<byte> mGetTreasureList = new List<byte>();
#pragma warning restore

		
        #region プロパティ

        /// <summary>
        /// チームの敵.
        /// ボスと雑魚の判定. 
        /// </summary>
        [Obsolete("IsNpcはTeamType == BOSS || TeamType == MOBと同定義になりますので、そちらを使用して下さい。")]
        public bool IsEnemy
        {
            get 
            { 
                // True only for BOSS and MOB. Teams classified as NPC by Set (IDs from
                // NPC_TEAM_ID_BASE upward) give false here.
                if(TeamType == TeamType.BOSS || TeamType == TeamType.MOB)
                {
                    return true;
                }
				
                return false; 
            }
        }

        /// <summary>
        /// チームのNPCか判定.
        /// </summary>
        [Obsolete("IsNpcはTeamType == BOSS || TeamType == MOBと同定義になりますので、そちらを使用して下さい。")]
        public bool IsNpc
        {
            get
            {
                // Same test as IsEnemy, so NPC-type teams are not counted as NPC by this property.
                if(TeamType == TeamType.BOSS || TeamType == TeamType.MOB)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// チームの敵ボスか判定.
        /// </summary>
        [Obsolete("IsBossはTeamType == BOSSと同定義になりますので、そちらを使用して下さい。")]
        public bool IsBoss
        {
            get 
            { 
                if(TeamType == TeamType.BOSS)
                {
                    return true;
                }
				
                return false; 
            }
        }
		
        /// <summary>
        /// チームの雑魚敵か判定
        /// </summary>
        [Obsolete("IsMobはTeamType == MOBと同定義になりますので、そちらを使用して下さい。")]
        public bool IsMob
        {
            get 
            { 
                if(TeamType == TeamType.MOB)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public TeamCtrl()
        {
            // Every pool is allocated once per object and then reused: 4 Player slots, 200
            // EffectData and 50 CommandState. mPlayerList, the effect lists and mCommandStateList
            // only hold references to entries of these arrays.
            mPlayerArray = new Player[MAX_PLAYER_COUNT];
            for(int i = 0; i < MAX_PLAYER_COUNT; i++)
            {
                mPlayerArray[i] = new Player();
            }
            mPlayerList = new List<Player>();

            mEffectArray = new EffectData[MAX_EFFECT_COUNT];
            for(int i = 0; i < MAX_EFFECT_COUNT; i++)
            {
                mEffectArray[i] = new EffectData();
            }
            mCommonEffectList = new List<EffectData>();
            mMoveEffectList = new List<EffectData>();

            mCommandStateArray = new CommandState[MAX_TEAM_COMMAND_COUNT];
            for(int i = 0; i < MAX_TEAM_COMMAND_COUNT; i++)
            {
                mCommandStateArray[i] = new CommandState();
            }
            // The capacity matches the command pool, so the list never grows past the 50 slots
            // SetCommand can fill.
            mCommandStateList = new List<CommandState>(MAX_TEAM_COMMAND_COUNT);
            mVehicle = new Vehicle();
            mNpcCommandTypeCountdownMsHashList = new Dictionary<CommandType, int>();
            mNpcCommandParameters = new NpcCtrlParameter();

            // Sized to the number of values in the ActionId enum. GetEventTeamSync copies it
            // element by element into the sync instance.
            mActionCountArray = new int[Enum.GetValues(typeof(ActionId)).Length];
            mChainTeamList = new List<TeamCtrl>();
            mGetTreasureList = new List<byte>();
	
	}
	
        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Init()
        {
            // Returns without touching anything when the reuse state is already INIT, so a second
            // Init on a fresh object does not redo the reset.
            if (ReuseState == ReuseState.INIT)
            {
                return;
            }
	    
            mTeamId = 0;
            mLeaderUserId = 0;
            // mMaxHP has to start at zero because Set adds the vehicle and player HP to it instead
            // of assigning it. Set therefore relies on Init having run before it.
            mMaxHP = 0;
            mCountdownTimeMs = 0;
            mCurrentHP = 0;
            mConnectingCountMs = 0;
            mState = TeamState.INIT;
            mEndType = TeamState.INIT;
            mTeamType = TeamType.NONE;
            int userIdx;
            int userNum = mPlayerArray.Length;
            for(userIdx = 0; userIdx < userNum; userIdx++)
            {
                mPlayerArray[userIdx].Init();
            }
            mPlayerList.Clear();
            int effectIdx;
            int effectNum = mEffectArray.Length;
            for(effectIdx = 0; effectIdx < effectNum; effectIdx++)
            {
                mEffectArray[effectIdx].Init();
            }
			
            //remote-QUEST-71 エフェクト一括検索機能の実装
            mCommonEffectList.Clear();
            mMoveEffectList.Clear();
            // After a reset the total effect count starts at 1, not 0.
            mTotalEffectCount = 1;
            int commandStateIdx;
            int commandStateNum = mCommandStateArray.Length;
            for(commandStateIdx = 0; commandStateIdx < commandStateNum; commandStateIdx++)
            {
                mCommandStateArray[commandStateIdx].Init();
            }
            mCommandStateList.Clear();
            mNpcCommandStopCountdownMs = 0;

            // The dictionary is cleared and then receives one zero entry per CommandType.
            // UpdatePlayQuest reads every CommandType key and SetNpcCommandTypeCounter writes
            // them, so this must run before either. The Clear keeps Add from throwing a
            // duplicate-key exception when the object is reused.
            mNpcCommandTypeCountdownMsHashList.Clear();
            foreach (CommandType commandType in Enum.GetValues(typeof(CommandType)))
            {
                mNpcCommandTypeCountdownMsHashList.Add(commandType, 0);
            }
            mNpcCommandParameters.Init();
            mVehicle.Init();
            for (int i = 0; i < mActionCountArray.Length; i++)
            {
                mActionCountArray[i] = 0;
            }
            // Command numbers are 1-origin. SetCommand treats a commandNumber of 0 as a request to
            // take the next number from this counter.
            mCommandNumberCount = 1;
            mCancelFlg = false;
            mRetryFlg = false;
            mActFlg = false;
            mRetireMoveStopFlg = false;
            mRetireStopCountdownMs = 0;
            mGoalProgress = GoalProgressState.NONE;
            mGoalWaitCountMs = 0;
            mLog = string.Empty;
            mChainTeamList.Clear();
            isMaxDamage = false;
            isLargestShield = false;
            mWinCount = 0;
            mMaxWinCount = 0;
            mGetTreasureList.Clear();

            base.Init();
        }

        /// <summary>
        /// セット処理.
        /// </summary>
        /// <param name="value">
        /// オブジェクト型。.</param>
        public override bool Set(object value = null)
        {
            // A null argument is rejected before any field is changed.
            if(value == null)
            {
                return false;
            }
	   	    
            // 内部CommandNum初期化
            mCommandNumberCount = 1;

            int setNum;
            ReuseObject[] checkReuseArray;
	   	    
            // The types are compared exactly, so an object of a type derived from TeamSetData or
            // EventTeamBase falls through to the final else and Set returns false.
            if(value.GetType() == typeof(TeamSetData))
            {
                TeamSetData setData = (TeamSetData)value;
                mTeamId = setData.teamId;
                mLeaderUserId = setData.leaderUserId;
                mDeadType = setData.deadType; //（個別リスタート）
                // When the vehicle rejects its data, Set returns false with the team ID, leader
                // and dead type already stored.
                if(!mVehicle.Set(setData.vehicleData))
                {
                    return false;
                }
                // Max HP is the vehicle's HP plus the HP of each player added below.
                mMaxHP += mVehicle.HP; // 体力追加
		        if(setData.players != null)
                {
		            foreach (PlayerSetData playerSetData in setData.players)
                    {
		                // 空いているbox設定
                        checkReuseArray = mPlayerArray;
		                // A non-negative result is the index of the pool slot now holding this
		                // player, and that slot is appended to mPlayerList. A negative result
		                // makes Set return false at once; players already appended stay in the
		                // list.
		                setNum = SearchAndSet(checkReuseArray,playerSetData);
		                if(setNum >= 0)
                        {
		                    // 展開していく
			                mPlayerList.Add(mPlayerArray[setNum]);
			                mMaxHP += (int)mPlayerArray[setNum].HP;
		                }
                        else
                        {
		                    return false;
		                }
		            }
		        }
                else
                {	
		            // A null player collection makes Set fail. An empty one is accepted and gives
		            // a team whose HP comes from the vehicle alone.
		            return false;
		        }
                isMaxDamage = setData.isMaxDamage;
                isLargestShield = setData.isLargestShield;
                mMaxWinCount = setData.maxWinCount; //Stage FW 20.03.24の対応でSet()の処理を変更
	        }
            else if(value.GetType() == typeof(Room.Event.EventTeamBase))
            {
                Room.Event.EventTeamBase setData = (Room.Event.EventTeamBase)value;
                // Only this branch assigns the team number. A TeamSetData leaves whatever
                // mTeamNumber already held.
                mTeamNumber = setData.teamNumber;
                mTeamId = setData.teamId;
                mLeaderUserId = setData.leaderUserId;
                mDeadType = setData.deadType; //（個別リスタート）

                // Same order as the TeamSetData branch: vehicle first, then players, so that
                // mMaxHP is vehicle HP plus player HP.
                if (!mVehicle.Set(setData.vehicleInfo))
                {
                    return false;
                }
                mMaxHP += mVehicle.HP; // 体力追加

                if(setData.playerInfoArray != null)
                {
                    foreach(Event.EventPlayerBase playerSetData in setData.playerInfoArray)
                    {
                        // 空いているbox設定
                        checkReuseArray = mPlayerArray;
                        setNum = SearchAndSet(checkReuseArray, playerSetData);
                        if(setNum >= 0)
                        {
                            // 展開していく
                            mPlayerList.Add(mPlayerArray[setNum]);
                            mMaxHP += (int)mPlayerArray[setNum].HP;
                        }
                        else
                        {
                            return false;
                        }
		            }
		        }
                else
                {	
		            return false;
		        }
                isMaxDamage = setData.isMaxDamage;
                isLargestShield = setData.isLargestShield;
                mMaxWinCount = setData.maxWinCount; //Stage FW 20.03.24の対応でSet()の処理を変更
            }
            else
            {
                return false;
            }

            // コマンド冷却時間設定起動時
            SetCommand(CommandID.CANCEL, MstCommandData.Instance.GetData(CommandID.CANCEL).CoolTimeMs);
            // mCommandNumberCount was reset to 1 at the start of Set. CANCEL, RETIRE and RETRY
            // therefore get command numbers 1, 2 and 3 when slots are free, each starting with the
            // cool time from the command master. The return values of these calls are not checked.
            SetCommand(CommandID.RETIRE, MstCommandData.Instance.GetData(CommandID.RETIRE).CoolTimeMs);
            SetCommand(CommandID.RETRY, MstCommandData.Instance.GetData(CommandID.RETRY).CoolTimeMs);

            // Example: a vehicle with 1000 HP and players with 200 and 300 HP give mMaxHP 1500, so
            // the team starts at 1500 HP.
            mCurrentHP = mMaxHP;

            mEffectReceiveData = new EffectMixReceive();
            // GetUserIds reads mPlayerList, so this has to come after the player loop has filled
            // it.
            mEffectReceiveData.Init(GetUserIds());

            // The team type comes from the ID ranges. 1 to 9999 is BOSS. From NPC_TEAM_ID_BASE
            // (20000) up to MAX_NPC_TEAM_NUM is NPC. From ENEMY_TEAM_ID_BASE (10000) up to that
            // limit is MOB. Anything else, including 0, is PLAYER. The NPC test runs before the
            // MOB test because every NPC ID also meets the MOB condition; for example, ID 25000
            // would otherwise become MOB.
            if(mTeamId > 0 && mTeamId < NpcTeamCtrl.ENEMY_TEAM_ID_BASE)
            {
                mTeamType = TeamType.BOSS;
            }
            else if(mTeamId >= NpcTeamCtrl.NPC_TEAM_ID_BASE && mTeamId < GameCtrlBase.MAX_NPC_TEAM_NUM)
            {
                mTeamType = TeamType.NPC;
            }
            else if(mTeamId >= NpcTeamCtrl.ENEMY_TEAM_ID_BASE && mTeamId < GameCtrlBase.MAX_NPC_TEAM_NUM)
            {
                mTeamType = TeamType.MOB;
            }
            else
            {
                mTeamType = TeamType.PLAYER;
            }

            // The team enters WAIT_START_QUEST before base.Set runs, and the overall result of Set
            // is base.Set's result.
            ChangeState(TeamState.WAIT_START_QUEST);

		
            return base.Set(value);

        }

        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // Every pool entry is released, not only the ones referenced from the lists.
            int userIdx;
            int userNum = mPlayerArray.Length;
            for(userIdx = 0; userIdx < userNum; userIdx++)
            {
                mPlayerArray[userIdx].Release();
            }
            int effectIdx;
            int effectNum = mEffectArray.Length;
            for(effectIdx = 0; effectIdx < effectNum; effectIdx++)
            {
                mEffectArray[effectIdx].Release();
            }
            mCommonEffectList.Clear();
            mMoveEffectList.Clear();
            int commandStateIdx;
            int CommmandStateNum = mCommandStateArray.Length;
            for(commandStateIdx = 0; commandStateIdx < CommmandStateNum; commandStateIdx++)
            {
                mCommandStateArray[commandStateIdx].Release();
            }
            mVehicle.Release();
            mNpcCommandTypeCountdownMsHashList.Clear();
            // This goes through the normal END handling. If the vehicle's Y is outside the area
            // borders and the previous state was an active quest state, mEndType becomes RETIRE,
            // and on the server Release throws.
            ChangeState(TeamState.END);
            base.Release();
        }
	
        /// <summary>
        /// チーム更新.
        /// Serverのみ接続分更新ポイント
        /// </summary>
        /// <param name="parentState">ゲーム進行状態.</param>
        /// <param name="intervalMs">前回更新とのインターバルミリ秒)</param>
        public void Update(GameCtrlState parentState, int intervalMs, int countMs, float playRate)
        {
            // States not listed here, such as INIT, WAIT_JOIN_QUEST, STANDBY, CLEAR and END, do no
            // per-state work. The PLAY_QUEST, LEAVE, BATTLE_WIN and JOIN_WAIT states all share the
            // play update.
            switch(mState)
            {
            case TeamState.WAIT_START_QUEST:
                UpdateWaitStartQuest();
                break;
            case TeamState.COUNTDOWN:
                // The countdown and retire timers are reduced by intervalMs. The play, restart and
                // goal updates use countMs, which the caller passes separately.
                UpdateCountdown(intervalMs);
                break;
            case TeamState.PLAY_QUEST:
            case TeamState.LEAVE:
            case TeamState.BATTLE_WIN:
            case TeamState.JOIN_WAIT:
                UpdatePlayQuest(countMs, playRate);
                break;
            case TeamState.RETIRE:
                UpdateRetire(intervalMs);
                break;
            case TeamState.RESTARTING:
                UpdateRestarting(countMs);
                break;
            case TeamState.GOAL:
                UpdateGoal(countMs);
                break;
            }
            // Connection timing is kept only on the server. mConnectingCountMs grows on every
            // Update, whatever the team state.
            if(GameParameters.Instance.IsServer)
            {
                mConnectingCountMs += intervalMs;
                // Only while the parent game is IDLE, and only for MAIN players: a disconnected
                // player's positive disconnect countdown goes down, and a connected player's
                // connected-time sum goes up.
                if(parentState == GameCtrlState.IDLE)
                {
                    for(int i = 0; i < mPlayerList.Count; i++)
                    {
                        if(mPlayerList[i].PlayerType == PlayerType.MAIN)
                        {
                            //remote-QUEST-79 忘却演出をSpectator待ちしているタイミングでも進めるように修正 (2019/11/15修正)
                            if(mPlayerList[i].mConnectFlg == false && mPlayerList[i].mDisconnectCountMs > 0)
                            {
                                mPlayerList[i].mDisconnectCountMs -= intervalMs;
                            }
	        
                            if(mPlayerList[i].mConnectFlg)
                            {
                                mPlayerList[i].mConnectCountMsSum += intervalMs;
                            }
                        }
                    }
                }
            }		
        }
	
        private void UpdateWaitStartQuest()
        {
        }
	
        /// <summary>
        /// カウントダウン状態に対する更新.
        /// </summary>
        /// <param name="intervalMs">前回更新とのインターバルミリ秒)</param>
        private void UpdateCountdown(int intervalMs)
        {
            // A cancel set by SetCancel freezes the countdown where it is. Nothing in this class
            // moves the team on while the flag stays set.
            if(mCancelFlg)
            {
                return;
            }
            // Example: starting at 3000 with 33 ms steps, the value after 90 steps is 30. Step 91
            // takes it to -3, and the team moves to WAIT_JOIN_QUEST.
            mCountdownTimeMs -= intervalMs;
            if(mCountdownTimeMs <= 0)
            {
                ChangeState(TeamState.WAIT_JOIN_QUEST);
            }
        }
	
        /// <summary>
        /// クエスト中状態に対する更新.
        /// </summary>
        /// <param name="countMs">前回更新とのインターバルミリ秒)</param>
        protected void UpdatePlayQuest(int countMs, float playRate)
        {
            // NPC
            if(!IsNpcUseCommand)
            {
                mNpcCommandStopCountdownMs -= countMs;
            }
            // Each per-type NPC counter is lowered only while it is positive, so a counter at 0
            // stays at 0 and one set to 0 by SetNpcCommandTypeCounter is ready at once.
            foreach (CommandType commandType in Enum.GetValues(typeof(CommandType)))
            {
                if(mNpcCommandTypeCountdownMsHashList[commandType] > 0)
                {
                    mNpcCommandTypeCountdownMsHashList[commandType] -= countMs;
                }
            }

            // コマンド
            int count = mCommandStateList.Count;
            for(int i = 0; i < count; i++)
            {
                // Each command state in use runs its own cool-time countdown. The pool slots that
                // are not in the list are left alone.
                mCommandStateList[i].Countdown(countMs);
            }
           
            // プレイヤー
            count = mPlayerList.Count;
            for(int i = 0; i < count; i++)
            {
                // Each player's countdown also receives playRate, which the command countdowns
                // above do not.
                mPlayerList[i].Countdown(countMs, playRate);
            }
        }

        /// <summary>
        /// リタイヤ状態に対する更新.
        /// </summary>
        /// <param name="intervalMs">前回更新とのインターバルミリ秒)</param>
        protected void UpdateRetire(int intervalMs)
        {
            // Loaded by ChangeState(RETIRE). RetireStopMoveTrigger forces the stop once this
            // reaches 0 or below.
            if(mRetireStopCountdownMs  > 0)
            {
                mRetireStopCountdownMs  -= intervalMs;
            }
        }
		
        /// <summary>
        /// リスタート状態に対する更新.
        /// </summary>
        /// <param name="countMs">前回更新からの経過時間.</param>
        protected void UpdateRestarting(int countMs)
        {
            // Loaded with TeamRestartingCountdownMs when the team enters RESTARTING. It stops
            // decreasing once it is at or below 0.
            if(mRestartCountdownMs > 0)
            {
                mRestartCountdownMs -= countMs;
            }
        }
		
        /// <summary>
        /// ゴール状態に対する更新.
        /// </summary>
        /// <param name="countMs">前回更新からの経過時間.</param>
        protected void UpdateGoal(int countMs)
        {
        }
		
        /// <summary>
        /// ダメージが蓄積されていく.
        /// </summary>
        /// <param name="damage">確定済みダメージ量.</param>
        public void AddDamage(int damage)
        {
            // A negative damage raises HP, which is why the upper clamp is needed too. Example:
            // with max 100 and current 30, damage 50 gives -20, which is clamped to 0; damage -90
            // gives 120, which is clamped to 100.
            mCurrentHP -= damage;
            if(mCurrentHP > mMaxHP)
            {
                mCurrentHP = mMaxHP;
            }
            if(mCurrentHP < 0)
            {
                mCurrentHP = 0;
		    }
        }

        /// <summary>
        /// 回復される
        /// </summary>
        /// <param name="heal">回復量.</param>
        /// <returns>回復可否.</returns>
        public bool AddHeal(int heal, bool isStrong = false)
        {
            // A normal heal is refused when the team is at 0 HP, so it cannot bring a downed team
            // back.
            if(!isStrong)
			{
				if (mCurrentHP <= 0)
				{
					return false;
				}
			}
			else
			{
				// A strong heal first pulls any non-positive HP up to 0 and then adds. Example: 0
				// HP with a strong heal of 20 gives 20, while a normal heal of 20 returns false
				// and leaves HP at 0.
				if(mCurrentHP <= 0)
				{
					mCurrentHP = 0;
				}
		    }
            mCurrentHP += heal;
            if(mCurrentHP > mMaxHP)
            {
                mCurrentHP = mMaxHP;
            }
            return true;
        }

        /// <summary>
        /// Stateを遷移させる.
        /// </summary>
        /// <param name="state">変更するState.</param>
        public void ChangeState(TeamState state)
        {
            // The previous state is kept because the END case checks which state the team came
            // from.
            TeamState prevState = mState;
            mState = state;
            switch (mState)
            {
                case TeamState.PLAY_QUEST:
                    // Entering play starts the NPC command block, so NPC teams cannot act for
                    // JoinNpcCommandWaitTimeMs after joining.
                    mNpcCommandStopCountdownMs = GameParameters.Instance.JoinNpcCommandWaitTimeMs;

                    break;
                case TeamState.RESTARTING:
                    mRestartCountdownMs = GameParameters.Instance.TeamRestartingCountdownMs;
                    break;
                case TeamState.RETIRE:
                    // Retiring starts the stop timer used by RetireStopMoveTrigger. It records
                    // RETIRE as both the dead type and the end type and zeroes the restart
                    // countdown, so no restart timing survives.
                    mRetireStopCountdownMs = GameParameters.Instance.RetireStopCountdownMs;
                    mDeadType = TeamState.RETIRE;
                    mEndType = TeamState.RETIRE;
                    mRestartCountdownMs = 0;
                    break;
                case TeamState.GOAL:
                    mEndType = TeamState.GOAL;
                    break;
                case TeamState.CLEAR:
                    mEndType = TeamState.CLEAR;
                    break;
                case TeamState.LEAVE:
                    mRestartCountdownMs = 0;
                    // Leaving keeps the vehicle moving with an attenuation rate of 0.95 and marks
                    // the dead type as RETIRE. Offset later turns LEAVE into RETIRE once the
                    // vehicle falls behind leaveToRetirePosX.
                    mVehicle.mMoveAttenuationRate = 0.95;
                    mDeadType = TeamState.RETIRE;
                    break;
                // END keeps mEndType from before unless the vehicle's Y is outside the vertical
                // borders and the team was in PLAY_QUEST, BATTLE_WIN, LEAVE or JOIN_WAIT. Only
                // that combination is recorded as a retire.
                case TeamState.END:
                    // 不正リタイヤ対応
                    if((mVehicle.Position.Y < GameParameters.Instance.OutsideAreaBorderLineDown) ||
                       (mVehicle.Position.Y > GameParameters.Instance.OutsideAreaBorderLineUp))
                    {
                        if ((prevState == TeamState.PLAY_QUEST) ||
                            (prevState == TeamState.BATTLE_WIN) || 
                            (prevState == TeamState.LEAVE) ||
                            (prevState == TeamState.JOIN_WAIT))
                        {
                            // The message records the vehicle's X and Y at the moment the team was
                            // ended.
                            mLog = "Error!!. ChangeState Quest -> END."
                                + "[Pos]" + this.Vehicle.Position.X
                                + "," + this.Vehicle.Position.Y;
                            mEndType = TeamState.RETIRE;

                            //remote-QUEST-72 server不整合の調査をするのに止める		
                            if(GameParameters.Instance.IsServer)
                            {
                                // On the server the transition throws after mState, mLog and
                                // mEndType have already been changed. On a client it only records
                                // them.
                                throw (new Exception("Error. ChangeState Quest -> End."
                                         + "teamId:"
                                         + mTeamId
                                         + "[Pos]" + this.Vehicle.Position.X
                                         + "," + this.Vehicle.Position.Y)
                                 );
                            }
                        }
                    }
                    break;
            }
            return;
        }
	
        /// <summary>
        /// オフセット.
        /// </summary>
        /// <param name="offsetX">オフセット量.</param>
        public void Offset(double offsetX, double loadBackPosX, double loadFrontPosX, double leaveToRetirePosX)
        {
            // オフセット
            if(mState == TeamState.PLAY_QUEST || mState == TeamState.LEAVE || mState == TeamState.BATTLE_WIN|| mState == TeamState.JOIN_WAIT || mState == TeamState.RETIRE || mState == TeamState.RESTARTING || mState == TeamState.GOAL || mState == TeamState.CLEAR)
            {
                // The vehicle is shifted only in states where it is on the course. Teams that are
                // still waiting or counting down are not moved.
                mVehicle.OffSet(offsetX);
            }
            // LEAVE状態(離脱)→RETIRE状態(脱落)遷移
            if((mState == TeamState.LEAVE) && (mVehicle.mPosition.X < leaveToRetirePosX))
            {
                // The RETIRE state is checked in the range test below, so a single Offset call can
                // take a team from LEAVE through RETIRE to END.
                ChangeState(TeamState.RETIRE);
            }
            // WIN状態かRETIRE状態かRESTARTING状態かGOAL状態かCLEAR状態から、ENDへの遷移は範囲外が条件(WIN前が走っていることなので、runningCountは見ない）
            // remote-QUEST-124 修正
            // 雑魚の場合で辻褄が合わなくなる不正条件を見直し
            // やっていることは正常状態にも不正にも対応できるように見て両方見るように
            if(mState == TeamState.PLAY_QUEST || mState == TeamState.BATTLE_WIN || mState == TeamState.JOIN_WAIT || mState == TeamState.RETIRE || mState == TeamState.RESTARTING || mState == TeamState.GOAL || mState == TeamState.CLEAR)
            {
                // Stage Editorで設定された範囲外にいてEND状態に移行しているか判定
                if((mVehicle.Position.X < loadBackPosX
                    || mVehicle.Position.X > loadFrontPosX
                    || mVehicle.Position.Y < GameParameters.Instance.OutsideAreaBorderLineDown
                    || mVehicle.Position.Y > GameParameters.Instance.OutsideAreaBorderLineUp))
                {
                    // A vehicle outside the horizontal load range or the vertical borders is ended
                    // here. LEAVE is not in this list, so a leaving team is ended only after it
                    // has become RETIRE.
                    ChangeState(TeamState.END);
                }
            }
        }

        /// <summary>
        /// Stops a retired team's vehicle once, returning true only on the call that stops it. The
        /// stop happens when the horizontal speed is below RetireStopLine while the vehicle touches
        /// the ground, or when the retire stop countdown has run out. After that,
        /// mRetireMoveStopFlg makes every later call return false until Init.
        /// </summary>
        public bool RetireStopMoveTrigger()
        {
            if(!mRetireMoveStopFlg && MyState == TeamState.RETIRE)
            {   
                if((Math.Abs(mVehicle.mMoveVector.X) < GameParameters.Instance.RetireStopLine && mVehicle.mGroundHitFlg)
                    || mRetireStopCountdownMs <= 0)
                {
                    mVehicle.mMoveVector = Vector3.ZERO;
                    mRetireMoveStopFlg = true;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ユーザーの登録（マッチング完了）.
        /// </summary>
        /// <param name="userId">ユーザーID.</param>
        /// <returns></returns>
        public bool SetUser(ulong userId, ulong teamId)
        {
            // A user is registered only against the team ID this object was Set with.
            if(teamId != mTeamId)
            {
                return false;
            }
            int index = GetPlayerIndex(userId);
            if(index < 0)
            {
                return false;
            }
            // EntryFlg guards against double entry: the first call for a user enters the player
            // and returns true, and later calls return false.
            if(!mPlayerArray[index].EntryFlg)
            {
                mPlayerArray[index].EntryPlayer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゲーム画面での退出入りの状態を変更する.
        /// </summary>
        /// <param name="uniqueUserId">ユーザーID.</param>
        /// <returns></returns>
        public void ChangeConnectState(ulong uniqueUserId, bool flg)
        {
            // Every listed player with a matching unique user ID gets the new connection flag. The
            // loop does not stop at the first match.
            for(int cnt = mPlayerList.Count, i = 0; i < cnt; ++i)
            {
                if(mPlayerList[i].UniqueUserId == uniqueUserId)
                {
                    mPlayerList[i].ChangeConnectState(flg);
                }
            }
        }
        
        /// <summary>
        /// イベント生成用のデータ取得.
        /// </summary>
        /// <param name="instance">既に生成済みのインスタンスが存在する場合に指定.</param>
        /// <returns>イベント生成用のデータ.</returns>
        public virtual Event.EventTeamBase GetEventTeamBase(Event.EventTeamBase instance = null)
        {
            // Passing an existing instance lets the caller reuse its nested objects. The vehicle
            // info is filled through the instance's own vehicleInfo.
            if(instance == null)
            {
                instance = new Event.EventTeamBase();
            }
            instance.teamNumber = mTeamNumber;
            instance.teamId = mTeamId;
            instance.leaderUserId = mLeaderUserId;
            instance.deadType = mDeadType;
            instance.vehicleInfo = mVehicle.GetEventVehicleBase(instance.vehicleInfo);
            if(mPlayerList.Count > 0)
            {
                int idx = 0;
			    foreach(Player player in mPlayerList)
                {
                    // Player entries are appended to playerInfoArray, each built into the
                    // preallocated playerInstanceArray element at the same position. An instance
                    // passed in again receives additional entries rather than replacement entries.
                    instance.playerInfoArray.Add(player.GetEventPlayerBase(instance.playerInstanceArray[idx]));
                    ++idx;
                } 
            }
            instance.isMaxDamage = isMaxDamage;
            instance.isLargestShield = isLargestShield;
            instance.winCount = mWinCount;
            instance.maxWinCount = mMaxWinCount;
            return instance;
        }

        /// <summary>
        /// イベント生成用のデータ取得.
        /// </summary>
        /// <param name="instance">既に生成済みのインスタンスが存在する場合に指定.</param>
        /// <param name="syncAllFlg">全項目を同期するかのフラグ
		/// 幕時点で変化しない値に関しては同期必須の項目数を削減したい。今のmax2120byteに対し、2040byteまで縮小することを目指した同期方法を検討
		/// </param>
        /// <returns>イベント生成用のデータ.</returns>
        public Event.EventTeamSync GetEventTeamSync(bool syncAllFlg, Event.EventTeamSync instance = null)
        {
            if (instance == null)
            {
                instance = new Event.EventTeamSync();
            }
            // These fields are sent on every sync: countdown, HP, team ID, state, vehicle and
            // players. The remaining fields are sent only when syncAllFlg is set.
            instance.countdownMs = mCountdownTimeMs;
            instance.currentHP = mCurrentHP;
            instance.teamId = mTeamId;
            instance.teamState = MyState;
            instance.vehicleSync = mVehicle.GetEventVehicleSync();
            if (mPlayerList.Count > 0)
            {
                int idx = 0;
                foreach (Player player in mPlayerList)
                {
                    // As with GetEventTeamBase, player entries are appended using the instance's
                    // preallocated player objects in list order.
                    instance.playerSyncArray.Add(player.GetEventPlayerSync(instance.playerInstanceArray[idx]));
                    ++idx;
                }
            }
            if (syncAllFlg)
            {
                instance.restartCountdownMs = mRestartCountdownMs;
				
                // remote-QUEST-71からのエフェクト検索結果
                int commonCount = mCommonEffectList.Count;
                int moveCount = mMoveEffectList.Count;
                int useCount = commonCount + moveCount;
                if(useCount > 0)
                {
                    // A new array is allocated on each full sync. Common effects come first, then
                    // move effects, so with 3 common and 2 move effects the indices are 0 to 2 and
                    // 3 to 4. When both lists are empty the instance's previous effectSyncArray is
                    // left as it was.
                    instance.effectSyncArray = new Event.EventEffectSync[useCount];
                    int idx = 0;
                    if (commonCount > 0)
                    {
                        foreach (EffectData effectData in mCommonEffectList)
                        {
                            Event.EventEffectSync eventEffectData = effectData.GetEventData();
                            instance.effectSyncArray[idx] = eventEffectData;
                            ++idx;
                        }
                    }
                    if(moveCount > 0)
                    {
                        foreach (EffectData effectData in mMoveEffectList)
                        {
                            Event.EventEffectSync eventEffectData = effectData.GetEventData();
                            instance.effectSyncArray[idx] = eventEffectData;
                            ++idx;
                        }
                    }
                }

                for (int idx = 0; idx < mActionCountArray.Length; idx++)
                {
                    // Copies by index, so the instance's actionCountArray must be at least as long
                    // as the number of ActionId values.
                    instance.actionCountArray[idx] = mActionCountArray[idx];
                }
			   
                instance.isMaxDamage = isMaxDamage;
                instance.isLargestShield = isLargestShield;
                instance.winCount = mWinCount;
                instance.maxWinCount = mMaxWinCount;
				
            }
            return instance;
        }
	
        /// <summary>
        /// リタイヤ状態か判定.
        /// </summary>
        /// <returns></returns>
        public bool IsRetire()
        {
            // Counts as retired only when the dead type is RETIRE and either HP is at or below 0
            // or the debug retire flag is set.
            if(DeadType == TeamState.RETIRE)
            {
                if(mDebugRetireFlg)
                {
                    return true;
                }
                
                if(mCurrentHP <= 0)
                {
                    return true;
                }
            }
            return false;
        }
	
        /// <summary>
        /// リスタート状態か判定.
        /// </summary>
        /// <returns></returns>
        public bool IsRestart()
        {
            // Uses the same debug flag as IsRetire; the dead type decides which of the two methods
            // reports true.
            if(DeadType == TeamState.RESTARTING)
            {
                if(mDebugRetireFlg)
                {
                    return true;
                }
                if(mCurrentHP <= 0)
                {
                    return true;
                }
            }
            return false;
        }
		
        /// <summary>
        /// プレイヤー取得.
        /// </summary>
        /// <param name="userId">ユーザーID.</param>
        /// <returns>プレイヤー.</returns>
        public Player GetPlayer(ulong userId)
        {
            Player player =  null;
            // Returns the first listed player with the user ID, or null when none matches or the
            // list is empty.
            foreach(Player tmpPlayer in mPlayerList)
            {
                if(tmpPlayer.UserId == userId)
                {
                    player = tmpPlayer;
                    break;
                }
            }
            return player;
        }
	
        /// <summary>
        /// プレイヤーの位置取得.
        /// </summary>
        /// <param name="userId">ユーザーID.</param>
        /// <returns></returns>
        private int GetPlayerIndex(ulong userId)
        {
            // The index is a position in mPlayerList, or -1 when the user is not listed.
            for(int cnt = 0; cnt < mPlayerList.Count; ++cnt)
            {
                if(mPlayerList[cnt].UserId == userId)
                {
                    return cnt;
                }
            }
            return -1;
        }

        /// <summary>
        /// プレイヤー数取得.
        /// </summary>
        /// <returns>プレイヤー数.</returns>
        public int GetPlayerCount()
        {
            return mPlayerList.Count;
        }

        /// <summary>
        /// ユーザーID取得.
        /// </summary>
        /// <returns>ユーザーID.</returns>
        public ulong[] GetUserIds()
        {
            // The array is in list order and includes players of every PlayerType.
            ulong[] userIdList = new ulong[mPlayerList.Count];
            int index = 0;
            foreach(Player player in mPlayerList)
            {
                userIdList[index] = player.UserId;
                ++index;
            }
            return userIdList;
        }

        /// <summary>
        /// 通信が必要なユーザーID一覧取得.
        /// </summary>
        /// <returns></returns>
        public ulong[] GetNonNpcUserIds()
        {
            int cnt = 0;
            for(int idx = 0; idx < mPlayerList.Count; ++idx)
            {
                // Players on non-PLAYER teams never count, so BOSS, MOB and NPC teams always
                // produce null.
                if(mPlayerList[idx].PlayerType == PlayerType.MAIN &&
                    mTeamType == TeamType.PLAYER)
                {
                    ++cnt;
                }
            }

            // Returns null rather than an empty array when no MAIN player qualifies, so callers
            // must check for null.
            if(cnt <= 0)
            {
                return null;
            }

            ulong[] userIdList = new ulong[cnt];
            int index = 0;
            for(int idx = 0; idx < mPlayerList.Count; ++idx)
            {
                if(mPlayerList[idx].PlayerType == PlayerType.MAIN && 
                    mTeamType == TeamType.PLAYER)
                {
                    userIdList[index] = mPlayerList[idx].UserId;
                    ++index;
                }
            }
            return userIdList;
        }

        /// <summary>
        /// 指定ユーザーの有無判定.
        /// </summary>
        /// <param name="userId">ユーザーID.</param>
        /// <returns>存在有無.</returns>
        public bool IsUser(ulong userId)
        {
            if(GetPlayerIndex(userId) < 0)
            {
                return false;
            }
            return true;		    
        }
	
        /// <summary>
        /// チームが保持するコマンド状態情報取得.
        /// </summary>
        /// <param name="commandNumber">コマンド管理番号.</param>
        /// <returns>コマンド状態.</returns>
        public CommandState GetCommandState(byte commandNumber)
        {
            // Searches only the command states in use and returns the first one with that number,
            // or null when none matches.
            foreach(CommandState commandState in mCommandStateList)
            {
                if(commandState.CommandNumber == commandNumber)
                {
                    return commandState;
                }
            }
            return null;
        }
		
        /// <summary>
        /// ルートマイスター用のチーム番号の設定.
        /// </summary>
        /// <param name="teamNumber">チーム番号</param>
        public void SetTeamNumber(byte teamNumber)
        {
            mTeamNumber = teamNumber;
        }
		
        // remote-QUEST-122 ONLINE_MAINTENANCE_2019_06_24対応 
        // NPC関連の設定関連をTeamCtrlに移動
        /// <summary>
        /// NPC コマンドタイプカウンターの設定
        /// </summary>
        /// <param name="commandId">チームコマンドマスタのID</param>
        /// <param name="clearFlg">発動しないためにカウンターを無効にするフラグ</param>
        /// <param name="countMsWait">
		/// -1以上ならこれをカウント時間にする。イベントでは攻撃カウントを0にしバーストをできない状態で出現の待機時間を生むため。
		/// 攻撃カウント0指定では戻るが、確実にバーストできない時間ができることを保証したいため優先度の低い装備の攻撃を後出しにしないと保証できない。
		/// </param>
        public void SetNpcCommandTypeCounter(CommandID commandId, bool clearFlg = false, int countMsWait = -1)
        {
            // NPCのコマンドタイプ間インターバルリストに通常状態更新 
            CommandType commandType = MstCommandData.Instance.GetData(commandId).CommandType;
            // Both the command type and the NPC cool time are read from the same command master
            // entry.
            int coolTime = MstCommandData.Instance.GetData(commandId).NpcCommandTypeCoolTimeMs;
            if(clearFlg)
            {
                coolTime = 0;
            }
            else if(countMsWait >= 0)
            {
                // An explicit wait of 0 or more sets only this command's own type and ignores the
                // master cool time.
                mNpcCommandTypeCountdownMsHashList[commandType] = countMsWait;
            }
            else
            {
                // NORMAL and STRONG share one cool down. Example: using a NORMAL command whose NPC
                // cool time is 5000 sets both the NORMAL and the STRONG counters to 5000.
                if((commandType == CommandType.NORMAL) || (commandType == CommandType.STRONG))
                {
                    mNpcCommandTypeCountdownMsHashList[CommandType.NORMAL] = coolTime;
                    mNpcCommandTypeCountdownMsHashList[CommandType.STRONG] = coolTime;
                }
                else
                {
                    mNpcCommandTypeCountdownMsHashList[commandType] = coolTime;
                }	
            }
        }
        /// <summary>
        /// コマンドを使用するワンステップ.
        /// </summary>
        /// <param name="commandId">コマンドID.</param>
        /// <param name="coolTime">使用時に設定するクールタイム.</param>
        /// <returns></returns>
        public bool SetCommand(CommandID commandId, int coolTime, byte commandNumber = 0)
        {
            // A commandNumber of 0 takes the next number from mCommandNumberCount. Any other value
            // is used as given.
            if(commandNumber == 0)
            {
                commandNumber = mCommandNumberCount;
            }
            CommandStateSetData setData;
            // setData is a struct that has not been initialised, so each of its fields must be
            // assigned here before it is passed on.
            setData.commandNumber = commandNumber;
            setData.isReady = true;
            setData.commandId = commandId;
            setData.coolTime = coolTime;
            setData.dispNumber = 0;
            setData.isUse = true;
            int setNum;
            ReuseObject[] checkReuseArray = mCommandStateArray;
            // A non-negative result is the pool slot now holding this command, and it is listed. A
            // negative result, for example when all 50 slots are taken, returns false and leaves
            // the counter unchanged.
            setNum = SearchAndSet(checkReuseArray,setData);
            if(setNum >= 0)
            {
                // 空いていた
                // 展開していく
                mCommandStateList.Add(mCommandStateArray[setNum]);
                // The counter advances on every successful add, even when an explicit number was
                // given, so the next automatic number can skip a value.
                mCommandNumberCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// カウントダウン状態でのキャンセル処理.
        /// カウントダウン中の終了判定・値の設定.
        /// </summary>
        /// <returns></returns>
        public bool SetCancel()
        {
            bool returnFlg = false;
            // Cancel is accepted only before play starts: INIT, WAIT_START_QUEST, WAIT_JOIN_QUEST,
            // STANDBY or COUNTDOWN. Any later state returns false.
            if(MyState == TeamState.INIT)
            {
                returnFlg = true;
            }
            else if(MyState == TeamState.WAIT_START_QUEST)
            {
                returnFlg = true;
            }
            else if(MyState == TeamState.WAIT_JOIN_QUEST)
            {
                returnFlg = true;
            }
            else if(MyState == TeamState.STANDBY)
            {
                returnFlg = true;
            }
            else if(MyState == TeamState.COUNTDOWN)
            {
                returnFlg = true;
            }

            // キャンセル受け入れ体勢になっているか
            if(returnFlg)
            {
                // Once set, the flag freezes UpdateCountdown. In this class only Init clears it
                // again.
                mCancelFlg = true;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
