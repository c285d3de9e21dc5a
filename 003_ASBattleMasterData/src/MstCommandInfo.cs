/*
 * Holds one command's master settings as an immutable value. The constructor copies each argument
 * into a readonly field, and the getters only return those fields, so a value never changes after
 * it is built. The fields cover command identity and placement (ID, type, hit area, create area),
 * timings in milliseconds (activation wait, overall and per-command cool time, slow time), two
 * display flags, and six NPC execution settings that callers may leave out. Because it is a
 * struct, each copy is independent, and a default instance has zero for every number, false for
 * both flags and the zero value of each enum.
 */
namespace ASBattleMasterData
{
    /// <summary>
    /// コマンド情報
    /// </summary>
    public struct MstCommandInfo
    {
        #region メンバ変数
        /// <summary>
        /// コマンドＩＤ
        /// </summary>
        private readonly CommandID mCommandId;

        /// <summary>
        /// コマンド種別
        /// </summary>
        private readonly CommandType mCommandType;

        /// <summary>
        /// ヒット範囲(攻撃範囲用に使用)
        /// </summary>
        private readonly HitAreaType mHitAreaType;

        /// <summary>
        /// コマンド作成する位置ID(作成するディメンション、座標)
        /// </summary>
        private readonly CreateAreaType mCreateAreaType;

        /// <summary>
        /// コマンドアクティブまで何ミリ秒待つか
        /// </summary>
        private readonly int mActivateWaitTimeMs;

        /// <summary>
        /// 全体のクールタイム
        /// </summary>
        private readonly int mAllCoolTimeMs;

        /// <summary>
        /// クールタイム
        /// </summary>
        private readonly int mCoolTimeMs;

        /// <summary>
        /// スロー時間
        /// </summary>
        private readonly int mSlowTimeMs;

        /// <summary>
        /// 結果みるみる
        /// </summary>
        private readonly bool mLookResultFlg;

        /// <summary>
        /// 演出として攻撃判定を表示するか
        /// </summary>
        private readonly bool mDispHitAreaFlg;

        /// <summary>
        /// NPCのコマンド別のクールタイム
        /// </summary>
        private readonly int mNpcCommandTypeCoolTimeMs;

        /// <summary>
        /// NPCがその場で実行する確率
        /// </summary>
        private readonly int mNpcExecProbability;

        /// <summary>
        /// NPCが実行失敗時待ち時間
        /// </summary>
        private readonly int mNpcReExeWaitTimeMs;

        /// <summary>
        /// NPCの待ち時間下限
        /// </summary>
        private readonly int mNpcExecWaitLowLimitMs;

        /// <summary>
        /// NPCの待ち時間上限
        /// </summary>
        private readonly int mNpcExecWaitUpLimitMs;

        /// <summary>
        /// NPCの実行周期
        /// </summary>
        private readonly int mNpcExecWaitPeriod;

        #endregion

        #region Getter
        /// <summary>
        /// These are getters only. With readonly fields and no setters, anything that needs
        /// different values must build a new MstCommandInfo.
        /// </summary>
        public CommandID CommandId { get { return mCommandId; } }

        public CommandType CommandType { get { return mCommandType; } }

        public HitAreaType HitAreaType { get { return mHitAreaType; } }

        public CreateAreaType CreateAreaType { get { return mCreateAreaType; } }

        /// <summary>
        /// Like the other Ms-suffixed values, this is returned exactly as passed to the
        /// constructor, with no unit conversion or clamping here.
        /// </summary>
        public int ActivateWaitTimeMs { get { return mActivateWaitTimeMs; } }

        public int AllCoolTimeMs { get { return mAllCoolTimeMs; } }

        public int CoolTimeMs { get { return mCoolTimeMs; } }

        public int SlowTimeMs { get { return mSlowTimeMs; } }

        public bool IsLookResultFlg { get { return mLookResultFlg; } }

        public bool IsDispHitArea { get { return mDispHitAreaFlg; } }

        /// <summary>
        /// The six NPC getters return 0 for any constructor argument left at its default. A command
        /// built without NPC settings therefore reads as zero for each of them.
        /// </summary>
        public int NpcCommandTypeCoolTimeMs { get { return mNpcCommandTypeCoolTimeMs; } }

        /// <summary>
        /// This is stored as a plain int, and this struct gives it no scale or bounds.
        /// </summary>
        public int NpcExecProbability { get { return mNpcExecProbability; } }

        public int NpcReExeWaitTimeMs { get { return mNpcReExeWaitTimeMs; } }

        public int NpcExecWaitLowLimitMs { get { return mNpcExecWaitLowLimitMs; } }

        public int NpcExecWaitUpLimitMs { get { return mNpcExecWaitUpLimitMs; } }

        public int NpcExecWaitPeriod { get { return mNpcExecWaitPeriod; } }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="type">コマンドタイプ</param>
        /// <param name="hitType">ヒットタイプ</param>
        /// <param name="createType">作成場所</param>
        /// <param name="actWaitMs">アクティブ秒</param>
        /// <param name="allCoolMs">全体クールタイム</param>
        /// <param name="coolMs">クールタイム</param>
        /// <param name="slowTimeMs">スロー時間</param>
        /// <param name="lookResultFlg">結果をみるかどうか</param>
        /// <param name="dispHitAreaFlg">攻撃判定を表示するかどうか</param>
        /// <param name="npcCmdTypeCoolTimeMs"> NPCのコマンド別のクールタイム</param>
        /// <param name="npcExecProbability">NPCがその場で実行する確率</param>
        /// <param name="npcWaitTimeMs">NPCが実行失敗時待ち時間</param>
        /// <param name="npcExecLowLimitMs">NPCの待ち時間下限</param>
        /// <param name="npcExecUpperLimitMs">NPCの待ち時間上限</param>
        /// <param name="npcExecWaitPeriod">NPCの実行周期</param>
        public MstCommandInfo( 
            CommandID id, 
            CommandType type,
            HitAreaType hitType,
            CreateAreaType createType,
            int actWaitMs,
            int allCoolMs,
            int coolMs,
            int slowTimeMs,
            bool lookResultFlg,
            bool dispHitAreaFlg,
            int npcCmdTypeCoolTimeMs = 0,
            int npcExecProbability = 0,
            int npcWaitTimeMs = 0,
            int npcExecLowLimitMs = 0,
            int npcExecUpperLimitMs = 0,
            int npcExecWaitPeriod = 0
            )
        {
            // Every argument is stored as it is, with no range checks. A negative time, or a lower
            // wait limit above the upper one, comes out of the getters unchanged.
            this.mCommandId = id;
            this.mCommandType = type;
            this.mHitAreaType = hitType;
            this.mCreateAreaType = createType;
            this.mActivateWaitTimeMs = actWaitMs;
            this.mAllCoolTimeMs = allCoolMs;
            this.mCoolTimeMs = coolMs;
            this.mSlowTimeMs = slowTimeMs;
            this.mLookResultFlg = lookResultFlg;
            this.mDispHitAreaFlg = dispHitAreaFlg;
            this.mNpcCommandTypeCoolTimeMs = npcCmdTypeCoolTimeMs;
            this.mNpcExecProbability = npcExecProbability;
            // Parameter and field names differ here and below: npcWaitTimeMs feeds the
            // re-execution wait, and npcExecLowLimitMs and npcExecUpperLimitMs feed the lower and
            // upper wait limits.
            this.mNpcReExeWaitTimeMs = npcWaitTimeMs;
            this.mNpcExecWaitLowLimitMs = npcExecLowLimitMs;
            this.mNpcExecWaitUpLimitMs = npcExecUpperLimitMs;
            this.mNpcExecWaitPeriod = npcExecWaitPeriod;
        }
        #endregion
    }
}
