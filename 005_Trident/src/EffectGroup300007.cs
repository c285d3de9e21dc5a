using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 連鎖の雷(ID:30000701).
/// </summary>
public class EffectGroup300007 : BaseEffectGroupAction
{
	/// <summary>
	/// 効果エフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID = 30000701;
	/// <summary>
	/// コンボ数.
	/// </summary>
	private int m_Combo;

	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		// The same icon name is used by several ability groups.
		get { return "icon_st_ability_011"; }
	}

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();
		// Resources path of the combo popup, loaded because DoLoadFromResources returns true.
		paths.Add( KEY_EFFECT_ID, "Battle/Ability/AbilityCombo");
		return paths;
	}

	/// <summary>
	/// 外部リソース読み込み判定取得.
	/// </summary>
	/// <returns><c>true</c>, if from resources was doed, <c>false</c> otherwise.</returns>
	public override bool DoLoadFromResources()
	{
		return true;
	}

	/// <summary>
	/// エフェクトを再生するかビットの有無で判断する
	/// </summary>
	/// <returns></returns>
	public override bool IsSetEffectFromEffectBit(uint bitArray, int combo = 0)
	{
		// This ignores the bits and plays only when the combo count is positive; 0 or a negative
		// count shows nothing.
		return (combo > 0);
	}

	/// <summary>
	/// エフェクトに渡すコンボ数設定.
	/// </summary>
	/// <param name="combo">コンボ数.</param>
	public void SetComboNum(int combo)
	{
		// Must be set before EffectOffset runs, because the popup reads m_Combo when it is
		// created.
		m_Combo = combo;
	}

	/// <summary>
	/// エフェクトオフセット
	/// </summary>
	/// <param name="transform">TransForm</param>
	/// <param name="offset">オフセット値</param>
	/// <param name="scale">スケール値</param>
	/// <param name="delay">遅延値</param>
	protected override void EffectOffset(Transform transform, Vector3 offset, float scale, float delay)
	{
		base.EffectOffset(transform, offset, scale, delay);

		//跳ねる演出が入るので
		Vector3 finalOffset = new Vector3(offset.x, offset.y + TorokkoConst.EFFECTIVE_ATTACK_OFFSET_Y, offset.z);
		// The extra delay and the slow-motion flags keep the popup in time whatever the game
		// speed.
		EffectInvoker invoker = BattleEffectManager.Instance.PlayEffect(
			BattleEffectManager.Instance.GetBuilder()
			.SetCode(KEY_EFFECT_ID)
			.SetDelay(delay + TorokkoConst.EFFECTIVE_ATTACK_EFFECT_DELAY)
			.SetRelativePosition(transform, finalOffset)
			.SetSortLayer(eEffectSortLayer.Damage)
			.SetIgnoreSlow(true)
			.SetScale(new Vector3(scale, scale, 1.0f))
			.SetDelayIgnoreSlow(true)
		);

		// Assumes the loaded prefab has an AbilityCombo component; otherwise GetComponent returns
		// null and the next line throws.
		AbilityCombo abilityCombo = invoker.GetComponent<AbilityCombo>();
		// The sprite format is set before the combo so the digits render with it.
		abilityCombo.SetSpriteNameFormat();
		abilityCombo.SetCombo(m_Combo);
		AddEffectInvoker(invoker);

	}
}
