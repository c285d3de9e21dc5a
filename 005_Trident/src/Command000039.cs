/*
 * Activates the command by playing the player's Unique2 animation once, with no effects or sounds.
 */
using ASBattleMasterData;

/// <summary>
/// 采氷
/// </summary>
public class Command000039 : BaseCommandAction
{
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);
    }
}
