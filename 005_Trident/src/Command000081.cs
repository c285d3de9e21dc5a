/*
 * Plays the spirit-away command. Activate starts the animation and the activation sound. The first
 * update of a registered hit area plays the first effect there, keeps its invoker, and schedules
 * the execute sound 0.2 s later. Transport moves that kept effect onto the destination team and
 * plays the second effect on it. The kept invoker is the state shared between CreateHitArea and
 * Transport.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 幽鬼失踪の挙動
/// </summary>
public class Command000081 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID1 = 8101;
	private const int KEY_EFFECT_ID2 = 8102;

	// エフェクトオブジェクト
	private EffectInvoker m_Invoker;

	/// <summary>
	/// ジャンプするかどうかを取得する
	/// </summary>
	protected override bool isJump
	{
		get { return true; }
	}

	/// <summary>
	/// 着地挙動の遅延時間
	/// </summary>
	protected override float landDelay
	{
		// Landing starts 0.1 s after the base Land call on execute, cancel or remove.
		get { return 0.1f; }
	}

	/// <summary>
	/// リソースから読み込むかどうかを取得する
	/// </summary>
	/// <returns>リソースから読み込むならtrue</returns>
	public override bool DoLoadFromResources()
	{
		return false;
	}

	/// <summary>
	/// エフェクトパスを取得する
	/// </summary>
	/// <returns>エフェクトパスの辞書</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		var result = new Dictionary<int, string>();
		result.Add(KEY_EFFECT_ID1, "ef_spiritAway");
		result.Add(KEY_EFFECT_ID2, "ef_spritAwayVanish");
		return result;
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);

		// SE
		TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
	}

	/// <summary>
	/// ヒットエリア生成時の挙動を行う
	/// </summary>
	protected override void CreateHitArea(BattleHitArea hitArea)
	{
		// エフェクト再生
		m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID1)
				.SetRelativePosition(hitArea.transform, EFFECT_OFFSET)
				.AddOnDelayListener(0.2f, () => {
					// SE
					TorokkoSound.PlayCommandExecuteSe(m_CommandId, m_Player.Team.Position);
				})
		);
	}

	/// <summary>
	/// 移動時の挙動を行う
	/// </summary>
	protected override void Transport(BattleTeam target)
	{
		// エフェクト座標調整
		if (m_Invoker != null) {
			// Reattaches the first effect to the destination team's transform, so it follows the
			// moved team instead of staying at the hit area. This step is skipped if no hit area
			// has created the effect yet.
			m_Invoker.SetRelativePosition(target.transform, EFFECT_OFFSET);
		}

		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID2)
				.SetRelativePosition(target.transform, EFFECT_OFFSET)
		);
	}

	// エフェクトのオフセット
	private static readonly Vector3 EFFECT_OFFSET = new Vector3(0f, 2.5f, -1.3f);
}
