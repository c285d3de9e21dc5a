/*
 * Variant of Command000019 that keeps its effect list and its cut-in effect and sound, and
 * replaces only the declaration animation with frost charge.
 */
using ASBattleMasterData;
using UnityEngine;

public class Command400003 : Command000019
{
    public Command400003() : base()
    {
    }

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
