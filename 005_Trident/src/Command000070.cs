/*
 * Plays the thunder-charge command without a jump. Activate only starts the player animation.
 * Execute attaches one charge effect to the player's transform on the attach sort layer. Because
 * the activation sound is tied to that effect starting, it is heard at execution rather than at
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// サンダーチャージの挙動
/// </summary>
public class Command000070 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 7001;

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
		result.Add(KEY_EFFECT_ID, "ef_thunderCharge");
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
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID)
				.SetSortLayer(eEffectSortLayer.Attach)
				.SetRelativePosition(m_Player.CachedTransform, new Vector3(0.72f, 2.5f, -1.6f))
				.SetOnPlayListener(() => {
					// The sound plays at the team position, not at the player transform the effect
					// is attached to.
					TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
				})
		);
	}
}
