/*
 * Howl command that jumps. Activation plays ATK2 and, after 0.56 seconds, a howl effect above the
 * player with zero rotation; the activation sound fires when that effect starts. It overrides
 * neither Execute nor Hit and leaves both to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000105 : BaseCommandAction
{
	const int KEY_EFFECT_ID1 = 10501;
	const int KEY_EFFECT_ID2 = 10502;

	public Command000105()
	{ }

    protected override bool isJump { get { return true; } }

    protected override float landDelay { get { return BATTLE_GROUND_WARNING_PREDICTION_TIME; } }

    public override bool DoLoadFromResources()
	{
		return false;
	}

    public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID1, "ef_howl" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK2 );

		// The sound is tied to the effect's play listener, so it follows the 0.56-second delay.
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID1 )
		 .SetRelativePosition( m_Player.CachedTransform, new Vector3( 0f, 2.5f, -1.3f ) )
		 .SetDelay( 0.56f )
		 .SetRotation( new Vector3( 0f, 0f, 0f ) )
		 .SetOnPlayListener( () =>
		 {
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}
}
