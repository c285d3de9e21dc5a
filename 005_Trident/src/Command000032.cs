/*
 * Poison breath command that jumps. Activation plays ATK1 and a breath effect in front of the
 * player, with a delayed sound. Execution then spreads three hit effects around the result
 * position and plays the execute sound at the caster. The effect IDs registered in GetEffectPaths
 * are reused as builder codes, so both places must agree.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;

public class Command000032 : BaseCommandAction
{
	const int KEY_EFFECT_ID1 = 3201;
	const int KEY_EFFECT_ID2 = 3202;
	const int KEY_EFFECT_ID3 = 3203;

	public Command000032()
	{ }

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID1, "ef_poisonBreath" );
		dic.Add( KEY_EFFECT_ID2, "ef_poisonBreath_hit" );
		dic.Add( KEY_EFFECT_ID3, "ef_poisonBreath_hit2" );
		return dic;
	}

    protected override bool isJump { get { return true; } }

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );

	  	// SetDelay and AddOnDelayListener share the 0.1-second value, so the activation sound is
	  	// timed to the same moment as the delayed effect.
	  	BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID1 )
		 .SetRelativePosition( m_Player.CachedTransform, TorokkoConst.POISON_BREATH_2D_POSITION_OFFSET )
		 .SetDelay( 0.1f )
		 .SetRotation( TorokkoConst.POISON_BREATH_2D_ROTATION )
		 .AddOnDelayListener( 0.1f, () =>
		 {
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}

	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		var pos = new Vector3[]
		{
			new Vector3( 0, 0, 1.55f ),
			new Vector3( 0, 0, -1.41f ),
			new Vector3( 0, 0, -4.37f )
		};

		// Parallel to pos: entry i of both arrays describes one effect. The loop runs to
		// pos.Length, so this array must be at least as long.
		var keyEffectIds = new int[]{
			KEY_EFFECT_ID2,
			KEY_EFFECT_ID3,
			KEY_EFFECT_ID2,
		};

		var polypos = resultData.position;
		for( var i = 0 ; i < pos.Length ; i++ )
		{
			// 毒霧が出るエフェクト、両サイドは小、真ん中は大で３回発動
			BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
			 .SetCode( keyEffectIds[i] )
			 .SetRelativePosition( m_Player.Team.CachedTransform, polypos, pos[i] )
			);
		}

		TorokkoSound.PlayCommandExecuteSe( m_CommandId,  GetPosition() );
	}
}
