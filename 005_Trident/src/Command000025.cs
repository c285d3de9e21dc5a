/*
 * Plays the random-shot command. Because isJump is true, the base SetActivateData makes the player
 * jump before Activate starts the player animation and a delayed launch effect. The base
 * SetExecuteData then lands the player after landDelay, and Execute places the hit effect at the
 * result position. Hit and miss sounds play at the caster's own team position rather than at the
 * target or the passed position. Each key ID is used both as a key in GetEffectPaths and as the
 * code passed to SetCode, so the two must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// ランダムショットの挙動
/// </summary>
public class Command000025 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 2501;
	private const int KEY_HIT_EFFECT_ID = 2502;

	/// <summary>
	/// ジャンプするかどうかを取得する
	/// </summary>
	protected override bool isJump
	{
		// Returning true makes the base Jump and Land drive the player's jump and scale motions
		// around activation and landing.
		get { return true; }
	}

	/// <summary>
	/// 着地挙動の遅延時間
	/// </summary>
	protected override float landDelay
	{
		// Seconds the base Land passes to the jump and scale actions, so landing starts 0.2 s
		// after an execute, cancel or remove call.
		get { return 0.2f; }
	}

	/// <summary>
	/// ガードエフェクトのSE名を取得する
	/// </summary>
	protected override string GuardSeName
	{
		get {
			return "cmdRandomShotGuard";
		}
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
		result.Add(KEY_EFFECT_ID, "ef_randomShot");
		result.Add(KEY_HIT_EFFECT_ID, "ef_randomShot_hit");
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
				.SetCode(KEY_EFFECT_ID)
				.SetRelativePosition(m_Player.CachedTransform, TorokkoConst.RANDOM_SHOT_2D_POSITION_OFFSET)
				.SetDelay(0.15f)
				.SetRotation(TorokkoConst.RANDOM_SHOT_2D_ROTATE)
				.SetOnPlayListener(() => {
					// The activation sound fires when the effect actually starts, which is after
					// the 0.15 s delay above, not at the moment Activate runs.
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
		// 命中エフェクトを再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_HIT_EFFECT_ID)
				.SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, new Vector3(0f, -1f, 0f))
				.SetScale(new Vector3(1.2f, 1.2f, 1f))
		);
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	protected override void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		// The position argument is ignored; the sound plays at the caster's team (GetPosition),
		// not at the hit target.
		TorokkoSound.PlayCommandHitSe(m_CommandId, GetPosition());
	}

	/// <summary>
	/// 当たらなかった時の挙動を行う
	/// </summary>
	protected override void Miss(Vector3 position)
	{
		// The base SetRemoveData also calls this with Vector3.zero; because GetPosition is used
		// instead, the miss sound still plays at the caster.
		TorokkoSound.PlayCommandMissSe(m_CommandId, GetPosition());
	}
}
