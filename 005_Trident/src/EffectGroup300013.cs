using System;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 猛毒の雷強化(ID:30001301).
/// </summary>
public class EffectGroup300013 : BaseEffectGroupAction
{
	/// <summary>
	/// 効果エフェクトキー
	/// </summary>
	private const int KEY_EFFECT_ID = 30001301;

	/// <summary>
	/// アイコン名取得.
	/// </summary>
	public override string iconName
	{
		get { return "icon_st_ability_011"; }
	}

	/// <summary>
	/// エフェクトリソースパス取得.
	/// </summary>
	/// <returns>パス</returns>
	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> paths = new Dictionary<int, string>();
		paths.Add( KEY_EFFECT_ID, "Battle/Ability/AbilityReinforcementPoison");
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
	public override bool IsSetEffectFromEffectBit(UInt32 bitArray, int combo = 0)
	{
		// The popup shows only when the POISON bit is set in the status bit array.
		return Util.IsBit(bitArray, (UInt32)EffectBitFlg.POISON);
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
		// The delay adds EFFECTIVE_ATTACK_EFFECT_DELAY to the caller's delay; both the delay and
		// playback ignore slow motion.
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
		// Registering the invoker lets the base class manage the popup's lifetime.
		AddEffectInvoker(invoker);

	}
}
