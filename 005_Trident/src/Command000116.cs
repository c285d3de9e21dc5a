/*
 * A jumping command whose Activate plays Unique2 and, 0.473 s later, the ivy zone effect on the
 * Oneshot layer at the team transform shifted by IVY_ZONE_EFFECT_OFFSET. No Execute, Hit or sound
 * handling is added.
 */
using ASBattleMasterData;
using UnityEngine;

public class Command000116 : BaseCommandAction
{
	private const int KEY_EFFECT_ID1 = 11601;

	private const float IVY_ZONE_DELAY = 0.473f;

	/// <summary>
	/// Moves the effect 1.6 along negative Z with no height change, relative to the team transform.
	/// </summary>
	private readonly Vector3 IVY_ZONE_EFFECT_OFFSET = new Vector3(0f, 0f, -1.6f);

	protected override bool isJump
	{
		get
		{
			return true;
		}
	}

	protected override float landDelay
	{
		get
		{
			return 0.3f;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
	{
		System.Collections.Generic.Dictionary<int, string> dictionary = new System.Collections.Generic.Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID1, "ef_ivyZone");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetDelay(0.473f).SetSortLayer(eEffectSortLayer.Oneshot)
			.SetRelativePosition(m_Player.Team.CachedTransform, IVY_ZONE_EFFECT_OFFSET));
	}
}
