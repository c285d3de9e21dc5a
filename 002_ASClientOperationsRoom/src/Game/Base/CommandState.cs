/*
 * Tracks one battle command: its identifiers, whether it may be used, and two millisecond
 * countdowns, one until it can be reused and one until it can be selected. Set fills it from
 * CommandStateSetData and the master command table. Countdown drains both counters by a given
 * number of milliseconds, and UseCommand restarts the reuse countdown. The two Get methods copy
 * parts of the state into event messages. Init clears everything when the object is recycled,
 * while Set, Release and Init pass through to ReuseObject.
 */
namespace ASClientOperations.Room.Game.Base
{
    /// <summary>指示クラス</summary>
    public class CommandState : Base.ReuseObject
    {
        /// <summary>システム使用のコマンドであるとみなす数字</summary>
        public static readonly byte SYSTEM_COMMAND = 100;

        /// <summary>指示番号</summary>
        private byte mCommandNumber = 0;
        public byte CommandNumber
        {
            get { return this.mCommandNumber; }
        }

        private byte mDispNumber;

        /// <summary>表示番号</summary>
        public byte DispNumber
        {
            get { return this.mDispNumber; }
        }

        /// <summary>指示ID</summary>
        private ASBattleMasterData.CommandID mCommandId;

        public ASBattleMasterData.CommandID CommandId
        {
            get { return this.mCommandId; }
        }

        /// <summary>指示の種類</summary>
        private ASBattleMasterData.CommandType mCommandType;

        public ASBattleMasterData.CommandType CommandType
        {
            get { return this.mCommandType; }
        }

        /// <summary>使用可能か</summary>
        private bool mIsUse;

        /// <summary>使用可能か</summary>
        public bool IsUse { get { return this.mIsUse; } }

        /// <summary>使用可能か</summary>
        public bool IsReady
        {
            get
            {
                // The command is ready when the reuse counter is zero or below; Countdown clamps
                // it at 0, so after draining it reads exactly 0.
                if (mReuseCounterMs <= 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>選択可能になるまで待機中か</summary>
        public bool IsWait
       {
           get
           {
               // Countdown does not clamp the wait counter, so it can go negative; any value at or
               // below 0 means waiting is over.
               if (mWaitCounterMs <= 0)
               {
                    return false;
               }
                return true;
           }
       }

        /// <summary>指示のリキャストタイム(ms)</summary>
        private int mCoolTimeMs = 0;

        /// <summary>指示のリキャストタイム(ms)</summary>
        public int CoolTimeMs
        {
            get { return this.mCoolTimeMs; }
        }
        /// <summary>再使用可能までのインターバル</summary>
        public int mReuseCounterMs = 0;
        /// <summary>再使用可能までのインターバル</summary>
        public int ReuseCounterMs
        {
            get { return this.mReuseCounterMs; }
        }

        /// <summary>選択可能までのインターバル</summary>
        public int mWaitCounterMs = 0;

        /// <summary>表示効果を今も受けているか</summary>
        public bool mIsUseEffective = false;

        public CommandState(){}

        public override void Init()
        {
            // An object already in the INIT state is left untouched, so a repeated Init neither
            // resets the fields again nor re-runs base.Init.
            if (base.ReuseState == ReuseState.INIT)
            {
                return;
            }

            this.mCommandNumber = 0;
            this.mDispNumber = 0;
            this.mCommandId = 0;
            this.mCommandType = 0;
            this.mCoolTimeMs = 0;
            this.mReuseCounterMs = 0;
            this.mWaitCounterMs = 0;
            this.mIsUseEffective = false;
            this.mIsUse = false;

            base.Init();
        }

        public override bool Set(object value = null)
        {
            // Null yields false and leaves the fields unchanged; a non-null value of any other
            // type throws InvalidCastException at the cast below.
            if (value == null)
            {
                return false;
            }

            //  データを持ちこむ
            CommandStateSetData setData = (CommandStateSetData)value;

            this.mCommandNumber = setData.commandNumber;
            this.mDispNumber = setData.dispNumber;
            this.mCommandId = setData.commandId;
            this.mIsUse = setData.isUse;
            this.mCoolTimeMs = setData.coolTime;
            // The command type is not carried in the set data; it is looked up from the master
            // command table by commandId, so it always follows the master data for that id.
            this.mCommandType = ASBattleMasterData.MstCommandData.Instance.GetData(setData.commandId).CommandType;

            //準備が出来ている状態で作られたならば再使用カウンターは0
            if (setData.isReady)
            {
                this.mReuseCounterMs = 0;
            }
			//準備が出来ていない状態で作られたならばフルのカウンター
            else
            {
                // Example: coolTime 3000 with isReady false starts the counter at 3000, so IsReady
                // stays false until 3000 ms have been counted down.
                this.mReuseCounterMs = this.mCoolTimeMs;
            }

            base.Set();

            return true;
        }

        public override void Release()
        {
            base.Release();
        }


        /// <summary>Countdownの処理</summary>
        /// <param name="countMs">countdownするミリ秒数</param>
        public void Countdown(int countMs)
        {
            //再使用可能へのカウンター消化
            if (this.mReuseCounterMs > 0)
            {
                // Example: a counter of 200 with countMs 500 gives -300, which is then clamped to
                // 0, so the reported reuse time does not drop below zero here.
                this.mReuseCounterMs -= countMs;
                //カウンターが0以下は0にしておく
                if (this.mReuseCounterMs <= 0)
                {
                    this.mReuseCounterMs = 0;
                }
            }
            //選択可能へのカウンター消化
            if (this.mWaitCounterMs > 0)
            {
                this.mWaitCounterMs -= countMs;
            }
        }

        /// <summary>コマンドを使用したことを表す(リキャスト時間設定)</summary>
        public void UseCommand(int coolTimeMs = -1)
        {
            // Any negative argument, including the default -1, restarts the full configured cool
            // time; 0 or a positive value overrides it for this use only, and 0 leaves the command
            // ready at once.
            if (coolTimeMs <= -1)
            {
                this.mReuseCounterMs = this.mCoolTimeMs;
            }
            else
            {
                this.mReuseCounterMs = coolTimeMs;
            }
        }

        /// <summary>Event通信クラスに持ち込む</summary>
        /// <param name="instance">持ち込む先の通信クラスのインスタンス</param>
        /// <returns></returns>
        public Event.EventCommandInfoBase GetEventCommandStateBase(Event.EventCommandInfoBase instance
            = null)
        {
            if (instance == null)
            {
                instance = new Event.EventCommandInfoBase();
            }

            // Only the number, id, display number and use flag are copied; the command type, cool
            // time and counters are not part of this message. Passing an existing instance reuses
            // it instead of allocating.
            instance.commandNumber = this.mCommandNumber;
            instance.commandId = this.mCommandId;
            instance.dispNumber = this.mDispNumber;
            instance.useFlg = this.mIsUse;

            return instance;
        }
        /// <summary>Event通信クラスに持ち込む</summary>
        /// <param name="instance">持ち込む先の通信クラスのインスタンス</param>
        /// <returns></returns>
        public Event.EventCommandStateSync GetEventCommandStateSync(Event.EventCommandStateSync instance
            = null)
        {
            if (instance == null)
            {
                instance = new Event.EventCommandStateSync();
            }

            instance.commandNumber = this.mCommandNumber;
            // Only the command number and remaining reuse time are sent, so this message carries
            // cooldown progress rather than the command definition.
            instance.reuseCounterMs = this.ReuseCounterMs;

            return instance;
        }
    }
}
