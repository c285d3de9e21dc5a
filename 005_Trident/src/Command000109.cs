/*
 * Plays only the player's Magic animation on activation; it registers no effects and plays no
 * sounds.
 */
using ASBattleMasterData;

/// <summary>
/// 猫の手
/// </summary>
public class Command000109 : BaseCommandAction
{
    public override bool DoLoadFromResources()
    {
        return false;
    }
    
    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメを発動させる
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Magic, false);
    }
}
