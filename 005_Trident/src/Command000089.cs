/*
 * A jumping magic shot. Activate plays Unique1, turns the player along the InFront/Behind axis and
 * launches a delayed, scaled shot effect above the player. Hit and Miss both spawn the same impact
 * effect, at the target or at the miss position, and play the hit sound when that effect starts.
 */
using static AnimationJsonData;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000089 : BaseCommandAction
{
	private const int KEY_EFFECT_ID1 = 8901;

	private const int KEY_EFFECT_ID2 = 8902;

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

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID1, "ef_magicSealShot");
		dictionary.Add(KEY_EFFECT_ID2, "ef_magicSealShot_hit");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
		m_Player.ChangeDirection(ActionData.DirectionFlag.InFront | ActionData.DirectionFlag.Behind, (!(targetTeam != null)) ? null : targetTeam.CachedTransform);
		// Rotation Y is 0 when there is no target or the target lies at a greater world X than the
		// player, and 180 otherwise. For example, target X 2 against player X 5 gives 180.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetRelativePosition(m_Player.CachedTransform, new Vector3(0.3f, 3.5f, -1.3f))
			.SetDelay(0.6f)
			.SetScale(new Vector3(1.3f, 1.3f, 1f))
			.SetRotation(new Vector3(0f, (targetTeam == null || targetTeam.CachedTransform.GetWorldPosX() > m_Player.CachedTransform.GetWorldPosX()) ? 0f : 180f, 0f)));
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetAbsolutePosition(target.Position, new Vector3(0f, 1.65f, -1.6f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
			}));
	}

	protected override void Miss(Vector3 position)
	{
		// A miss still shows the impact and plays the hit sound, only at the given position
		// instead of at a team.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetAbsolutePosition(position, new Vector3(0f, 1.65f, -1.6f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandHitSe(m_CommandId, position);
			}));
	}
}
