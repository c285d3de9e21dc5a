/*
 * Activates the command by playing the player's Unique1 animation once, with no effects or sounds.
 */
using ASBattleMasterData;

/// <summary>
/// 氷蓮花
/// </summary>
public class Command000040 : BaseCommandAction
{
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);
    }
}
