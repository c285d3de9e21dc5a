/*
 * Drives a parry stance on a team: a start effect and a looping effect while it is active, then
 * player animations and notifications when it ends. EffectTeam and Add both tell m_ActivatePlayer
 * that the group has begun. EffectTeam plays the start effect at 0.1 s and the loop at 0.33 s, and
 * the loop stops the start effect when it plays; a sync call starts only the loop, at once. Remove
 * picks a forced or normal end motion by isForce, notifies the end, and stops and unregisters both
 * invokers immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// パリィ(ID:20103601).
/// </summary>
public class EffectGroup201036 : BaseEffectGroupAction
{
	/// <summary>
	/// 開始エフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID_01 = 20103601;
	/// <summary>
	/// ループエフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID_02 = 20103602;
	/// <summary>
	/// エンドエフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID_03 = 20103603;
	/// <summary>
	/// 開始エフェクト再生遅延時間
	/// </summary>
	private const float EFFECT_START = 0.1f;
	/// <summary>
	/// ループエフェクト再生遅延時間
	/// </summary>
	private const float EFFECT_LOOP = 0.33f;
	/// <summary>
	/// 開始エフェクトインボーカー.
	/// </summary>
	private EffectInvoker m_Invoker_01;
	/// <summary>
	/// ループエフェクトインボーカー.
	/// </summary>
	private EffectInvoker m_Invoker_02;

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();

		paths.Add( KEY_EFFECT_ID_01, "ef_parry");
		paths.Add( KEY_EFFECT_ID_02, "ef_parry_loop");
		paths.Add( KEY_EFFECT_ID_03, "ef_parry_end");

		return paths;
	}

	/// <summary>
	/// 外部リソース読み込み判定取得.
	/// </summary>
	/// <returns><c>true</c>, if from resources was doed, <c>false</c> otherwise.</returns>
	public override bool DoLoadFromResources()
	{
		return false;
	}

	/// <summary>
	/// チームに対して効果を再生する
	/// </summary>
	protected override void EffectTeam( BattleTeam team, EffectData data, bool isSync)
	{
		// The begin notification goes out before any effect, for sync and non-sync calls alike;
		// base.EffectTeam is not called.
		if( m_ActivatePlayer != null) {
			m_ActivatePlayer.NotifyEffectGroupBegin( team.TeamId, data, isSync);
		}

		if( isSync == false) {
			// 開始効果を再生.
			this.m_Invoker_01 = BattleEffectManager.Instance.PlayEffect(
				BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_01)
				.SetSortLayer(eEffectSortLayer.Attach).SetRelativePosition( team.CachedTransform, new Vector3( 0.0f, 1.2f, 0.0f))
				.SetDelay( EffectGroup201036.EFFECT_START)
			);

			PlayLoopEffect( EffectGroup201036.EFFECT_LOOP);
		}else{
			// On sync the start effect is skipped, so m_Invoker_01 keeps its previous value.
			PlayLoopEffect( 0.0f);
		}
	}

	/// <summary>
	/// The loop anchors to m_EffectTeam rather than the team passed to EffectTeam, 1.2 units above
	/// it like the start effect.
	/// </summary>
	private void PlayLoopEffect( float delayTime)
	{
		// ループ効果を再生
		this.m_Invoker_02 = BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_02)
			.SetSortLayer(eEffectSortLayer.Oneshot).SetLoop(true).SetDelay( delayTime)
			.SetRelativePosition(m_EffectTeam.CachedTransform,new Vector3( 0.0f, 1.2f, 0.0f))
			.SetOnPlayListener( delegate() {
				if( m_Invoker_01 != null) {
					BattleEffectManager.Instance.StopEffect( m_Invoker_01);
				}
			})
		);
	}

	/// <summary>
	/// 効果がアタッチされる時.
	/// </summary>
	/// <param name="data">結果情報.</param>
	protected override void Add( UInt64 teamId, EffectData data, bool isSync)
	{
		if( m_ActivatePlayer != null) {
			m_ActivatePlayer.NotifyEffectGroupBegin( teamId, data, isSync);
		}
	}

	/// <summary>
	/// 外部からエフェクトが解除された
	/// </summary>
	protected override void Remove(EffectData data,  bool isForce)
	{
		if( m_ActivatePlayer != null) {
			// isForce true plays the hit sound, the Unique1LoopSheep_End animation and a 0.5 value
			// in SetJumpAction. Otherwise it plays Unique1LoopEnd with 0.0.
			if( isForce == true) {
				// ダメージキャンセルで強制解除された場合はやられモーション.
				TorokkoSound.PlayCommandHitSe( CommandID.PARRY, m_ActivatePlayer.CachedTransform.position);
				m_ActivatePlayer.PlayPlayerAnimation( (int)BattlePlayer.eAction.Unique1LoopSheep_End, false, 1);
				m_ActivatePlayer.SetJumpAction( eActionMotionState.Execute, eActionMotionState.None, null, 0.5f);
			}else{
				m_ActivatePlayer.PlayPlayerAnimation( (int)BattlePlayer.eAction.Unique1LoopEnd, false, 1);
				m_ActivatePlayer.SetJumpAction( eActionMotionState.Execute, eActionMotionState.None, null, 0.0f);
			}
		}

		// The end is notified after the motion is chosen and before the invokers are stopped.
		if( m_ActivatePlayer != null) {
			m_ActivatePlayer.NotifyEffectGroupEnd( this.m_EffectGroupId);
		}

		// StopEffectImmediate is used here, and each field is nulled after unregistering, so a
		// second Remove skips these blocks.
		if( m_Invoker_01 != null) {
			// 開始効果を終了.
			BattleEffectManager.Instance.StopEffectImmediate( m_Invoker_01);
			RemoveEffectInvoker( m_Invoker_01);
			m_Invoker_01 = null;
		}

		if( m_Invoker_02 != null) {
			// ループ効果を終了.
			BattleEffectManager.Instance.StopEffectImmediate( m_Invoker_02);
			RemoveEffectInvoker( m_Invoker_02);
			m_Invoker_02 = null;
		}
	}
}
