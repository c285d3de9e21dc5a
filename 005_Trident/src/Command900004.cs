/*
 * A three-stage repeated saber combo driven by CommandReservationData.mRepeatCount. Each stage
 * picks its Asura animation, saber effect code and offset from the count. GetEffectPaths both
 * registers the effect paths and fills m_OffsetData, so it must run before Activate. Execute plays
 * the stage sound and, at count 0, ends the jump; Remove with EXECUTION ends it too.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command900004 : BaseCommandAction
{
	private const int KEY_EFFECT_ID_SET_BASE = 9000400;

	private const int KEY_EFFECT_ID_HIT_BASE = 9000410;

	private const int KEY_EFFECT_ID_01 = 9000401;

	private const int KEY_EFFECT_ID_02 = 9000402;

	/// <summary>
	/// Holds keys 2 to 4 and is filled by GetEffectPaths. Activate reads the key equal to 5 minus
	/// the repeat count.
	/// </summary>
	private Dictionary<int, Vector3> m_OffsetData = new Dictionary<int, Vector3>();

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		// For i from 1 to 3, this registers 9000402 to 9000404 for ef_saberAtk02 to ef_saberAtk04,
		// and 9000412 to 9000414 for ef_saberHit02 to ef_saberHit04.
		for (int i = 1; i < 4; i++)
		{
			dictionary.Add(KEY_EFFECT_ID_SET_BASE + (i + 1), string.Format("ef_saberAtk0" + (i + 1).ToString()));
			dictionary.Add(KEY_EFFECT_ID_HIT_BASE + (i + 1), string.Format("ef_saberHit0" + (i + 1).ToString()));
		}
		m_OffsetData.Add(2, new Vector3(1.25f, 2.2f, -0.3f));
		m_OffsetData.Add(3, new Vector3(1.25f, 2.5f, -0.3f));
		m_OffsetData.Add(4, new Vector3(1.25f, 2.5f, -0.3f));
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		float effectDelay = 0f;
		switch (CommandReservationData.mRepeatCount)
		{
		case 3:
			m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Asura1, true);
			effectDelay = 2.3f;
			break;
		case 2:
			m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Asura2, true);
			effectDelay = 2.3f;
			break;
		case 1:
			m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Asura3, true);
			effectDelay = 2.3f;
			break;
		}
		// Counts 3, 2 and 1 give code suffix and offset key 2, 3 and 4. For example, count 2 plays
		// 9000403 at (1.25, 2.5, -0.3). Only these counts have an offset, and both the effect and
		// its delay ignore slow motion.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_SET_BASE + 5 - CommandReservationData.mRepeatCount).SetSortLayer(eEffectSortLayer.Oneshot)
			.SetIgnoreSlow(true)
			.SetDelay(effectDelay)
			.SetDelayIgnoreSlow(true)
			.SetRelativePosition(m_Player.CachedTransform, m_OffsetData[5 - CommandReservationData.mRepeatCount]));
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		switch (CommandReservationData.mRepeatCount)
		{
		case 2:
			TorokkoSound.PlayCommandExecuteSe(CommandID.Brave03Repeat, m_Player.CachedTransform.position);
			break;
		case 1:
			TorokkoSound.PlayCommandExecuteSe(CommandID.Brave03, m_Player.CachedTransform.position);
			break;
		// At count 0, the jump switches to Execute with a 0.5 argument, which closes the combo.
		case 0:
			TorokkoSound.PlayCommandExecuteSe(CommandID.Brave03Repeat, m_Player.CachedTransform.position);
			m_Player.SetJumpAction(eActionMotionState.Execute, eActionMotionState.None, null, 0.5f, false);
			break;
		}
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		base.Hit(target, hitInfo, position);
		// The hit code is HIT_BASE plus 4 minus the count, so counts 2, 1 and 0 pick 9000412,
		// 9000413 and 9000414.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_HIT_BASE + (4 - CommandReservationData.mRepeatCount)).SetSortLayer(eEffectSortLayer.Oneshot)
			.SetIgnoreSlow(true)
			.SetRelativePosition(target.CachedTransform, new Vector3(0f, 2.2f, -1.3f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandHitSe(CommandID.Brave03, target.CachedTransform.position);
			}));
	}

	public override void Remove(RemoveCondition removeCon = RemoveCondition.Command)
	{
		if (removeCon == RemoveCondition.EXECUTION)
		{
			m_Player.SetJumpAction(eActionMotionState.Execute, eActionMotionState.None);
		}
	}
}
