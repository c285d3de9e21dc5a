/*
 * Plays ATK1 and, with no delay, a reversal effect above the team, with the activation sound when
 * the effect starts. KEY_EFFECT_ID is a public static readonly field, so other classes can read
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000145 : BaseCommandAction
{
	public static readonly int KEY_EFFECT_ID = 14501;
	public Command000145()
	{ }

    public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_reversal" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );
	
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID )
		 .SetRelativePosition( m_Player.Team.transform, new Vector3( 0.0f, 2.2f, -1.3f ) )
		 .SetOnPlayListener( () =>
		 {
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}
}
