/*
 * Plays the slip-shot command. Activation only starts the player animation. The travelling effect
 * waits until a hit area registered through the base AddHitArea reports its first update, which is
 * what calls CreateHitArea. Execute then plays the hit effect at the absolute result position with
 * the same 2D offset. The player jumps on activation and lands 0.3 s after the base Land call.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// スリップショットの挙動
/// </summary>
public class Command000045 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 4501;
	private const int KEY_HIT_EFFECT_ID = 4502;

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
		// Landing starts 0.3 s after the base Land call, which is longer than the random shot's
		// 0.2 s.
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
		result.Add(KEY_EFFECT_ID, "ef_slipShot");
		result.Add(KEY_HIT_EFFECT_ID, "ef_slipShot_hit");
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
	/// ヒットエリア生成時の挙動を行う
	/// </summary>
	protected override void CreateHitArea(BattleHitArea hitArea)
	{
		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID)
				.SetRelativePosition(hitArea.CachedTransform, TorokkoConst.SLIPSHOT_2D_POSITION_OFFSET)
				.SetDelay(0.455f)
		);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// 命中エフェクトを再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_HIT_EFFECT_ID)
				.SetAbsolutePosition(resultData.position, TorokkoConst.SLIPSHOT_2D_POSITION_OFFSET)
		);
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	protected override void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		// Both the execute and hit sounds play here at the target team. A hit therefore produces
		// both sounds together, while Execute itself plays no sound.
		TorokkoSound.PlayCommandExecuteSe(m_CommandId, target.Position);
		TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
	}

	/// <summary>
	/// 当たらなかった時の挙動を行う
	/// </summary>
	protected override void Miss(Vector3 position)
	{
		// The passed position is used as is. When this is reached through the base SetRemoveData,
		// it is Vector3.zero, so the sound plays at the world origin.
		TorokkoSound.PlayCommandMissSe(m_CommandId, position);
	}
}
