/// <summary>
/// なくなかい2
/// あさせんく（させんく付き）
/// </summary>
public class Command000030 : Command000019
{
    /// <summary>
    /// Only Activate is replaced here; everything else comes from Command000019.
    /// </summary>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
