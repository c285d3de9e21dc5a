/*
 * Activation plays ATK2 and the activation sound at the player's position. Execute runs the base
 * Execute first and then shows one effect at a fixed offset from the team, on the Oneshot sort
 * layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000114 : BaseCommandAction
{
	const int KEY_EFFECT_ID = 11401;

	readonly Vector3 USHIONIS_OBSTINACY_2D_EFFECT_OFFSET = new Vector3( 0f, 0.25f, -1.8f );

	public Command000114()
	{ }

    public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( KEY_EFFECT_ID, "ef_cow" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK2 );

		// 発動SE。
		TorokkoSound.PlayCommandActivateSe( m_CommandId, m_Player.CachedTransform.position );
	}

	protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
		// Calling base.Execute keeps the base class's execution handling, which Command000113
		// drops by leaving Execute empty.
		base.Execute(resultData);

		// キャラの口から炎が噴き出すエフェクト
		var invoker = BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
		 .SetCode( KEY_EFFECT_ID )
		 .SetSortLayer( eEffectSortLayer.Oneshot )
		 .SetRelativePosition( m_Player.Team.CachedTransform, USHIONIS_OBSTINACY_2D_EFFECT_OFFSET )
		);
	}
}
