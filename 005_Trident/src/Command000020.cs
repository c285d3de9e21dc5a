/*
 * Command that overrides only the declaration step, playing the frost-charge animation; everything
 * else comes from BaseCommandAction.
 */
using ASBattleMasterData;
using UnityEngine;

public class Command000020 : BaseCommandAction
{
    //------------------------------------------------------------------------------------------
    /// <summary>
	/// 行動宣言時に実行
	/// </summary>
	/// <param name="targetTeam"></param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.FrostCharge);
    }
}
