using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 猛風の挙動
/// </summary>
public class Command000082 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 8201;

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
		get { return 0.2f; }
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
		result.Add(KEY_EFFECT_ID, "ef_braggartWind");
		return result;
	}

	/// <summary>
	/// コマンド発動時の初期挙動を行う
	/// </summary>
	/// <param name="targetTeam">対象チーム、なければnull</param>
	public override void Activate(BattleTeam targetTeam)
	{
		// プレイヤーアニメ起動
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false);
	}

	/// <summary>
	/// 実行時の挙動を行う
	/// </summary>
	/// <param name="resultData">実行情報</param>
	protected override void Execute(ResultData resultData)
	{
		// オフセット
		var offsets = new Vector3[]{
			new Vector3(-3.0f, 0f, -4.37f),
			new Vector3(-3.0f, 0f, -1.41f),
			new Vector3(-3.0f, 0f, 1.55f),
		};

		// ディレイ
		var delays = new float[]{0.0f, 0.0125f, 0.025f};

		// Three gusts in a column 12.5 ms apart; offsets and delays must keep the same length.
		for (int i = 0; i < offsets.Length; i++)
		{
			// 実行SEは最初のみ
			bool isPlaySe = (i == 0);
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
				SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder ()
					.SetCode(KEY_EFFECT_ID)
					.SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, offsets[i])
					.SetDelay(delays[i])
					.SetOnPlayListener(() => {
						if (isPlaySe) {
							TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
						}
					})
			);
		}
	}

	/// <summary>
	/// 当たった時の挙動を行う
	/// </summary>
	protected override void Hit(BattleTeam target, Results.ResultTeamInfo hitInfo, Vector3 position)
	{
		base.Hit(target, hitInfo, position);

		TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
	}

    /// <summary>
    /// Вернуть словарь с названием анимаций и временем в секундах срабатывания
    /// Функции обратного вызова
    /// </summary>
    /// <returns>Словарь имён анимаций и вызовов</returns>
    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        Dictionary<string, AnimationCallbackData> result = new Dictionary<string, AnimationCallbackData>();
        // The activate sound is timed to 0.38 s into "atk3" instead of playing on Activate.
        result.Add("ROUNDFAN",
            new AnimationCallbackData("atk3", 0.38f,
                () => TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition())));

        return result;
    }
}
