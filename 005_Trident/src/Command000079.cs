/*
 * Plays the stealth command without a jump. Activate starts the magic animation and an effect at
 * the team, with the activation sound scheduled 0.2 s into that effect. Execute keeps the base
 * behaviour and adds the execute sound at the team position.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// ステルスの挙動
/// </summary>
public class Command000079 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 7901;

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
		result.Add(KEY_EFFECT_ID, "ef_stealthilyStep");
		return result;
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Magic, false);

		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID)
				.SetSortLayer(eEffectSortLayer.Attach)
				.SetRelativePosition(m_Player.Team.CachedTransform, new Vector3(0f, 0f, -1.30f))
				.AddOnDelayListener(0.2f, () => {
					// AddOnDelayListener schedules the sound 0.2 s after the effect starts,
					// instead of playing it exactly when the effect begins.
					TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
				})
		);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// The base Execute runs first, so anything it does on execution happens before the sound
		// below.
		base.Execute(resultData);

		TorokkoSound.PlayCommandExecuteSe(m_CommandId, m_Player.Team.Position);
	}
}
