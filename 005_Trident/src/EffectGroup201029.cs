/*
 * Shows a hit effect and then a looping zone effect on the team, both at IVY_ZONE_EFFECT_OFFSET
 * from m_EffectTeam. On a fresh hit the one-shot starts after 0.413 s and the loop after 0.593 s;
 * on sync only the loop plays, with no delay. The loop's play listener stops the hit effect.
 * Remove asks the manager to finish the loop and plays an end effect once it has finished.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;

public class EffectGroup201029 : BaseEffectGroupAction
{
	private const int HIT_KEY_EFFECT_ID = 20102901;
	private const int HIT_LOOP_KEY_EFFECT_ID = 20102902;
	private const int HIT_END_KEY_EFFECT_ID = 20102903;
	/// <summary>
	/// The loop begins 0.18 s after the hit effect (0.593 - 0.413), and its play listener then
	/// stops the hit effect.
	/// </summary>
	private const float HIT_EFFECT_DELAY = 0.413f;
	private const float HIT_LOOP_EFFECT_DELAY = 0.593f;

	/// <summary>
	/// Neither invoker is registered with AddEffectInvoker; the fields are the only way the
	/// listener and Remove can reach them.
	/// </summary>
	private EffectInvoker m_HitInvoker;
	private EffectInvoker m_LoopInvoker;

	private readonly Vector3 IVY_ZONE_EFFECT_OFFSET = new Vector3( 0f, 0.05f, -1.6f );

	public override bool DoLoadFromResources()
	{
		return false;
	}


	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> effectPaths = new Dictionary<int, string>();
		effectPaths.Add( HIT_KEY_EFFECT_ID, "ef_ivyZone_hit" );
		effectPaths.Add( HIT_LOOP_KEY_EFFECT_ID, "ef_ivyZone_hit_loop" );
		effectPaths.Add( HIT_END_KEY_EFFECT_ID, "ef_ivyZone_hit_end" );
		return effectPaths;
	}


	protected override void EffectTeam( BattleTeam team, EffectData data, bool isSync )
	{
		base.EffectTeam( team, data, isSync );
		// Placement here and in PlayLoopEffect uses m_EffectTeam, not the team argument.
		if( !isSync )
		{
			m_HitInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
							SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
																		.SetCode( HIT_KEY_EFFECT_ID )
																		.SetSortLayer( eEffectSortLayer.Oneshot )
																		.SetDelay( HIT_EFFECT_DELAY )
																		.SetRelativePosition( m_EffectTeam.CachedTransform, IVY_ZONE_EFFECT_OFFSET )
							);

			PlayLoopEffect( HIT_LOOP_EFFECT_DELAY );
		}
		else
		{
			PlayLoopEffect( 0f );
		}
	}


	private void PlayLoopEffect( float delayTime )
	{
		m_LoopInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
						SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
															.SetCode( HIT_LOOP_KEY_EFFECT_ID )
															.SetSortLayer( eEffectSortLayer.Oneshot )
															.SetLoop( true )
															.SetDelay( delayTime )
															.SetRelativePosition( m_EffectTeam.CachedTransform, IVY_ZONE_EFFECT_OFFSET )
															.SetOnPlayListener( delegate
																				{
																					// Skipped when no hit effect was stored, as on a
																					// first sync.
																					if( m_HitInvoker != null )
																					{
																						SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect( m_HitInvoker );
																					}
																				} )
						);
	}


	protected override void Remove( EffectData data, bool isForce )
	{
		base.Remove( data, isForce );
		// The loop is not stopped directly: the manager finishes it, and the callback then plays
		// the end effect at the team offset.
		if( m_LoopInvoker != null )
		{
			SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish( m_LoopInvoker,
																					delegate( AbEffectInvoker obj )
																					{
																						SingletonMonoBehaviour<BattleEffectManager>.Instance
																							.PlayEffect( SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
																											.SetCode( HIT_END_KEY_EFFECT_ID )
																											.SetSortLayer(
																												eEffectSortLayer.Oneshot )
																											.SetRelativePosition( m_EffectTeam.CachedTransform, IVY_ZONE_EFFECT_OFFSET ) );
																					} );
		}
	}
}
