/*
 * A held stance. Activate puts the player in a jump that waits in place and loops Unique1Loop, and
 * only Remove with EXECUTION moves the jump on. The command reacts only to TYPE_OF_THROUGH effect
 * groups; when such a group begins in sync, a coroutine replays the loop animation one frame
 * later. Execute and EffectGroupEnd are empty overrides, and Cancel returns the player to the
 * default animation.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Command000135 : BaseCommandAction
{
	private const int KEY_EFFECT_ID_01 = 13501;

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID_01, "ef_parry");
		return dictionary;
	}

	public override bool IsRelevantEffectGroupId(EffectGroupID effectGroupId)
	{
		return effectGroupId == EffectGroupID.TYPE_OF_THROUGH;
	}

	protected override void Cancel()
	{
		m_Player.SetAnimationToDefault();
	}

	public override void Activate(BattleTeam targetTeam)
	{
		// Enters the Activate jump state and then waits. Remove releases it when called with
		// EXECUTION.
		m_Player.SetJumpAction(eActionMotionState.Activate, eActionMotionState.Wait, null, 0f, true);
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1Loop);
		TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
	}

	protected override void EffectGroupBegin(ulong teamId, EffectData effectData, bool isSync)
	{
		if (isSync)
		{
			// StartCoroutine is called on the TorokkoManager singleton, which hosts the running
			// coroutine.
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(PlayUnique2LoopAnimCoroutine());
		}
	}

	protected override void EffectGroupEnd(EffectGroupID effectGroupId)
	{
	}

	private IEnumerator PlayUnique2LoopAnimCoroutine()
	{
		// Waits one frame before replaying Unique1Loop, so the call lands after the rest of the
		// current frame's updates.
		yield return null;
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1Loop);
	}

	public override void Remove(RemoveCondition removeCon = RemoveCondition.Command)
	{
		// Only EXECUTION moves the jump into Execute. Other removal reasons leave the jump
		// state untouched.
		if (removeCon == RemoveCondition.EXECUTION)
		{
			m_Player.SetJumpAction(eActionMotionState.Execute, eActionMotionState.None);
		}
	}
}
