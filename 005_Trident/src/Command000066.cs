/*
 * Z-slash command that jumps. Creating the hit area starts three staggered effects at
 * EFFECT_OFFSETS from the hit area and stores their invokers in order. Execute then moves each
 * stored invoker to the result position, with its offset lowered by 1.25, and clears the list.
 * CreateHitArea must run before Execute, or there is nothing to move.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command000066 : BaseCommandAction
{
	static readonly Vector3[] EFFECT_OFFSETS = new Vector3[]
	{
		new Vector3( -2f, 2.84f , 1.55f), // ずらしてる。これによって打ち上げの高さが変わるかも？
		new Vector3( 2f, 4.34f, -1.41f ),
		new Vector3( -2f, 2.44f, -4.37f )
	};

	const int KEY_EFFECT_ID = 6601;

    List<EffectInvoker> m_InvokerList = new List<EffectInvoker>();

    public Command000066()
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
		for( var i = 0 ; i < EFFECT_OFFSETS.Length ; i++ )
		{
			// One path per offset, with IDs counting up from KEY_EFFECT_ID: i = 0 gives 6601 and
			// "ef_Z_01", and i = 2 gives 6603 and "ef_Z_03".
			dic[KEY_EFFECT_ID + i] = string.Format( "ef_Z_{0:00}", i + 1 );
		}
		return dic;
	}

	public override void Activate( BattleTeam targetTeam )
	{
		m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.ATK2 );
	}

	protected override void CreateHitArea( BattleHitArea hitArea )
	{
		m_InvokerList.Clear();
		// Zを描くエフェクト（左から手前、対角線、奥に移動しながら出現）
		var delay = new float[] { 0.2f, 0.4f, 0.6f };
		for( var i = 0 ; i < EFFECT_OFFSETS.Length ; i++ )
		{
			// playSE is a fresh local on each iteration, so each listener keeps its own value and
			// only the first effect plays the activation sound.
			var playSE = i == 0;

			var invoker = BattleEffectManager.Instance.PlayEffect( BattleEffectManager.Instance.GetBuilder()
			 .SetCode( KEY_EFFECT_ID + i )
			 .SetRelativePosition( hitArea.CachedTransform, EFFECT_OFFSETS[i] )
			 .SetDelay( delay[i] )
			 .SetOnPlayListener( () =>
			 {
				 if( playSE )
				 {
					 TorokkoSound.PlayCommandActivateSe( m_CommandId, GetPosition() );
				 }
			 } )
			);
            m_InvokerList.Add( invoker );
        }
	}

    protected override void Execute( BaseBattleEffect.ResultData resultData )
	{
        for( int i = 0; i < m_InvokerList.Count; i++ )
        {
            var invoker = m_InvokerList[i];
            if ( invoker != null ) {
                // Index i pairs this invoker with its own offset. Vector3 is a struct, so offset
                // is a copy and the static table stays unchanged; the first entry becomes (-2,
                // 1.59, 1.55).
                var offset = EFFECT_OFFSETS[i];
                offset.y -= 1.25f;
                invoker.SetRelativePosition( m_Player.Team.transform, resultData.position, offset );
            }
        }
        m_InvokerList.Clear();
	}

	protected override void Hit( BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position )
	{
		base.Hit( target, hitInfo, position );
		TorokkoSound.PlayCommandHitSe( m_CommandId, target.Position );
	}
}
