namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// チームクラス.
    /// </summary>
    public class NpcTeamCtrl : TeamCtrl
    {
        /// <summary>
        /// チームID 敵ボス.
        /// </summary>
        public static readonly ulong BOSS_TEAM_ID = 1000;
        /// <summary>
        /// チームID 敵ベース.
        /// </summary>
        public static readonly ulong ENEMY_TEAM_ID_BASE = 10000;

        /// <summary>
        /// チームID NPCベース.
        /// </summary>
        public static readonly ulong NPC_TEAM_ID_BASE = 20000;

        /// <summary>
        /// Copied only from TeamSetData; the event path leaves it at 0 after Init.
        /// </summary>
        public uint mEnemySetId;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public NpcTeamCtrl() : base(){}
		
        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Init()
        {
            if(ReuseState == ReuseState.INIT)
            {
                return;
            }
            // 各種初期化.
            mEnemySetId = 0;
            base.Init();
        }
		
        /// <summary>
        /// セット.
        /// 引数の値をチェックし、想定外の型であれば失敗する.
        /// </summary>
        /// <param name="value">対象.</param>
        /// <returns>セット可否.</returns>
        public override bool Set(object value = null)
        {
            if(value == null)
            {
                return false;
            }

            // The base Set runs first, so the team type and the fixed commands are already set up
            // before the ID is copied, and a base failure leaves mEnemySetId untouched.
            if(!base.Set(value))
            {
                return false;
            }
            if(value.GetType() == typeof(TeamSetData))
            {
                TeamSetData setData = (TeamSetData)value;
                mEnemySetId = setData.enemySetId;
            }
            return true;
        }
    
        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // 各種解放.
            base.Release();
        }
    }
}
