/*
 * Team record for a boss, extending TeamCtrl with a boss type and kind. Set accepts either a
 * BossTeamSetData wrapper, whose baseData goes to the base Set, or an EventTeamBase.
 * GetEventTeamBase writes the two boss fields back so the record can round-trip, and GetPlayer
 * looks up a member by its number.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Event;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.BossBattle
{
    /// <summary>
    /// ボスバトルの敵チーム情報クラス
    /// 通常のチーム情報クラスを継承します
    /// </summary>
    public class BossTeamCtrl : TeamCtrl
    {
        // 追加情報 ボス情報
        private BossType mBossType;

        // 追加情報 ボス種別
        private uint mBossKind;

        #region プロパティ
        // 追加情報 ボス種別プロパティ
        public BossType BossType
        {
            get { return mBossType; }
        }

        //追加情報　ボス種別プロパティ
        public uint BossKind
        {
            get { return mBossKind; }
        }
        #endregion

        // 設定
        public override bool Set(object value = null)
        {
            if (value == null)
            {
                return false;
            }
            bool isResult = true;
            // Matching uses the exact runtime type, so a subclass of either data type takes
            // neither branch.
            if (value.GetType() == typeof(BossTeamSetData))
            {
                // データの変換
                BossTeamSetData setValue = (BossTeamSetData)value;

                mBossType = (BossType)setValue.bossType;
                mBossKind = setValue.bossKind;

                // The boss fields are stored before base.Set, so they stay set even if base.Set
                // returns false.
                if (base.Set(setValue.baseData))
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }

            }
            else if (value.GetType() == typeof(EventTeamBase))
            {
                // データの変換
                EventTeamBase setValue = (EventTeamBase)value;

                mBossType = (BossType)setValue.bossType;
                mBossKind = setValue.bossKind;

                if (base.Set(setValue))
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
            }
            return isResult;
        }

        public override EventTeamBase GetEventTeamBase(EventTeamBase instance = null)
        {
            // データの変換
            EventTeamBase result = base.GetEventTeamBase(instance);

            result.bossType = (uint)mBossType;
            result.bossKind = mBossKind;
            return result;
        }

        public Player GetPlayer(byte no)
        {
            // Linear search that returns the first member with that number, or null when none
            // matches.
            for (int i = 0; i < mPlayerList.Count; i++)
            {
                if (mPlayerList[i].No == no) 
                {
                    return mPlayerList[i];
                }
            }
            return null;
        }
    }
}
