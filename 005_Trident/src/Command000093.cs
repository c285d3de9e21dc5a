/*
 * A non-jumping darkness spell. Activate plays Unique1 and, after 0.2 s, an effect above the
 * player whose execute sound is placed at the target team or, with no target, at the player. Hit
 * adds an impact effect with a hit sound, but only on teams that are not the player's own.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000093 : BaseCommandAction
{
	private const int KEY_EFFECT_ID1 = 9301;

	private const int KEY_EFFECT_ID2 = 9302;

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID1, "ef_darkness");
		dictionary.Add(KEY_EFFECT_ID2, "ef_darkness_hit");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetRelativePosition(m_Player.CachedTransform, new Vector3(0.3f, 3.2f, -1.3f))
			.SetDelay(0.2f)
			.SetOnPlayListener(delegate
			{
				// targetTeam is captured by the delegate and checked when the effect plays, not at
				// activation.
				if (targetTeam != null)
				{
					TorokkoSound.PlayCommandExecuteSe(m_CommandId, targetTeam.Position);
				}
				else
				{
					TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
				}
			}));
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		// Hits on the player's own team show no effect and play no sound here.
		if (!target.IsMyTeam)
		{
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetRelativePosition(target.CachedTransform, new Vector3(0f, 2.75f, -1.6f))
				.SetOnPlayListener(delegate
				{
					TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
				}));
		}
	}
}
