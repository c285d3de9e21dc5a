/*
 * Plays a staged effect sequence on a team: set, hit, a looping hit with a looping sound, and an
 * end effect on removal. Each stage's play listener stops the stage before it, so the hand-off
 * runs through the shared invoker fields. A sync call starts only the loop, and starts it at once.
 * Remove plays the end effect, first waiting for the hit effect to fire, and that end effect stops
 * every earlier stage. The loop sound fades out in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// 操作技(ID:20103001).
/// </summary>
public class EffectGroup201030 : BaseEffectGroupAction
{
	/// <summary>
	/// 操作セットエフェクトキー.
	/// </summary>
	public static readonly int SET_KEY_EFFECT_ID = 20103001;
	/// <summary>
	/// ヒットエフェクトキー
	/// </summary>
	private const int HIT_KEY_EFFECT_ID = 20103002;
	/// <summary>
	/// ヒットループエフェクトキー
	/// </summary>
	private const int HIT_LOOP_KEY_EFFECT_ID = 20103003;
	/// <summary>
	/// ヒットエンドエフェクトキー
	/// </summary>
	private const int HIT_END_KEY_EFFECT_ID = 20103004;
	/// <summary>
	/// セットエフェクト再生遅延時間
	/// </summary>
	private const float SET_EFFECT_DELAY = 0.1f;
	/// <summary>
	/// ヒットエフェクト再生遅延時間
	/// </summary>
	private const float HIT_EFFECT_DELAY = 0.38f;
	/// <summary>
	/// ヒットループエフェクト再生遅延時間
	/// </summary>
	private const float HIT_LOOP_EFFECT_DELAY = 0.61f;
	/// <summary>
	/// オフセット.
	/// </summary>
	private readonly Vector3 MANIPULATE_EFFECT_OFFSET = new Vector3(0.0f, 0.22f, -1.6f);
	/// <summary>
	/// セットエフェクトインボーカー.
	/// </summary>
	private EffectInvoker m_SetInvoker;
	/// <summary>
	/// ヒットエフェクトインボーカー.
	/// </summary>
	private EffectInvoker m_HitInvoker;
	/// <summary>
	/// ヒットループエフェクトインボーカー.
	/// </summary>
	private EffectInvoker m_LoopInvoker;
	/// <summary>
	/// ヒットループSE
	/// </summary>
	private uint m_LoopSe;

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();

		paths.Add(EffectGroup201030.SET_KEY_EFFECT_ID, "ef_manipulate_set");
		paths.Add(EffectGroup201030.HIT_KEY_EFFECT_ID, "ef_manipulate_hit");
		paths.Add(EffectGroup201030.HIT_LOOP_KEY_EFFECT_ID, "ef_manipulate_hit_lp");
		paths.Add(EffectGroup201030.HIT_END_KEY_EFFECT_ID, "ef_manipulate_hit_end");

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
		// The hit and loop effects below anchor to m_EffectTeam, not to the team argument; this
		// class never assigns that field.
		base.EffectTeam( team, data, isSync);

		// Timing for a fresh start: set at 0.1 s, hit at 0.38 s, loop at 0.61 s. Each later stage
		// stops the earlier one when it begins to play.
		if( isSync == false) {
			m_SetInvoker = BattleEffectManager.Instance.PlayEffect(
				BattleEffectManager.Instance.GetBuilder().SetCode(EffectGroup201030.SET_KEY_EFFECT_ID)
				.SetSortLayer(eEffectSortLayer.Oneshot)
				.SetDelay(EffectGroup201030.SET_EFFECT_DELAY).SetRelativePosition(team.CachedTransform,MANIPULATE_EFFECT_OFFSET)
			);

			m_HitInvoker = BattleEffectManager.Instance.PlayEffect(
				BattleEffectManager.Instance.GetBuilder().SetCode(EffectGroup201030.HIT_KEY_EFFECT_ID)
				.SetSortLayer(eEffectSortLayer.Oneshot)
				.SetDelay(EffectGroup201030.HIT_EFFECT_DELAY).SetRelativePosition(m_EffectTeam.CachedTransform,MANIPULATE_EFFECT_OFFSET)
				.SetOnPlayListener( delegate() {
					if( m_SetInvoker != null) {
						BattleEffectManager.Instance.StopEffect( m_SetInvoker);
					}
				})
			);

			PlayLoopEffect( EffectGroup201030.HIT_LOOP_EFFECT_DELAY);
		}else{
			// On sync the set and hit stages are skipped, so m_SetInvoker and m_HitInvoker keep
			// whatever they held before.
			PlayLoopEffect( 0.0f);
		}
	}

	private void PlayLoopEffect( float delayTime)
	{
		// SEを再生.
		m_LoopSe = TorokkoSound.PlayCommandExecuteSe( CommandID.MANIPULATION, m_EffectTeam.CachedTransform.position);

		// The loop's play listener stops the hit effect. Its destroy listener starts a fade only
		// while m_LoopSe is nonzero, and the fade sets m_LoopSe back to 0 only after it ends.
		m_LoopInvoker = BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder().SetCode(EffectGroup201030.HIT_LOOP_KEY_EFFECT_ID)
			.SetSortLayer(eEffectSortLayer.Oneshot).SetLoop(true).SetDelay( delayTime).SetRelativePosition(m_EffectTeam.CachedTransform,MANIPULATE_EFFECT_OFFSET)
			.SetOnPlayListener( delegate{
				if( m_HitInvoker != null) {
					BattleEffectManager.Instance.StopEffect( m_HitInvoker);
				}
			})
			.SetOnDestroyListener(delegate {
				//2ループ以上変えずにSEを止める
				if (m_LoopSe != 0)
				{
					TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine( m_LoopSe, delegate {
						m_LoopSe = 0;
					}));
				}
			})
		);
	}

	/// <summary>
	/// 外部からエフェクトが解除された
	/// </summary>
	protected override void Remove( EffectData data, bool isForce)
	{
		base.Remove( data, isForce);

		// 終了効果を再生.
		if( m_HitInvoker != null && m_HitInvoker.IsFired == false) {
			// The hit invoker exists but has not fired yet, so the end effect is deferred until it
			// does.
			TorokkoManager.Instance.StartCoroutine( this.WaitHitEndEffectInvokerCoroutine());
		}else{
			// Either there is no hit invoker, as after a sync start, or it has already fired, so
			// the end effect plays at once.
			this.PlayHitEndEffect();
		}

		//2ループ以上変えずにSEを止める
		if (m_LoopSe != 0)
		{
			TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine(m_LoopSe, delegate {
				m_LoopSe = 0;
			}));
		}
	}

	/// <summary>
	/// 終了エフェクトを再生する
	/// </summary>
	private void PlayHitEndEffect()
	{
		// No delay is set, and RemoveInvoker runs the moment this effect starts, stopping set, hit
		// and loop together.
		BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder().SetCode(EffectGroup201030.HIT_END_KEY_EFFECT_ID)
			.SetSortLayer(eEffectSortLayer.Oneshot).SetRelativePosition(m_EffectTeam.CachedTransform,MANIPULATE_EFFECT_OFFSET)
			.SetOnPlayListener( this.RemoveInvoker)
		);
	}

	/// <summary>
	/// エフェクトインボーカー消去.
	/// </summary>
	private void RemoveInvoker()
	{
		if( m_SetInvoker != null) {
			BattleEffectManager.Instance.StopEffect( m_SetInvoker);
		}

		if( m_HitInvoker != null) {
			BattleEffectManager.Instance.StopEffect( m_HitInvoker);
		}

		if( m_LoopInvoker != null) {
			BattleEffectManager.Instance.StopEffect( m_LoopInvoker);
		}
	}

	/// <summary>
	/// ヒットインボーカー待ちコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitHitEndEffectInvokerCoroutine()
	{
		// Polls IsFired once per frame. With a null hit invoker it skips the wait and plays the
		// end effect on its first step.
		if( m_HitInvoker != null) {
			// 効果終了目印が無くなるまで待機する.
			while( m_HitInvoker.IsFired == false) {
				yield return null;
			}
		}

		// 終了効果を再生.
		this.PlayHitEndEffect();
	}

	/// <summary>
	/// ループSE停止コルーチン
	/// </summary>
	/// <param name="seId"></param>
	/// <param name="onEnd"></param>
	/// <returns></returns>
	private IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd)
	{
		// Lowers the volume by Time.deltaTime each frame: from 1.0 it reaches 0.1 in about 0.9 s,
		// then the sound stops. A starting volume at or below 0.1 stops at once.
		float volume = SoundManager.GetVolumeSEDirect(seId);
		while (volume > 0.1f)
		{
			volume -= Time.deltaTime * 1;
			SoundManager.SetVolumeSEDirect(seId, volume);
			yield return null;
		}

		SoundManager.StopSEDirect(seId);
		// One frame passes after stopping before onEnd runs, so m_LoopSe stays nonzero until then.
		yield return null;

		if (onEnd != null)
		{
			onEnd();
		}
	}
}
