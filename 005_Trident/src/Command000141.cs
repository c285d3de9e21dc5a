/*
 * A held saber strike that reports Brave03Repeat as its sub-command. Activate starts a waiting
 * jump, plays Unique1 and schedules a saber effect 0.6 s later in front of the player. Execute
 * plays the Brave03 execute sound, Hit adds a saber-hit effect and sound on the target, and Remove
 * with EXECUTION releases the jump.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000141 : BaseCommandAction
{
	private const int KEY_EFFECT_ID_01 = 14101;

	private const int KEY_EFFECT_ID_02 = 14102;

	public override CommandID subCommandId
	{
		get
		{
			return CommandID.Brave03Repeat;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID_01, "ef_saberAtk01");
		dictionary.Add(KEY_EFFECT_ID_02, "ef_saberHit01");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		// Holds the player in a jump-wait state until Remove is called with EXECUTION.
		m_Player.SetJumpAction(eActionMotionState.Activate, eActionMotionState.Wait, null, 0f, true);
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, true);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_01).SetSortLayer(eEffectSortLayer.Oneshot)
			.SetDelay(0.6f)
			.SetRelativePosition(m_Player.CachedTransform, new Vector3(2.25f, 2f, -0.3f)));
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		// The sounds here and in Hit use the fixed Brave03 id instead of m_CommandId, and they are
		// placed at the player's current transform position.
		TorokkoSound.PlayCommandExecuteSe(CommandID.Brave03, m_Player.CachedTransform.position);
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		base.Hit(target, hitInfo, position);
		// The hit effect is placed relative to the target transform, 2.2 up. Its sound plays when
		// the effect starts, after the base hit handling.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_02).SetSortLayer(eEffectSortLayer.Oneshot)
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
