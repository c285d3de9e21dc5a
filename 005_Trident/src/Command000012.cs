/*
 * Activation plays the Unique1 animation only for unit id 20100 and does nothing for any other
 * unit.
 */
using ASBattleMasterData;

public class Command000012 : BaseCommandAction
{
	public override void Activate(BattleTeam targetTeam)
	{
		if (m_Player.UnitId == 20100)
		{
			m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
		}
	}
}
