/*
 * Charm kiss command that jumps. Activation plays ATK1 and a kiss effect in front of the player,
 * with a sound when the effect starts after 0.2 seconds. Each Hit plays a hit effect at the hit
 * position and a sound at the target. Both effects use the Oneshot sort layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000057 : BaseCommandAction
{
	const int KEY_EFFECT_ID1 = 5701;
	const int KEY_EFFECT_ID2 = 5702;

	public Command000057()
	{ }

	protected override bool isJump { get { return true; } }

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID1, "ef_charmKiss" );
		dic.Add( KEY_EFFECT_ID2, "ef_charmKiss_hit" );
		return dic;
	}

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );

		PlayActivateEffect();
	}

	protected void PlayActivateEffect()
	{
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID1 )
		 .SetSortLayer( eEffectSortLayer.Oneshot )
		 .SetRelativePosition( m_Player.CachedTransform, new Vector3( 0f, 1.5f, -1.3f ) )
		 .SetDelay( 0.2f )
		 .SetOnPlayListener( () =>
		{
			 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
		 } )
		);
	}

	/// <summary>
	/// Overrides Hit without calling base.Hit. The hit sound names Member_TorokkoA_CommandK
	/// directly and plays at target.Position once the hit effect starts.
	/// </summary>
	protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
	{
		BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID2 )
		 .SetSortLayer( eEffectSortLayer.Oneshot )
		 .SetAbsolutePosition( position, new Vector3( 0f, 0f, -1.3f ) )
		 .SetOnPlayListener( () =>
		{
			 TorokkoSound.PlayCommandHitSe( ASBattleMasterData.CommandID.Member_TorokkoA_CommandK, target.Position );
		 } )
		);
	}
}
