/*
 * Replaces boss HP loss with a running score: each hit's damage, truncated to int, is added to
 * mBattlePoint and the total is logged at WARN level.
 */
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;
using ASClientOperations.Room.Game.BossBattle;

namespace ASClientOperations.Room.Game.GuildBossBattle
{
    /// <summary>
    /// ギルドボス戦クエストゲーム管理クラス.
    /// </summary>
    public class GuildBossBattleGameCtrlBase : BossBattle.BossBattleGameCtrlBase
    {
        protected sealed override void SetBossDamage(BossBattle.BossTeamCtrl bossTeam, float damage)
        {
            mBattlePoint += (int)damage;
            Log(LogLevel.WARN, "[battlePointSum]{0}", mBattlePoint);
        }
    }
}
