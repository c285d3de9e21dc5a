/*
 * Plays the lightning-attack command. The base class handles the jump and the landing, which comes
 * 0.1 s after Land. Execute fires the same effect five times around the result position, each 25
 * ms after the previous one, and plays the execute sound only once.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// ライトニングアタックの挙動
/// </summary>
public class Command000069 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 6901;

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
		result.Add(KEY_EFFECT_ID, "ef_thunderbolt");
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
		// Each offset is paired by index with the delay at the same index, so the two arrays must
		// keep the same length.
		var offsets = new Vector3[]{
			new Vector3(1.6f, -0.69f, 1.55f),
			new Vector3(-2f, -0.69f, 1.55f),
			new Vector3(2.2f, -0.69f, -1.41f),
			new Vector3(-2f, -1.05f, -5.87f),
			new Vector3(1.6f, -1.05f, -5.87f),
		};
		// Delays run from 0 to 0.1 s in steps of 0.025 s, so the last strike, at index 4, starts
		// 0.1 s after Execute.
		var delays = new float[]{0.0f, 0.025f, 0.05f, 0.075f, 0.1f};
		for (int i = 0; i < offsets.Length; i++)
		{
			// エフェクト再生
			bool isPlaySe = (i == offsets.Length - 1);
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
				SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
					.SetCode(KEY_EFFECT_ID)
					.SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, offsets[i])
					.SetDelay(delays[i])
					.SetOnPlayListener(() => {
						// Only the final strike plays the sound (i == 4 with five offsets). The
						// sound therefore lines up with the last bolt rather than the first.
						if (isPlaySe) {
							TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
						}
					})
			);
		}
	}
}
