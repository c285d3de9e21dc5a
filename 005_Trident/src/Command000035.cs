/*
 * Plays ATK1 on activation and leaves its visuals to Execute, which shows one effect next to the
 * team and plays the activation sound then.
 */
using System.Collections.Generic;

public class Command000035 : BaseCommandAction
{
	const int KEY_EFFECT_ID = 3501;

	public Command000035()
	{ }

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_devil" );
		return dic;
	}

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );
	}

	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		// Placed from the team's transform with a fixed offset, so resultData.position plays no
		// part in where it appears.
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID )
		 .SetRelativePosition( m_Player.Team.CachedTransform, TorokkoConst.TRICK_OF_DEVIL_2D_POSITION_OFFSET )
		);
		
		// 発動SE再生。
		TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition() );
	}
}
