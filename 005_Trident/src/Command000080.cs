using System.Collections.Generic;
using UnityEngine;
using Results = ASClientOperations.Room.Game.Base;

/// <summary>
/// 振り向き一閃の挙動
/// </summary>
public class Command000080 : BaseCommandAction
{
	// キーエフェクトID
	private const int KEY_EFFECT_ID = 8001;

	/// <summary>
	/// ジャンプするかどうかを取得する
	/// </summary>
	protected override bool isJump
	{
		get { return true; }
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
		result.Add(KEY_EFFECT_ID, "ef_shuriken");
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
				.SetRelativePosition(hitArea.CachedTransform, new Vector3(2f, 2f, -1.30f))
				.AddOnDelayListener(0.25f, () => {
					// The throw sound comes 0.25 s into the effect, at the thrower's team
					// position.
					TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
				})
		);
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
        // 0.25 s into "atk2" the weapon is hidden, at the same time as the throw sound.
        result.Add("SHURIKEN", new AnimationCallbackData("atk2", 0.25f,
            () => m_Player.ShowWeapon(false)));

        return result;
    }
}
