/*
 * Thousand-thrust command that jumps. Activation plays ATK1 with a thrust effect ahead of the
 * player, and GuardSeName supplies a guard sound name. Each hit runs the base hit handling and
 * then plays a hit sound at the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000065 : BaseCommandAction
{
	const int KEY_EFFECT_ID = 6501;

	public Command000065()
	{ }

	protected override bool isJump { get { return true; } }

	protected override float landDelay { get { return BATTLE_GROUND_WARNING_PREDICTION_TIME; } }

	protected override string GuardSeName { get { return "cmdThousandThrustGuard"; } }

    public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_thousandThrust" );
		return dic;
	}

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );

		// Unlike the other commands here, this effect has no SetDelay. The activation sound is
		// timed only by the 0.26-second delay listener.
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID )
		 .SetRelativePosition( m_Player.CachedTransform, new Vector3( 3.5f, 0.6f, -1.3f ) )
		 .AddOnDelayListener( 0.26f, () =>
		 {
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}

	protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
	{
		base.Hit( target, hitInfo, position );
		TorokkoSound.PlayCommandHitSe( m_CommandId, target.Position );
	}
}
