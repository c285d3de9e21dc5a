/*
 * Plays a looping effect with a looping sound above a team while the group is active. EffectTeam
 * starts both and registers the invoker. Remove only reserves a loop finish with the effect
 * manager, and the effect's destroy listener then fades the sound out frame by frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 猛威の手(ID:20103901).
/// </summary>
public class EffectGroup201039 : BaseEffectGroupAction
{
	/// <summary>
	/// 効果エフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID = 20103901;
	/// <summary>
	/// 効果インボーカー.
	/// </summary>
	private EffectInvoker m_Invoker;
	/// <summary>
	/// 効果SE
	/// </summary>
	private uint m_LoopSe;

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();

		paths.Add( KEY_EFFECT_ID, "ef_asuraFuryHit");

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
		// SEを再生.
		m_LoopSe = TorokkoSound.PlayCommandExecuteSe( CommandID.RAMPAGE_HAND, team.CachedTransform.position);

		// 効果を再生.
		this.m_Invoker = BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID)
			.SetRelativePosition(team.CachedTransform,new Vector3( 0.0f, 3.3f, -1.3f))
			.SetLoop(true)
			.SetOnPlayListener( delegate() {
			})
			.SetOnDestroyListener(delegate{
				//2ループ以上変えずにSEを止める
				if (m_LoopSe != 0)
				{
					// The onEnd callback is empty, so m_LoopSe keeps the old sound ID after the
					// fade.
					TorokkoManager.Instance.StartCoroutine(StopLoopSeCoroutine( m_LoopSe, delegate {
					}));
				}
			})
		);
		this.AddEffectInvoker( m_Invoker);
	}

	/// <summary>
	/// 外部からエフェクトが解除された
	/// </summary>
	protected override void Remove(EffectData data,  bool isForce)
	{
		// 効果終了.
		if( this.m_Invoker != null) {
			// The effect is not stopped directly here, only reserved to finish, and nothing
			// happens if EffectTeam never ran.
			BattleEffectManager.Instance.ReserveLoopFinish( this.m_Invoker);
		}
	}

	/// <summary>
	/// ループSE停止コルーチン
	/// </summary>
	/// <param name="seId"></param>
	/// <param name="onEnd"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd)
	{
		// Lowers the volume by Time.deltaTime per frame: at 60 fps each step subtracts about
		// 0.0167, so from 1.0 the stop comes after about 54 frames.
		float volume = SoundManager.GetVolumeSEDirect(seId);
		while (volume > 0.1f)
		{
			volume -= Time.deltaTime * 1;
			SoundManager.SetVolumeSEDirect(seId, volume);
			yield return null;
		}

		SoundManager.StopSEDirect(seId);
		yield return null;

		if (onEnd != null)
		{
			onEnd();
		}
	}
}
