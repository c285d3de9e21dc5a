/// <summary>
/// On activation, plays the ATK5 animation and the activation sound, with no visual effect.
/// </summary>
public class Command000034 : BaseCommandAction
{
	public Command000034()
	{ }

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK5 );
		 // ※エフェクトなしだが
		TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
	}
}
