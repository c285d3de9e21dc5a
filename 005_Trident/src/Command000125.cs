/*
 * A non-jumping command. Activate plays Unique1 and, with no delay, shows the quick-assault effect
 * above the player's team. Execute only plays the execute sound at the player's position.
 */
using ASBattleMasterData;
using System.Collections.Generic;
using UnityEngine;

public class Command000125 : BaseCommandAction
{
	private const int KEY_EFFECT_ID = 12501;

	/// <summary>
	/// 4.3 up and 1.6 along negative Z from the team transform. It is readonly because a Vector3
	/// cannot be const.
	/// </summary>
	private readonly Vector3 QUICK_ASSAULT_2D_POSITION_OFFSET = new Vector3(0f, 4.3f, -1.6f);

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID, "ef_quickAssault");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.CachedTransform, QUICK_ASSAULT_2D_POSITION_OFFSET));
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
	}
}
