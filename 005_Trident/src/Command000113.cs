/*
 * Sword breaker command that jumps, with a fixed 0.3-second landDelay. Activation plays ATK1,
 * queues one effect at the team's transform after SWORD_BREAKER_EFFECT_DELAY_TIME, and plays the
 * activation sound at once. Execute is overridden with an empty body, so the base Execute does not
 * run for this command.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000113 : BaseCommandAction
{
	const int SWORD_BREAKER_EFFECT_ID = 11301;
	const int SWORD_BREAKER_HIT_EFFECT_ID = 11302;
	const int SWORD_BREAKER_HIT_LOOP_ID = 11303;
	const int SWORD_BREAKER_HIT_END_ID = 11304;
	const float SWORD_BREAKER_EFFECT_DELAY_TIME = 0.61f;

	readonly Vector3 SWORD_BREAKER_2D_POSITION_OFFSET = new Vector3( 0.0f, 0.0f, 0.0f );

	public Command000113()
	{ }

    public override bool DoLoadFromResources()
	{
		return false;
	}

    protected override bool isJump { get { return true; } }

    protected override float landDelay { get { return 0.3f; } }

    public override Dictionary<int, string> GetEffectPaths()
	{
		var dic = new Dictionary<int, string>();
		dic.Add( SWORD_BREAKER_EFFECT_ID, "ef_swordBreaker" );
		return dic;
	}

    public override void Activate( BattleTeam targetTeam )
    {
        m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK1 );
        BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
            .SetDelay( SWORD_BREAKER_EFFECT_DELAY_TIME )
            .SetCode( SWORD_BREAKER_EFFECT_ID )
            .SetRelativePosition( m_Player.Team.CachedTransform, SWORD_BREAKER_2D_POSITION_OFFSET ) // プレイヤー周辺
        );

        // 発動SE。
        TorokkoSound.PlayCommandActivateSe( m_CommandId, m_Player.CachedTransform.position );
    }

    protected override void Execute( BaseBattleEffect.ResultData resultData )
    {
    }
}
