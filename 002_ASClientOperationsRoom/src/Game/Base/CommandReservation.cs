/*
 * Reusable records for a command's activation reservation. CommandReservation holds a command's
 * ID, owners, two parameters and a countdown, plus up to four HitArea slots that are allocated
 * once. SetHitArea fills those slots through ReuseObject.SearchAndSet and lists the filled ones in
 * order. GetEventCommandReservationSync turns the record, including its hit areas via
 * HitArea.GetEventData, into a sync event that Set can read back. Phrase stores a number and text
 * taken from set data or an event. Init resets each record for reuse, and
 * CommandReservation.Release clears its hit-area list and releases every slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASClientOperations.Room.Event;
using ASBattleMasterData;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// 当たり判定クラス
    /// </summary>
    public class HitArea : ReuseObject
    {
        /// <summary>
        /// mGroupNumber, mShape and mTargetTeamId can only be written through Set, while position,
        /// range and the display flag are public.
        /// </summary>
        private byte mGroupNumber;
        private HitShape mShape;
        public Vector3 mPosition;
        public Vector3 mRange;
        private ulong mTargetTeamId;
        public bool mDispFlg;

        #region プロパティ
        public byte GroupNumber { get { return mGroupNumber; } }
        public HitShape HitShape { get { return mShape; } }
        public ulong TargetTeamId { get { return mTargetTeamId; } }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Init skips the reset when the slot is already in the INIT reuse state.
            if (this.ReuseState == ReuseState.INIT) return;

            this.mGroupNumber = 0;
            this.mShape = 0;
            this.mPosition = Vector3.ZERO;
            this.mRange = Vector3.ZERO;
            this.mTargetTeamId = 0;
            this.mDispFlg = false;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            // value must not be null, since GetType is called on it directly. Any type other than
            // HitAreaSetData returns false without calling base.Set.
            if (value.GetType() == typeof(HitAreaSetData))
            {
                HitAreaSetData data = (HitAreaSetData)value;

                this.mGroupNumber = data.groupNumber;
                this.mShape = data.shape;
                this.mPosition = data.position;
                this.mRange = data.range;
                this.mTargetTeamId = data.targetTeamId;
                // The display flag turns on only on a successful Set; Init clears it.
                this.mDispFlg = true;
            }
            else
            {
                return false;
            }

            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }

        /// <summary>
        /// A passed instance is cleared first. Only the group number, target team and shape are
        /// copied, not the position or range.
        /// </summary>
        public EventHitArea GetEventData(EventHitArea instanceData = null)
        {
            if (instanceData == null)
            { instanceData = new EventHitArea(); }
            else
            { instanceData.Clear(); }

            instanceData.groupNumber = this.mGroupNumber;
            instanceData.targetTeamId = this.mTargetTeamId;
            instanceData.shape = this.mShape;

            return instanceData;
        }
    }

    /// <summary>
    /// フレーズ管理クラス
    /// </summary>
    public class Phrase : ReuseObject
    {
        public byte mPhraseNumber;
        public string mPhraseString;

        #region プロパティ
        public byte PhraseNumber { get { return mPhraseNumber; } }
        public string PhraseString { get { return mPhraseString; } }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Phrase.Init also skips the reset when the object is already in the INIT state.
            if (this.ReuseState == ReuseState.INIT) return;

            this.mPhraseNumber = 0;
            this.mPhraseString = string.Empty;

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            if (value == null) return false;

            if (value.GetType() == typeof(PhraseSetData))
            {
                PhraseSetData data = (PhraseSetData)value;

                this.mPhraseNumber = data.phraseNumber;
                // In both branches a null text is stored as an empty string. For an unmatched type
                // the previous number and text stay unchanged.
                if (data.phraseString != null)
                { this.mPhraseString = data.phraseString; }
                else
                { this.mPhraseString = string.Empty; }
            }
            else if (value.GetType() == typeof(EventPhraseBase))
            {
                EventPhraseBase data = (EventPhraseBase)value;

                this.mPhraseNumber = data.phraseNumber;
                if (data.phraseString != null)
                { this.mPhraseString = data.phraseString; }
                else
                { this.mPhraseString = string.Empty; }
            }
            
            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 継承先を呼ぶ
            base.Release();
        }

        /// <summary>
        /// EventPhraseBase取得
        /// </summary>
        /// <param name="instance">インスタンス</param>
        /// <returns>EventPhraseBase</returns>
        public EventPhraseBase GetEventPhraseBase(EventPhraseBase instance = null)
        {
            // A passed instance is filled in place, otherwise a new one is created. The values
            // come through the properties, so they equal the stored fields.
            if (instance == null)
            { instance = new EventPhraseBase(); }

            instance.phraseNumber = PhraseNumber;
            instance.phraseString = PhraseString;
            return instance;
        }
    }

    /// <summary>
    /// コマンド発動予約管理クラス
    /// </summary>
    public class CommandReservation : ReuseObject
    {
        // コマンド識別インデックス
        private uint mCommandReservationIndex;
        private CommandID mCommandId;
        private byte mCommandNumber;
        private ulong mTeamId;
        private ulong mUserId;
        private ulong mTargetTeamId;
        private RemoveCondition mRemoveCon;
        /// <summary>
        /// This field is public, and Countdown keeps it at 0 or above.
        /// </summary>
        public int mActivateCountdownMs;

        // 結果表示フラグ ※最初に表示設定したタイミングで子コマンドオブジェクトの発生有無を判定する
        public bool mLookResultFlg;

        private float mParam1;
        private float mParam2;
        /// <summary>
        /// This constant fixes both the slot array size and the list's initial capacity, so at most
        /// four hit areas can be placed.
        /// </summary>
        private static byte HIT_AREA_MAX_COUNT = 4;
        // 非表示フラグ
        private bool mDispFlg;
        // 空中で停止するコマンドの停止時間カウンター
        public int mWaitTimeCounter;

        // 通信用データ
        public HitArea[] mHitAreaArray;
        public float mAddHitAreaX; // 当たり判定位置X座標補正値
        /// <summary>
        /// The list holds references to slots in mHitAreaArray, not copies, in the order SetHitArea
        /// placed them.
        /// </summary>
        public List<HitArea> mHitAreaList;

        // 連打数
        public byte mRepeatCount;

        #region プロパティ
        public uint CommandReservationIndex { get { return mCommandReservationIndex; } }
        public CommandID CommandId { get { return mCommandId; } }
        public byte CommandNumber { get { return mCommandNumber; } }
        public ulong TeamId { get { return mTeamId; } }
        public ulong UserId { get { return mUserId; } }
        public ulong TargetTeamId { get { return mTargetTeamId; } }
        /// <summary>
        /// IsActivate is true once the countdown is 0 or below.
        /// </summary>
        public bool IsActivate { get { return this.mActivateCountdownMs > 0 ? false : true; } }
        public int ActivateCountdownMs { get { return this.mActivateCountdownMs; } }
        public bool IsLookResult { get { return mLookResultFlg; } }
        public RemoveCondition RemoveCon { get { return mRemoveCon; } }
        public float Param1 { get { return mParam1; } }
        public float Param2 { get { return mParam2; } }
        public bool IsDisp { get { return mDispFlg; } }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommandReservation()
        {
            // The slots are created only here and reused through Init and Release, never
            // reallocated.
            this.mHitAreaArray = new HitArea[HIT_AREA_MAX_COUNT];
            for (int i = 0; i < HIT_AREA_MAX_COUNT; i++)
            {
                this.mHitAreaArray[i] = new HitArea();
            }
            this.mHitAreaList = new List<HitArea>(HIT_AREA_MAX_COUNT);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Init returns early when the record is already in the INIT reuse state, so the slot
            // resets below also run only once per reuse cycle.
            if (this.ReuseState == ReuseState.INIT) return;

            this.mCommandReservationIndex = 0;
            this.mCommandId = CommandID.NONE;
            this.mCommandNumber = 0;
            this.mActivateCountdownMs = 0;
            this.mUserId = 0;
            this.mTeamId = 0;
            this.mTargetTeamId = 0;
            this.mParam1 = 0;
            this.mParam2 = 0;
            this.mRemoveCon = RemoveCondition.NONE;
            // The display flag resets to true, so a reservation is shown unless Set says
            // otherwise.
            this.mDispFlg = true;
            this.mWaitTimeCounter = 0;
            this.mRepeatCount = 0;

            // 当たり判定座標系クラスを初期化
            for (int i = 0; i < HIT_AREA_MAX_COUNT; i++)
            {
                // Each slot is reset in place. HitArea.Init itself skips slots that are already in
                // INIT.
                this.mHitAreaArray[i].Init();
            }

            this.mHitAreaList.Clear();

            // 継承先を呼ぶ
            base.Init();
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="value">セットするデータ</param>
        public override bool Set(object value = null)
        {
            if (value == null) return false;

            if (value.GetType() == typeof(CommandReservationSetData))
            {
                CommandReservationSetData data = (CommandReservationSetData)value;

                // A NONE command or a reservation index of 0 is rejected before any field is
                // written, returning false without base.Set. The sync branch below applies the
                // same checks.
                if (data.commandId == CommandID.NONE) return false;
                if (data.commandReservationIndex <= 0) return false;

                this.mCommandReservationIndex = data.commandReservationIndex;
                this.mCommandId = data.commandId;
                this.mCommandNumber = data.commandNumber;
                this.mActivateCountdownMs = data.countTimeMs;
                this.mUserId = data.userId;
                this.mTeamId = data.teamId;
                this.mTargetTeamId = data.targetTeamId;
                this.mLookResultFlg = data.lookResultFlg;
                this.mParam1 = data.param1;
                this.mParam2 = data.param2;
                this.mAddHitAreaX = data.addHitAreaX;
                this.mDispFlg = data.dispFlg;
                this.mRepeatCount = data.repeatCount;
            }
            else if (value.GetType() == typeof(EventCommandReservationSync))
            {
                EventCommandReservationSync data = (EventCommandReservationSync)value;

                if (data.commandId == CommandID.NONE) return false;
                if (data.commandReservationIndex <= 0) return false;

                this.mCommandReservationIndex = data.commandReservationIndex;
                this.mCommandId = data.commandId;
                this.mCommandNumber = data.commandNumber;
                this.mActivateCountdownMs = data.activateCountdownMs;
                this.mUserId = data.userId;
                this.mTeamId = data.teamId;
                this.mTargetTeamId = data.targetTeamId;
                // The display flag is taken from the sync data.
                this.mDispFlg = data.dispFlg;
                // On sync, the look-result flag comes from the master command data for mCommandId
                // rather than from the event. That record is used without a check, so the ID must
                // exist there.
                this.mLookResultFlg = MstCommandData.Instance.GetData(this.mCommandId).IsLookResultFlg;
                this.mParam1 = data.param1;
                this.mParam2 = data.param2;
                this.mAddHitAreaX = data.addHitAreaX;
                this.mRepeatCount = data.repeatCount;
            }

            // 継承先を呼ぶ
            return base.Set(value);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            // 当たり判定座標系クラスを解放
            this.mHitAreaList.Clear();
            // The list is cleared before the slots are released, so it holds no references to
            // released slots.
            for (int i = 0; i < HIT_AREA_MAX_COUNT; i++)
            {
                this.mHitAreaArray[i].Release();
            }

            // 継承先を呼ぶ
            base.Release();
        }

        /// <summary>
        /// 当たり判定情報セット
        /// </summary>
        /// <param name="setData">当たり判定情報セットデータ配列</param>
        public bool SetHitArea(HitAreaSetData[] setData)
        {
            if (setData != null)
            {
                // An entry with group number 0 gets the next sequential number, counting from 1
                // and advancing only when an entry is placed. Groups {0, 5, 0} become {1, 5, 3}.
                // These numbers are written back into the caller's array.
                byte nextGroupNumber = 1;
                for (int i = 0; i < setData.Length; i++)
                {
                    if (setData[i].groupNumber == 0) setData[i].groupNumber = nextGroupNumber;

                    // A negative index means no slot could take the entry, and SetHitArea then
                    // returns false; entries placed earlier stay in the list. The list is not
                    // cleared first, so repeated calls add to it. A null array returns true with
                    // nothing added.
                    int index = ReuseObject.SearchAndSet(this.mHitAreaArray, setData[i]);
                    if (0 <= index)
                    {
                        this.mHitAreaList.Add(this.mHitAreaArray[index]);
                        nextGroupNumber++;
                    }
                    else
                    { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// 発動までのカウントダウン
        /// </summary>
        /// <param name="countMs">カウントダウンミリ秒</param>
        public void Countdown(int countMs)
        {
            // mWaitTimeCounter counts total elapsed milliseconds with no upper clamp, while the
            // countdown stops at 0. A countdown of 300 and two calls of 200 give a wait time of
            // 400 and a countdown of 0.
            this.mWaitTimeCounter += countMs;
            this.mActivateCountdownMs -= countMs;

            // 0未満にならないように調整
            if (this.mActivateCountdownMs <= 0)
            {
                this.mActivateCountdownMs = 0;
            }
        }

        /// <summary>
        /// 条件指定破棄条件を設定する
        /// </summary>
        /// <param name="con">破棄条件値</param>
        public void SetRemoveCondition(RemoveCondition con)
        {
            // Only the first non-NONE condition is kept, and later calls are ignored until Init
            // resets it to NONE.
            if (this.RemoveCon == RemoveCondition.NONE)
            {
                this.mRemoveCon = con;
            }
        }

        /// <summary>
        /// EventCommandReservationSync取得
        /// </summary>
        /// <returns>EventCommandReservationSync</returns>
        public EventCommandReservationSync GetEventCommandReservationSync()
        {
            // Each call builds a new event. The look-result flag is not sent, because Set's sync
            // branch rebuilds it from master data.
            EventCommandReservationSync Data = new EventCommandReservationSync();
            Data.commandReservationIndex = this.mCommandReservationIndex;
            Data.commandId = this.mCommandId;
            Data.commandNumber = this.mCommandNumber;
            Data.teamId = this.mTeamId;
            Data.userId = this.mUserId;
            Data.targetTeamId = this.mTargetTeamId;
            Data.activateCountdownMs = this.mActivateCountdownMs;
            Data.param1 = this.mParam1;
            Data.param2 = this.mParam2;
            Data.addHitAreaX = this.mAddHitAreaX;
            Data.dispFlg = this.mDispFlg;
            Data.repeatCount = this.mRepeatCount;

            // hitAreaArray is assigned only when hit areas exist. Each area gets a new
            // EventHitArea, since GetEventData is called without an instance.
            if (this.mHitAreaList.Count > 0)
            {
                Data.hitAreaArray = new List<EventHitArea>(this.mHitAreaList.Count);
                for (int i = 0; i < this.mHitAreaList.Count; i++)
                {
                    Data.hitAreaArray.Add(mHitAreaList[i].GetEventData());
                }
            }

            return Data;
        }
    }
}
