/// <summary>
/// Jump command that reports the AirStep command object and plays the ATK2 animation on activation,
/// with no effects or sounds.
/// </summary>
public class Command000052 : BaseCommandAction
{
	public Command000052()
	{ }

	public override ASBattleMasterData.CommandObjectID commandObjectId { get { return ASBattleMasterData.CommandObjectID.AirStep; } }

	protected override bool isJump { get { return true; } }

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK2 );
	}
}
