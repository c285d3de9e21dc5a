/*
 * A non-jumping command. Activate only plays Unique1, and Execute draws its single effect above
 * the player's team on the Attach sort layer, with no delay and no sound.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

public class Command000115 : BaseCommandAction
{
	private const int KEY_EFFECT_ID = 11501;

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID, "ef_floralCure");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		// Positioned relative to the team transform rather than the player's own transform.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetSortLayer(eEffectSortLayer.Attach)
			.SetRelativePosition(m_Player.Team.CachedTransform, new Vector3(0f, 2.2f, -1.3f)));
	}
}
