/*
 * Snipe arrow command that jumps. Activation plays ATK1 and launches an arrow effect from the
 * player after 0.43 seconds, with a sound when that effect starts. Execution places a hit effect
 * at the result position and plays the execute sound there. Hit only plays the hit sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000033 : BaseCommandAction
{
	const int KEY_EFFECT_ID1 = 3301;
	const int KEY_EFFECT_ID2 = 3302;

	public Command000033()
	{ }

	protected override bool isJump { get { return true; } }

	protected override float landDelay { get { return BATTLE_GROUND_WARNING_PREDICTION_TIME + 0.02f; } }

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID1, "ef_snipeArrow" );
		dic.Add( KEY_EFFECT_ID2, "ef_snipeArrow_hit" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );

	    // 弓から矢が飛んでいくエフェクト
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID1 )
		 .SetRelativePosition( m_Player.CachedTransform, TorokkoConst.SNIPE_ARROW_2D_POSITION_OFFSET )
		 .SetDelay( 0.43f )
		 .SetRotation( TorokkoConst.SNIPE_ARROW_2D_POSITION_ROTATION )
		 .SetScale(new Vector3(1.5f,1.5f,1f))
		 .SetOnPlayListener( () =>
	     {
	      	 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
	     } )
		);
	}

	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
	     .SetCode( KEY_EFFECT_ID2 )
	     .SetAbsolutePosition( resultData.position,TorokkoConst.SNIPE_ARROW_HIT_2D_POSITION_OFFSET)
		);

		// Repeats the position and offset given to the hit effect above, so the execute sound uses
		// the same point.
		var pos = resultData.position + TorokkoConst.SNIPE_ARROW_HIT_2D_POSITION_OFFSET;
		// ダメージが発生した（ダメージ毎回出るエフェクト）ガードエフェクトの座標にエフェクトが出現
		TorokkoSound.PlayCommandExecuteSe( m_CommandId , pos );
	}

    protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
    {
        // Plays only the hit sound, at GetPosition() rather than at the position argument.
        TorokkoSound.PlayCommandHitSe( m_CommandId, GetPosition() );
    }
}
