using System.Runtime.Serialization;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    ///CommandObjectSetData
    /// </summary>
    [DataContract]
    public struct CommandObjectSetData
    {
        /// <summary>
        /// commandObjectIndex
        /// </summary>
        [DataMember( Name = "idx" )]
        public uint commandObjectIndex;

        /// <summary>
        /// commandObjectId
        /// </summary>
        [DataMember( Name = "id" )]
        public ASBattleMasterData.CommandObjectID commandObjectId;

        /// <summary>
        /// position
        /// </summary>
        [DataMember( Name = "p" )]
        public Vector3 position;

        /// <summary>
        /// scale
        /// </summary>
        public Vector3 scale;

        /// <summary>
        /// rotate
        /// </summary>
        [DataMember( Name = "r" )]
        public Vector3 rotate;

        /// <summary>
        /// collisionPosition
        /// </summary>
        public Vector3 collisionPosition;

        /// <summary>
        /// collisionScale
        /// </summary>
        public Vector3 collisionScale;

        /// <summary>
        /// collisionRotate
        /// </summary>
        public Vector3 collisionRotate;

        /// <summary>
        /// massRate
        /// </summary>
        public float massRate;

        /// <summary>
        /// activateData
        /// </summary>
        public ActivateBaseData activateData;

        /// <summary>
        /// moveData
        /// </summary>
        public MoveBaseData moveData;

        /// <summary>
        /// teamId
        /// </summary>
        public ulong teamId;

        /// <summary>
        /// userId
        /// </summary>
        public ulong userId;

        /// <summary>
        /// targetTeamId
        /// </summary>
        public ulong targetTeamId;

        /// <summary>
        /// commandObjData
        /// </summary>
        public object commandObjData;
    }

    /// <summary>
    /// Unlike CommandObjectSetData, this struct carries no DataContract, so DataContractSerializer
    /// cannot use it as written; any change here must match the custom sync code that reads it.
    /// </summary>
    public struct CommandReservationSetData
    {
        public uint commandReservationIndex;
        public ASBattleMasterData.CommandID commandId;
        /// <summary>
        /// One byte limits command slots per player to 0-255; SystemCommandNumber reserves 100 and
        /// above for system commands, so player commands should stay below 100.
        /// </summary>
        public byte commandNumber;
        public ulong userId;
        public ulong teamId;
        public ulong targetTeamId;
        /// <summary>
        /// Signed milliseconds, so a countdown that has run out can go below zero instead of
        /// wrapping.
        /// </summary>
        public int countTimeMs;
        public bool lookResultFlg;
        public float param1;
        public float param2;
        public float addHitAreaX;
        public bool dispFlg;
        /// <summary>
        /// One byte, so a repeat count above 255 wraps to a small number.
        /// </summary>
        public byte repeatCount;
    }

    public struct CommandSortInfo
    {
		/// <summary>
		/// Plain numeric copy of commandId, kept beside the enum so a receiver that only knows the
		/// number can still match the command.
		/// </summary>
		public uint intCommandId;
        public ASBattleMasterData.CommandID commandId;
        public ASBattleMasterData.CommandType commandType;
        /// <summary>
        /// One byte, so at most 256 display slots can be addressed.
        /// </summary>
        public byte dispNum;
        public bool useFlg;
    }

    public struct CommandStateSetData
    {
        public byte commandNumber;
        public byte dispNumber;
        public ASBattleMasterData.CommandID commandId;
        /// <summary>
        /// Signed, so cool time can count past zero without wrapping.
        /// </summary>
        public int coolTime;
        public bool isReady;
        public bool isUse;
    }

    public struct CreateHitArea
    {
        public Vector3 position;
        public Vector3 range;
    }

    /// <summary>
    /// 当たり判定発生種別
    /// </summary>
    public enum DamageType
    {
		/// <summary>
		/// No explicit values, so these are 0 to 3 in order; inserting a member in the middle
		/// changes the meaning of every later value already stored or sent.
		/// </summary>
		UNIQUE,
		RATE,
		NORMAL_ATTACK,
        DIRECT,
    }

    /// <summary>
    /// 与えるダメージ計算に使用するパラメータ
    /// </summary>
    public struct DamageParameters
    {
		/// <summary>
		/// The rate and unique damage kinds read different fields here, so fields unused by the
		/// chosen damageType can stay at their defaults.
		/// </summary>
		public float damageFactor;
		public float baseDamage;
        public Vector3 damageVector;
		/// <summary>
		/// ushort caps the stop count at 65535.
		/// </summary>
		public ushort damageStopCount;
		public float damageBrake;
		public float penetration;
		public DamageType damageType;
		/// <summary>
		/// One byte, so a hit count above 255 wraps.
		/// </summary>
		public byte hitCount;
	}

    public struct DispHitArea
    {
        public Vector3 position;
        public Vector3 range;
        public Vector3 rotate;
        public ASBattleMasterData.HitShape shape;
    }

    public struct DungeonSetData
    {
        public uint dungeonKind;
        public uint terrainId;
        /// <summary>
        /// Can be null on a struct default; readers must handle a missing string before parsing it.
        /// </summary>
        public string fileDataString;
    }

    /// <summary>
    /// エフェクトビットフラグ
    /// </summary>
    public enum EffectBitFlg : ushort
    {
        /// <summary>
        /// Every value is a distinct power of two so several flags can be OR'ed into one mask; a
        /// new flag must take an unused bit, the next being 16384.
        /// </summary>
        SHIELD = 1,  //シールド
        INVINSIBLE = 2,  //自分から攻撃
        PARALYSIS = 4,  //麻痺
        POISON = 8,  //毒
        ICECRACK = 16,  //凍結
        COPY = 32,  //コピー
        /// <summary>
        /// Despite the EFFECTIVE prefix, the original comments mark these three as immunities
        /// rather than the status itself.
        /// </summary>
        EFFECTIVE_POISON = 64,  //毒無効
        EFFECTIVE_PARALYSIS = 128,  //麻痺無効
        EFFECTIVE_ICERACK = 256,  //凍結無効
        CRITICAL = 512,  //クリティカル
        INVALID_DAMAGE_VEC = 1024,  //受けるダメージ方向無効
        MISS = 2048,  //ミス
        BREAK_GUARD = 4096,  //ガードブレイク
        /// <summary>
        /// The enum is ushort but the effectBitArray fields that hold these masks are ulong, so
        /// bits above 15 are free in the fields yet cannot be named here.
        /// </summary>
        DAMAGE_ZERO = 8192,  //ダメージなし
    }

    public struct EffectGroupExclusive
    {
        public ASBattleMasterData.EffectGroupID groupId;
        public ASBattleMasterData.EffectID id;
    }

    /// <summary>
    /// エフェクトミックス効果クラス
    /// </summary>
    public struct EffectMixGive
    {
		/// <summary>
		/// Rates here are merged from several effects, so defaults of zero must mean "no change" to
		/// any code that combines them.
		/// </summary>
		public float attackParamUpRate;
		public float attackParamDownRate;
		public float damageUpRate;
		public float damageDownRate;
        /// <summary>
        /// ダメージ発生方向に対して真横から受けるダメージのみを無効化にする。斜めから受けるダメージは無効化できない
        /// </summary>
        public float damageVecCutRate;
		public float healPowerUp;
		public float attackBoostPowerUp;
		public float shieldDamageCutRateDown;

		public bool invalidAttack;
		public bool invalidReceiveDamageCut;
		public bool reverseAttackParam;
		public bool targetEffectFlg;
		/// <summary>
		/// Holds EffectBitFlg values OR'ed together; for example SHIELD|CRITICAL gives 1 + 512 =
		/// 513.
		/// </summary>
		public ulong effectBitArray;
	}

    /// <summary>
    /// エフェクトミックス移動用
    /// </summary>
    public struct EffectMixMove
    {
		//加速度
		public double addAccel;
		//停止制御力
		public double brakePower;
		//減衰率
		public double mulAttenuationRate;
		//ダメージ停止制御以外有効にする
		public bool damageStopFlg;
	}

    /// <summary>
    /// エフェクト効果クラス(状態異常耐性)
    /// </summary>
    public struct EffectMixResist
    {
		/// <summary>
		/// Resists for sleep, fear, floors and mines exist here without a matching EffectBitFlg
		/// bit.
		/// </summary>
		public float paralysisResist;
		public float poisonResist;
		public float iceCrackResist;
		public float sleepResist;
		public float fearResist;
		public float damageFloorResist;
		public float landMineResist;
		public float airMineResist;
	}

    /// <summary>
    /// エフェクトミックス当たり判定拡大
    /// </summary>
    public struct EffectMixScale
    {
        /// <summary>
        /// Add and subtract are kept apart so a grow and a shrink effect can both apply and be
        /// netted by the reader.
        /// </summary>
        public float addHitScaleX;
        public float subHitScaleX;
	}

    /// <summary>
    /// エフェクト効果クラス
    /// </summary>
    public struct EffectParameters
    {
		/// <summary>
		/// Up and down values are kept apart rather than netted, so opposing effects can each be
		/// removed on their own.
		/// </summary>
		public float strAttackUp;
		public float strAttackDown;
		public float inteAttackUp;
		public float inteAttackDown;
		public float strDefenseUp;
		public float inteDefenseUp;
		public float strDefenseDown;
		public float inteDefenseDown;
        /// <summary>
        /// 宝箱系統以外から受けるダメージの割合軽減
        /// </summary>
        public float treasureDamageCutRate;
        /// <summary>
        /// ダメージ発生方向に対して真横から受けるダメージのみを無効化にする。斜めから受けるダメージは無効化できない
        /// </summary>
        public float damageVecCutRate;
		public bool invincible;
		/// <summary>
		/// Same layout as EffectMixGive.effectBitArray, a mask of EffectBitFlg values.
		/// </summary>
		public ulong effectBitArray;
	}

    /// <summary>
    /// エフェクトセットデータクラス
    /// </summary>
    public struct EffectSetData
    {
		public uint effectIndex;
		public ASBattleMasterData.EffectGroupID effectGroupId;
		public ASBattleMasterData.EffectID effectId;
		public ulong userId;
		public ulong targetTeamId;
		public ulong setTeamId;
		public ulong setUserId;
		public byte abilityNumber;
		/// <summary>
		/// Index of another effect this one depends on; the index space is the same as effectIndex.
		/// </summary>
		public uint refEffectIndex;
        //僕としてのエフェクト取得かそうじゃないのか
        public bool hideFlg;
		/// <summary>
		/// Signed milliseconds, so an expired effect can show a negative count.
		/// </summary>
		public int countdownMs;
        //パッシブかノンパッシブか
        public bool passiveFlg;
		//汎用数値１：使わない時はPROTOCOL_FLOAT_NULL指定
		public float param1;
		//汎用数値２:使わない時はPROTOCOL_FLOAT_NULL指定
		public float param2;
	}

    /// <summary>
    /// ゲームコントローラーセットデータクラス
    /// </summary>
    public struct GameCtrlSetData
    {
        public bool debugFlg;
        public bool serverFlg;
        public LogLevel logLevel;
        public bool isReplay;
        /// <summary>
        /// Starting frame total; with isReplay a game resumes from this count instead of zero.
        /// </summary>
        public uint startFrameMoveCountTotal;
    }

    public enum GameCtrlState : byte
    {
        /// <summary>
        /// Values leave gaps of ten so new states can be inserted between them without renumbering.
        /// </summary>
        INIT = 0,
        WAIT = 10,
        IDLE = 20,
        END = 30,
    }
    /// <summary>
    /// ゲームの時間クラス
    /// </summary>
    public struct GameCtrlTime
    {
        /// <summary>
        /// With moveCount, the in-game time is moveCount times intervalMs; for example 30 updates
        /// at 33 ms give 990 ms.
        /// </summary>
        public int intervalMs;
        public int moveCount;
        //ServerUpdate数から計算したゲーム内での進んだ時間
        public int countMs;
        //通信取りこぼしでアップデート回数・取得回数が足りなくてスローになった時の時間
        public int countMsSlow;
        //ループ動かさない
        public bool notLoop;
        //ゲーム進行ループが１回の呼び出しで何回走るか
        public int addLoopCnt;
        //ポーズボタン解除時エラー回避のためのゲーム進行時間の同期猶予用
        public int returnIntervalMs;
        /// <summary>
        /// Same flag as TimeLog.isAdjusting, true while the game clock is being brought back into
        /// step with the server.
        /// </summary>
        public bool isAdjusting;
    }

    /// <summary>
    /// ゲーム用パラメーターセットデータクラス
    /// </summary>
    public struct GameParametersSetData
    {
        public bool debugFlg;
        public bool serverFlg;
    }

    public enum GoalProgressState : byte
    {
        /// <summary>
        /// No explicit values, so these run 0 to 5 in order; appending is the only change that
        /// keeps stored values valid.
        /// </summary>
        NONE,
        STOP,
        WAIT,
        REACTION,
        STOP2,
        END,
    }

    public struct HitAreaSetData
    {
        /// <summary>
        /// One byte, so hit areas can be grouped into at most 256 groups.
        /// </summary>
        public byte groupNumber;
        public ASBattleMasterData.HitShape shape;
        public Vector3 position;
        public Vector3 range;
        public ulong targetTeamId;
    }

	/// <summary>
	/// ゲームの同期を行うインターフェース
	/// </summary>
    public interface IGameSync
	{
		/// <summary>
		/// Returns the index where reading stopped so several objects can be read from one buffer
		/// in turn; successFlg reports whether the read succeeded.
		/// </summary>
		int DeserializeGameSync( byte[] byteArray, int readStartIndexNum, out bool successFlg, bool syncAllFlg );

		/// <summary>
		/// syncAllFlg must match the flag used on the deserialize side, or the reader will expect a
		/// different layout.
		/// </summary>
		byte[] SerializeGameSync( bool syncAllFlg );
	}

    /// <summary>
    /// ログ出力する際のレベルを設定
    /// (Java / Android基準　V=VERBOSE, D=DEBUG, ILECF)
    /// </summary>
    public enum LogLevel : byte
    {
        /// <summary>
        /// NONE is 255, the top of the byte range, so it sorts above FATAL; a level check of "at or
        /// above" treats NONE as the highest level.
        /// </summary>
        NONE  = 255,
        DEBUG = 1,    //System.out.println()
        INFO = 2,    //System.out.println()
        WARN = 3,    //System.out.println()
        ERROR = 4,    // System.err.println()
        FATAL = 5,    //System.err.println() & 強制終了
        /// <summary>
        /// TRACE and ALL take the free VERBOSE slot below DEBUG (ALL lets everything through),
        /// INFOMATION and NORMAL are INFO.
        /// </summary>
        TRACE = 0,
        ALL = 0,
        INFOMATION = INFO,
        NORMAL = INFO,
    }

    /// <summary>
    /// MiniTreasureData
    /// </summary>
    public struct MiniTreasureData
    {
        public MiniTreasureID miniTreasureId;
        public byte miniTreasureIndex;
    }

    /// <summary>
    /// MiniTreasureID
    /// </summary>
    public enum MiniTreasureID : byte
    {
        /// <summary>
        /// Zero is NONE, so a default MiniTreasureData means no mini treasure.
        /// </summary>
        NONE     = 0,
		MINI_TRE_1  = 1,
        MINI_TRE_2  = 2,
        MINI_TRE_3  = 3,
        MINI_TRE_4  = 4,
    }

    /// <summary>
    /// ミッションの条件
    /// </summary>
    public enum MissionKind : ushort
    {
		NONE = 0,

		/// <summary>
		/// Values are ushort and sent as the raw number in MissionSetData.mKind, so existing
		/// numbers must not change.
		/// </summary>
		ATTACK_OR_MORE					= 1,	    //ある特定数以上の攻撃を実行する
		SUCCESS_ATTACK_AND_MORE			= 2,		//ある特定数以上の攻撃を命中させる

		SHIELD_AND_MORE					= 3,		//ある特定数以上の防御を実行する
		SUCCESS_SHIELD_AND_MORE			= 4,		//ある特定数以上の防御を成功させる

		SHIELD_BREAK_AND_MORE			= 5,		//ある特定数以上のシールド破壊を実行する
		SUCCESS_SHIELD_BREAK_AND_MORE	= 6,		//ある特定数以上のシールド破壊を命中させる

		UNIQUE_COMMAND_AND_MORE			= 7,		//ある特定数以上の固有技を実行する

		GIVE_DAMAGE_AND_MORE			= 8,		//ある特定数以上のダメージを相手に与える
		RECEIVE_DAMAGE_AND_LESS_GOAL		        = 9,		//敵から受けるダメージがある特定数以下でゴールする
        GIMMICK_CORRESPONDENCE_AND_MORE =10,  //敵ギミック対応 以上のコマンドを実行する

        FIRST_GOAL = 11,              //最初にゴールする
        TREASURE_GOAL = 12,           //宝箱の持った状態でゴールする
        GET_MVP = 13,                 //ミッションをする上でもっとも優秀なプレイをする（今回はゴールしやすい条件のとも優秀）


        REMAINING_HP_AND_MORE_GORL = 14,
        RETIRE_AND_LESS_GORL = 15,

        TREASURE_AND_FIRST_GORL = 16,      //宝箱の持った状態で最初にゴールする
        TREASURE_AND_MVP_GORL  = 17,           //ミッションをする上でもっとも優秀なプレイをし、かつ宝箱を持った状態でゴールする（今回はゴールしやすい条件のとも優秀）
        MVP_AND_FIRST_GORL        = 18,            //ミッションをする上でもっとも優秀なプレイをし、かつ最初にゴールする

		ATTACK_AND_LESS_AND_TREASURE_GORL = 19 ,		//ある特定数以下の攻撃を実行し、かつ宝箱を持った状態でゴールする

        ENEMY_RETIRE_AND_MORE = 20,  //自分以外のプレイヤーの誰かが既定数以上で離脱していたら達成

        NEVER_DEPRIVED_TREASURE_GORL = 21,   //宝箱を奪われずに達成（NPC宝箱未実装につき敵宝箱限定）
    }

    /// <summary>
    /// ミッション同期用：ミッションのセットデータクラス
    /// </summary>
    public struct MissionSetData
    {
        public uint mId;
		public string mName;
        /// <summary>
        /// Raw MissionKind value carried as ushort; an unknown number still deserializes and must
        /// be checked by the reader.
        /// </summary>
        public ushort mKind;
        /// <summary>
        /// Threshold for the mission's count; for the AND_LESS kinds it is an upper bound, for
        /// AND_MORE a lower bound.
        /// </summary>
        public int mCount;
        public uint rewardKind;
        public uint rewardId;
		public int rewardCount;
	}

    /// <summary>
    /// ミッション達成度
    /// </summary>
    public enum MissionState
    {
		NOT_ACHIEVED = 0,	// 未達成
		ACHIEVEMENT	= 1,	// 達成
		FAILED		= 2,	// 失敗
	}

    /// <summary>
    /// 移動方法の列挙子
    /// </summary>
    public enum MoveType : ushort
    {
        NONE = 0,

        //移動アビリティ
        //直線移動アビリティ
        VEHICLE = 1, //自機
        /// <summary>
        /// Gap after VEHICLE leaves room for more vehicle kinds before the ability moves starting
        /// at 10.
        /// </summary>
        ONE_TARGET_STRAIGHT_LINE = 10,
        FIRST_MOVE = 11,
        IMPACT_MOVE = 12,
        TARGET_PARABOLA = 13,
        FOCUS = 14,
    }

    /// <summary>
    /// １軸の範囲
    /// </summary>
    public struct OneAxisRange
    {
		/// <summary>
		/// Both bounds are doubles; nothing here keeps min at or below max.
		/// </summary>
		public double min;
		public double max;
	}

    /// <summary>
    /// 処理の流れが「送信 -> 成果物の送信 -> 受信」になるのでそう動くパケットをリストアップ
    /// </summary>
    public enum OperationGameCode : uint
    {
        /// <summary>
        /// These codes share the values of OperationCodeRoomCommand only in name; the numbers
        /// differ, so the two enums must not be cast into each other.
        /// </summary>
        NONE = 0,
        SYNC = 1,
        USE_COMMAND = 10,
        ACTIVATE_COMMAND = 11,
        COMMAND_RESULT = 12,
        USE_PHRASE = 13,
        ACTIVATE_COMMAND_OBJECT = 14,
        COMMAND_OBJECT_RESULT = 15,
        CHANGE_PLAYMODE = 16,
        CHANGE_TUTORIAL_STATE = 17,
		EFFECT = 18,
        COMMAND_OBJECT_REMOVE = 19,
        SEND_REMATCH_STATE = 20,
        BATTLE_WIN = 21,
        JOIN_WAIT = 22,
    }

    /// <summary>
    /// パラメータの種類
    /// </summary>
    public enum ParamKind : byte
    {
		/// <summary>
		/// Order fixes the numbers 0 to 2; HP must stay first as the zero value.
		/// </summary>
		HP,
		ATTACK,
		DEFENCE,
	}

    /// <summary>
    /// パラメータタイプ種別
    /// </summary>
    public enum ParameterType : byte
    {
        /// <summary>
        /// NONE is zero so a default PlayerSetData.paramType means no type; the rest follow as 1 to
        /// 4.
        /// </summary>
        NONE = 0,
        ATTACK,
        BASIC,
        SUPPORT,
        DEFENSE,
    }

    /// <summary>
    /// PhraseSetData
    /// </summary>
    public struct PhraseSetData
    {
        /// <summary>
        /// phraseNumber
        /// </summary>
        public byte phraseNumber;

        /// <summary>
        /// phraseString
        /// </summary>
        public string phraseString;
    }

    /// <summary>
    /// プレイヤーセットデータクラス
    /// </summary>
    public struct PlayerSetData
    {
		public ulong userId;
		public ulong uniqueUserId;
        public uint enemyId;
		public string name;
		public byte iconId;
        public byte badgeClass;
        public byte badgeRanking;
        public byte number;
        public PlayerType playerType;
        public Playmode playmode;
        public uint unitId;
        public ushort avatarNo;
        public byte level;
        public float hp;
        public float atk;
        public float def;
        public byte attrKind;
        /// <summary>
        /// Raw ParameterType value held as a byte.
        /// </summary>
        public byte paramType;
        /// <summary>
        /// コマンド情報
        /// </summary>
        public CommandSortInfo[] commandArray;
		/// <summary>
		/// Arrays on a struct are null by default, so readers must treat a null array like an empty
		/// one.
		/// </summary>
		public uint[] abilityIdArray;

        public PhraseSetData[] phraseDataArray;

		public MissionSetData[] missionDataArray;
	}

    /// <summary>
    /// プレイヤーの秘匿情報
    /// </summary>
    public enum PlayerType
    {
        NONE = 0,
        MAIN = 1,
        SUB = 2,
        NPC = 3,
        // 005 reads a user's own player (result list, rematch, name) as Player/User: the MAIN.
        Player = MAIN, User = MAIN, WatchGame = 6, player = 7
    }

    public enum Playmode
    {
        NONE = 0,
        MANUAL = 1,
        AUTO = 2,
        NPC = 3,
    }

    /// <summary>
    /// コマンド同期用　コマンド削除条件
    /// </summary>
    public enum RemoveCondition
    {
        NONE = 0,

        //実行
        EXECUTION = 1,
        //キャンセル
        CANCELLATION = 2,
        //プレイチーム外
        NOT_PLAY_TEAM = 3,
        //タイムアウト
        TIMEOUT = 4,
        //ぶれーく
        BREAK = 5,
        ALL_PLAYER = 6, Command = 7, MoveCount = 8, FirstPass = 9, Constant = 10
    }

    /// <summary>
    /// RemoveEffectInfo
    /// </summary>
    public struct RemoveEffectInfo
    {
        public uint effectIndex;
        public eRemoveType removeType;
    }

    /// <summary>
    /// 処理責任から受け取る情報
    /// </summary>
    public struct ResultEffectInfo
    {
        public ulong teamId;
        public EffectData effectData;
    }

    public struct ResultPhraseData
    {
        public ASClientOperations.Room.RequestEvent.PhraseType type;
        public string message;
        public ASBattleMasterData.CommandID cmdId;
        public ulong userId;
    }

    /// <summary>
    /// 処理責任から受け取る情報
    /// </summary>
    public struct ResultVectorInfo
    {
        public ulong teamId;
        public Vector3 damageVec;
    }

    /// <summary>
    /// 解放フラグ
    /// </summary>
    public enum ReuseState : byte
    {
		/// <summary>
		/// Gaps of ten leave room for states between these values.
		/// </summary>
		NONE = 0,
		INIT = 10,
		IDLE = 20,
	}

    public struct SimpleLogManagerSetData
    {
        public LogLevel logLevel;
    }

    /// <summary>
    /// システムコマンド用のコマンドナンバー
    /// </summary>
    public enum SystemCommandNumber : byte
    {
        /// <summary>
        /// System command numbers start at 100, above the numbers used for player command slots, so
        /// both can share the one-byte commandNumber field.
        /// </summary>
        NONE = 100,
        SYSTEM_MINI_DASH = 101
    }

    /// <summary>
    /// TeamSetData
    /// </summary>
    public struct TeamSetData
    {
        public uint enemySetId;
        public ulong teamId;
        public TeamType teamType;
        public ulong leaderUserId;
        public VehicleSetData vehicleData;
        public PlayerSetData[] players;
        /// <summary>
        /// Holds a TeamState value, despite the name.
        /// </summary>
        public TeamState deadType;
        public bool isMaxDamage;
        public bool isLargestShield;
        /// <summary>
        /// One byte caps the win count at 255.
        /// </summary>
        public byte maxWinCount;
    }

    /// <summary>
    /// チーム状態
    /// </summary>
    public enum TeamState : byte
    {
        /// <summary>
        /// Values are gapped so new states fit between them; END at 200 stays the highest.
        /// </summary>
        INIT = 0,
        WAIT_START_QUEST = 10,
        STANDBY = 15,
        COUNTDOWN = 20,
        WAIT_JOIN_QUEST = 50,
        PLAY_QUEST = 60,
        WATCHER = 70,
        GOAL = 100,
        CLEAR = 110,
        RESTARTING = 140,
        RETIRE = 150,
        LEAVE = 160,
        BATTLE_WIN = 170,
        JOIN_WAIT = 180,

        END = 200,
        // Names 005 reads for the states above: the join after the countdown, a tournament win
        // from standby, the restart, goal and retire that stop the commands, the tournament's
        // winner waiting while a joining team counts down, its teams waiting for a partner, and
        // the goal from which markers hide.
        CountdownAndJoin = WAIT_JOIN_QUEST, Finish = BATTLE_WIN, Death = RESTARTING, EscapeSuccess = GOAL, EscapeGameOver = RETIRE,
        MAX_WIN = JOIN_WAIT, GAME_WIN = COUNTDOWN, WaitOtherPlayerJoin = STANDBY, Finishing = GOAL,
        NONE = 201, Invalid = 202, SELECTED = 208
    }

    /// <summary>
    /// チーム種別
    /// </summary>
    public enum TeamType : uint
    {
		NONE = 0,
		PLAYER = 1,
		MOB = 2,
		BOSS = 3,
		NPC = 4,
		// Names 005 reads for the types above (TeamCtrl.Set assigns only these): a user's team,
		// the AI teams that 002 treats like players, and the mobs with enemy icons (START_P2 among
		// them: BattlePlayer loads their riders' models as a user's, as the tutorial's enemy needs).
		USER_TEAM = PLAYER, Human = PLAYER, TEAM_1 = PLAYER, START_P1 = PLAYER, START_P2 = MOB, Reference = NPC, Virtual = NPC, Enemy = MOB, TEAM_2 = MOB,
		INITIAL_BENEFITS = 7, RIGHT = 8, Snipe = 12
	}

    /// <summary>
    /// TimeLog
    /// </summary>
    public struct TimeLog
    {
        public uint realTimeCountTotal;
        public uint moveCountTotal;
        public bool isAdjusting;
        /// <summary>
        /// Signed because the server frame total can be ahead of or behind the local one.
        /// </summary>
        public int diffMoveCountTotal;
    }

    /// <summary>
    /// 宝箱セットデータクラス
    /// </summary>
    public struct TreasureSetData
    {
		/// <summary>
		/// Team id of the owner; 0 matches a default struct, so readers should not treat 0 as a
		/// real team.
		/// </summary>
		public ulong ownerTeamId;
		public int maxHp;
		/// <summary>
		/// Raw TreasureType value held as a byte.
		/// </summary>
		public byte type;
	}

    /// <summary>
    /// 宝箱の状態の列挙子
    /// </summary>
    public enum TreasureState : byte
    {
		NONE = 0,
		WAIT = 1,
	}

    /// <summary>
    /// 種類
    /// </summary>
    public enum TreasureType : byte
    {
		NORMAL = 0,
		RARE = 1,
    }

    /// <summary>
    /// VehicleSetData
    /// </summary>
    [DataContract]
    public struct VehicleSetData
    {
        /// <summary>
        /// vehicleId
        /// </summary>
        public uint vehicleId;

        /// <summary>
        /// HP
        /// </summary>
        public int hp;

        /// <summary>
        /// abilityID
        /// </summary>
        public uint abilityId;

        /// <summary>
        /// aviatarNo
        /// </summary>
        public ushort avatarNo;
    }

    /// <summary>
    /// 当たり判定Z座標の行番号指示用
    /// </summary>
    public enum ZLineId : byte
    {
        /// <summary>
        /// No explicit values: Z_PLUS is 0, Z_ZERO 1, Z_MINUS 2, used as row numbers, so the order
        /// must not change.
        /// </summary>
        Z_PLUS,  //Z＋
        Z_ZERO,  //Z０
        Z_MINUS,  //Z−
    }

    /// <summary>
    /// 難易度の列挙子
    /// </summary>
    public enum eDIFFICULTY : byte
    {
        NONE = 0,
        EASY,
        NORMAL,
        HARD,
        EXPERT,
    }

    /// <summary>
    /// 回復種類
    /// </summary>
    public enum eRecoveryType
    {
		NONE = 0,
		//風船から回復状態
		BALLOON,
		//文字から回復状態
		TEXT,
	}

    /// <summary>
    /// 消去種類
    /// </summary>
    public enum eRemoveType
    {
		NONE = 0,
		/// <summary>
		/// Natural, forced and on-activation removal follow NONE as 1 to 3.
		/// </summary>
		NATURE,
		FORCE,
        ACTIVATE
	}

    /// <summary>
    /// 地形の判定用地形タイプの列挙子
    /// </summary>
    public enum eTerrainCheckType
    {
		/// <summary>
		/// Zero checks all terrain, so a default value checks everything.
		/// </summary>
		CHECK_ALL = 0,
		CHECK_V1LIST,
		CHECK_V2LIST
	}

    /// <summary>
    /// 発生種類
    /// </summary>
    public enum eTriggerType
    {
		/// <summary>
		/// Values are implicit from 1 to 9; only appending keeps them stable.
		/// </summary>
		NONE = 0,
		COMMAND_RESULT,
		COMMAND_OBJECT_RESULT,
		RESTART,
		GET_TREASURE,
		DISTANCE,
		START,
		MONITORING,
		REPEAT_EFFECT,
		NO_WAIT
	}
}
