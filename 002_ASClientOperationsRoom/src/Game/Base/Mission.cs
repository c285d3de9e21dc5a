/*
 * Holds one mission's definition, its reward and its achievement state in a reusable object that
 * goes through Init, Set and Release. Set fills it either from master-data setup or from a
 * received event message, and both paths start it as not achieved. ChangeMissionState moves the
 * state afterwards. GetEventBase writes the definition back into an event message without the
 * state. Init clears everything to defaults unless the object is already in the INIT state.
 */
namespace ASClientOperations.Room.Game.Base
{
    public class Mission : ReuseObject
    {
        #region ミッション

        private uint mId;
        public uint Id { get { return this.mId; } }

        /// <summary>ミッションの名前</summary>
        private string mName;
        /// <summary>ミッションの名前</summary>
        public string Name { get { return this.mName; } }

        /// <summary>ミッションの種類</summary>
        private MissionKind mKind;
        /// <summary>ミッションの種類</summary>
        public MissionKind Kind { get { return this.mKind; } }

        /// <summary>ミッションの条件ターゲットカウント数</summary>
        private int mCount;
        public int Count { get { return this.mCount; } }

        /// <summary>ミッション状態</summary>
        private MissionState mState;
        /// <summary>ミッション状態</summary>
        public MissionState State { get { return this.mState; } }

        /// <summary>ミッション報酬の種類</summary>
        private uint mRewardKind;
        /// <summary>ミッション報酬の種類</summary>
        public uint RewardKind { get { return this.mRewardKind; } }

        /// <summary>ミッションの報酬ID</summary>
        private uint mRewardId;
        /// <summary>ミッションの報酬ID</summary>
        public uint RewardId { get { return this.mRewardId; } }

        /// <summary>ミッション報酬の数量</summary>
        private int mRewardCount;
        /// <summary>ミッション報酬の数量</summary>
        public int RewardCount { get { return this.mRewardCount; } }

        #endregion

        #region 各状態での初期化処理

        public override void Init()
        {
            // This skips the reset when the object is already in the INIT state, so repeated calls
            // do nothing.
            if (base.ReuseState == ReuseState.INIT)
            {
                return;
            }

            this.mId = 0;
            this.mName = string.Empty;
            this.mCount = 0;
            this.mKind = MissionKind.NONE;
            // A cleared mission starts as not achieved, the same state that Set assigns.
            this.mState = MissionState.NOT_ACHIEVED;
            this.mRewardKind = 0;
            this.mRewardId = 0;
            this.mRewardCount = 0;
        }

        public override bool Set(object value = null)
        {
            if (value == null)
            {
                return false;
            }

            //BattleMasterDataから作成
            if (value.GetType() == typeof(MissionSetData))
            {
                var setData = (MissionSetData)value;

                this.mId = setData.mId;
                this.mName = setData.mName;
                // The master-data kind is cast to MissionKind here, while the event path below
                // already carries a MissionKind value.
                this.mKind = (MissionKind)setData.mKind;
                this.mState = MissionState.NOT_ACHIEVED;
                this.mCount = setData.mCount;
                this.mRewardKind = setData.rewardKind;
                this.mRewardId = setData.rewardId;
                this.mRewardCount = setData.rewardCount;
            }
            //EventMission通信クラスから作成
            else if(value.GetType() == typeof(Event.EventMissionBase))
            {
                var setData = (Event.EventMissionBase)value;

                this.mId = setData.id;
                this.mName = setData.name;
                this.mKind = setData.kind;
                // As with master data, a mission built from an event always starts as not
                // achieved; progress is applied later through ChangeMissionState.
                this.mState = MissionState.NOT_ACHIEVED;
                this.mCount = setData.count;
                this.mRewardKind = setData.rewardKind;
                this.mRewardId = setData.rewardId;
                this.mRewardCount = setData.rewardCount;
            }

            // Unlike the early null return, this passes the value on and returns whatever base.Set
            // reports.
            return base.Set(value);
        }

        public override void Release()
        {
            base.Release();
        }

        #endregion

        #region Event通信クラスへ

        /// <summary>Event通信用クラスのインスタンスに現在のステートを書き込む</summary>
        /// <param name="instance">情報を持ち込む通信クラスのインスタンス</param>
        /// <returns>通信クラスのEventMissionBase</returns>
        public Event.EventMissionBase GetEventBase(Event.EventMissionBase instance = null)
        {
            //登録するインスタンスがnullなら新せいしよう
            if (instance == null)
            {
                instance = new Event.EventMissionBase();
            }

            // Every definition and reward field is copied, but mState is not, so the receiver gets
            // no achievement state from this message.
            instance.id = this.mId;
            instance.name = this.mName;
            instance.kind = this.mKind;
            instance.count = this.mCount;
            instance.rewardKind = this.mRewardKind;
            instance.rewardId = this.mRewardId;
            instance.rewardCount = this.mRewardCount;

            return instance;
        }

        #endregion

        #region その他動作メソッド

        /// <summary>ミッションの状態の変更</summary>
        /// <param name="state">変更するミッションの状態</param>
        public void ChangeMissionState(MissionState state)
        {
            // No transition check is made; any state is accepted, including a return to
            // NOT_ACHIEVED.
            this.mState = state;
        }

        #endregion
    }
}
