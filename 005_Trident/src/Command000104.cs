/*
 * Flame command that jumps, with a fixed 0.3-second landDelay instead of the warning prediction
 * time. Activation plays ATK1 and, after 0.4 seconds, a flame effect from the player's right hand
 * with the activation sound. Execution lays three burning effects around the result position. Each
 * hit runs the base handling and then a hit sound at the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000104 : BaseCommandAction
{
	const int KEY_EFFECT_ID1 = 10401;
	const int KEY_EFFECT_ID2 = 10402;
	const int KEY_EFFECT_ID3 = 10403;

	public Command000104()
	{ }

	protected override bool isJump { get { return true; } }

	protected override float landDelay { get { return 0.3f; } }

	//-------------------------------------------------------
	public override bool DoLoadFromResources()
	{
		return false;
	}

	//-------------------------------------------------------
	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID1, "ef_flameRadiation" );
		dic.Add( KEY_EFFECT_ID2, "ef_flameRadiation_hit" );
		dic.Add( KEY_EFFECT_ID3, "ef_flameRadiation_hit2" );
		return dic;
	}

	//-------------------------------------------------------
	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );

		// 炎の出るエフェクト
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID1 )
		 .SetRelativePosition( m_Player.RightHand, new Vector3( 1f, 0f, 0f ) )
		 .SetDelay( 0.4f )
		 .SetOnPlayListener( () =>
		 {
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}

	//-------------------------------------------------------
	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		var pos = new Vector3[]
		{
			new Vector3( 0, -1.0f, 1.55f ),
			new Vector3( 0, -1.0f, -1.41f ),
			new Vector3( 0, -1.0f, -4.37f )
		};
		// Indexed in step with pos, so the middle effect uses KEY_EFFECT_ID3 and both sides use
		// KEY_EFFECT_ID2.
		var keyEffectIds = new int[]{
			KEY_EFFECT_ID2,
			KEY_EFFECT_ID3,
			KEY_EFFECT_ID2,
		};

		var polypos = resultData.position;
		for( var i = 0 ; i < pos.Length ; i++ )
		{
			// A fresh local on each iteration, captured by its listener. It is true only for i =
			// 0, so three effects give one execute sound.
			var isPlaySe = i == 0;
			// 炎が燃えているエフェクト、３回発動
			BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
			 .SetCode( keyEffectIds[i] )
			 .SetRelativePosition( m_Player.Team.CachedTransform, polypos, pos[i] )
			 .SetOnPlayListener( () =>
			 {
				 if( isPlaySe )
				 {
					 // Sounds at the result position, not at the caster as GetPosition() does
					 // elsewhere.
					 TorokkoSound.PlayCommandExecuteSe( m_CommandId, polypos );
				 }
			 } )
			);
		}
	}

	protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
	{
		base.Hit( target, hitInfo, position );
		TorokkoSound.PlayCommandHitSe( m_CommandId, target.Position );
	}
}
