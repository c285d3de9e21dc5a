/*
 * Plays the bear-call command in three stages. Activate starts the player animation and a call
 * effect beside the player. The first update of a registered hit area plays the bear effect there
 * and keeps its invoker. Execute then moves that kept effect to the result position. m_Invoker is
 * the state shared between CreateHitArea and Execute, so Execute does nothing while it is still
 * null, for example when no hit area has reported an update before execution.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 熊の呼び出しの挙動
/// </summary>
public class Command000075 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID1 = 7501;
	private const int KEY_EFFECT_ID2 = 7502;

	// 熊のエフェクトインボーカー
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
		get { return 0.3f; }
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
		result.Add(KEY_EFFECT_ID1, "ef_bear_call");
		result.Add(KEY_EFFECT_ID2, "ef_bear");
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

		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID1)
				.SetSortLayer(eEffectSortLayer.Attach)
				.SetRelativePosition(m_Player.CachedTransform, new Vector3(-0.5f, 1.37f, -0.3f))
				.SetDelay(0.3f)
				.SetOnPlayListener(() => {
					// With no target team, the activation sound falls back to the caster's team
					// position.
					if (targetTeam == null) {
						TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
					} else {
						TorokkoSound.PlayCommandActivateSe(m_CommandId, targetTeam.Position);
					}
				})
		);
	}

	/// <summary>
	/// ヒットエリア生成時の挙動を行う
	/// </summary>
	protected override void CreateHitArea(BattleHitArea hitArea)
	{
		// エフェクト再生
		m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID2)
				.SetRelativePosition(hitArea.CachedTransform, EFFECT_OFFSET)
				.SetDelay(0.4f)
		);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// 座標調整
		if (m_Invoker != null) {
			// Re-places the bear effect that is already playing instead of starting a new one,
			// using the same offset it was created with.
			m_Invoker.SetAbsolutePosition(resultData.position, EFFECT_OFFSET);

			TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID._000075, resultData.position);
		}
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	protected override void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		// The base Hit is empty. BaseHit, which calls this method, shows damage or guard and bends
		// the target back after this method returns.
		base.Hit(target, hitInfo, position);

		TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
	}

	// エフェクトの座標調整（レイヤー変更するため再調整用）
	private static readonly Vector3 EFFECT_OFFSET = new Vector3(-2f, 0.6f, -1.30f);
}
