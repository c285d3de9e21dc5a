/*
 * Derives from Command000019 but overrides its effect table, Activate and Execute. Activation
 * plays the sound at once and then Unique2, and Execute draws the heal-feather effect at the team
 * using TorokkoConst.HEAL_2D_POSITION_OFFSET.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

public class Command000126 : Command000019
{
	private const int KEY_EFFECT_ID = 12601;

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID, "ef_healFeather");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		// The sound comes before the animation and is not tied to any effect.
		TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2);
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.HEAL_2D_POSITION_OFFSET));
	}
}
