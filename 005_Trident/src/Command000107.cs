/*
 * Plays the robbery command. Activate clears the stored target. Execute reads the target user ID
 * and command number from the result, but only when the result has that type. Hit plays the
 * robbery effect and, if both values were set, shows the taken command in a balloon over the
 * target. The order Activate, Execute, Hit matters: Hit relies on the fields Execute filled, and
 * Activate resets them for each use.
 */
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 強奪の挙動
/// </summary>
public class Command000107 : BaseCommandAction
{
	/// <summary>
	/// Exposes the balloon's effect key for use outside this class.
	/// </summary>
	public static int RobberedCommandBalloonId
	{
		get { return KEY_EFFECT_ID2; }
	}

	// キーエフェクトID
	private const int KEY_EFFECT_ID1 = 10701;
	private const int KEY_EFFECT_ID2 = 10702;

	// 対象ユーザーID
	private ulong m_TargetUserId;
	// 対象コマンド
	private byte m_CommandNumber;
	// 強奪されたコマンドの吹き出し
	private RobberedCommandBalloon m_RobberedBalloon;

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
	public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
	{
		var result = new System.Collections.Generic.Dictionary<int, string>();
		result.Add(KEY_EFFECT_ID1, "ef_robbery");
		return result;
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// Resetting on every activation stops an earlier use's target from producing a balloon
		// when this execution's result lacks command-number data.
		m_TargetUserId = 0;
		m_CommandNumber = 0;
		m_RobberedBalloon = null;

		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// とりあえず、ターゲットユーザIDとコマンドNoを取る
		if (resultData.baseData is Results.CommandResultCommandNumber)
		{
			// Any other result type leaves both fields at zero, so Hit skips the balloon.
			var r = (Results.CommandResultCommandNumber)resultData.baseData;
			m_TargetUserId = r.userId;
			m_CommandNumber = r.commandNumber;
		}
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	protected override void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		// エフェクト再生
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
			SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
				.SetCode(KEY_EFFECT_ID1)
				.SetRelativePosition(target.transform, new Vector3 (0f, 0f, -1.6f))
				.SetOnPlayListener(() => {
					TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
				})
		);

		// 強奪されたバルーンを表示
		if (m_TargetUserId != 0 && m_CommandNumber != 0) {
			// プレイヤー検索
			BattlePlayer player = target.GetPlayerByUserId(m_TargetUserId);
			// If the user is not on the hit team, only the robbery effect plays.
			if (player != null) {
				// コマンドID検索
				ASBattleMasterData.CommandID commandId = player.GetCommandIdByNumber(m_CommandNumber);
				// エフェクト再生
				var invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
					SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
						.SetCode(KEY_EFFECT_ID2)
						.SetRelativePosition(target.transform, new Vector3 (0f, 0f, -1.3f))
				);
				m_RobberedBalloon = invoker.GetComponent<RobberedCommandBalloon> ();

				// バルーン生成
				var builder = new BaseCommandBalloon.Builder();
				builder.SetCommandId(commandId);
				builder.SetTeamId(target.TeamId);
				builder.SetMob((target.TeamType == ASClientOperations.Room.Game.Base.TeamType.MOB));

                // The direction flag is true when the caster's team is at or left of the target on
                // the world x axis. For example, caster x 2 and target x 5 give true, and caster x
                // 6 and target x 5 give false.
                m_RobberedBalloon.SetDirection(m_Player.Team.CachedTransform.GetWorldPosX() <= target.CachedTransform.GetWorldPosX());
				m_RobberedBalloon.Show(builder);
			}
		}
	}
}
