/*
 * A jumping thrust. Activate plays Unique2 and, 0.23 s later, a thrust effect just ahead of the
 * player with the activate sound. Execute places the impact effect at the result position, and Hit
 * only forwards to the base handling.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000136 : BaseCommandAction
{
	private const int KEY_EFFECT_ID_01 = 13601;

	private const int KEY_EFFECT_ID_02 = 13602;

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
			return 0.2f;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID_01, "ef_thrusImapct");
		dictionary.Add(KEY_EFFECT_ID_02, "ef_thrusImapct_hit");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2);
		// The offset is relative to the player's own transform, not the team transform.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_01).SetDelay(0.23f)
			.SetRelativePosition(m_Player.CachedTransform, new Vector3(1.09f, 0f, -0.81f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
			}));
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		// Absolute position, so the effect stays at the result point. Its play listener is empty,
		// so this effect plays no sound.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_02).SetAbsolutePosition(resultData.position, new Vector3(0f, 2.5f, -1.3f))
			.SetOnPlayListener(delegate
			{
			}));
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		base.Hit(target, hitInfo, position);
	}
}
