/*
 * A jumping bolt attack. Activate plays Unique2 and fires a bolt effect beside the player after
 * 0.6 s, with the activate sound. Hit and Miss place the same burst effect with the same offset,
 * at the target or at the miss point, and play the execute sound when the burst starts.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000090 : BaseCommandAction
{
	private const int KEY_EFFECT_ID1 = 9001;

	private const int KEY_EFFECT_ID2 = 9002;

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
		dictionary.Add(KEY_EFFECT_ID1, "ef_bombBolt");
		dictionary.Add(KEY_EFFECT_ID2, "ef_bombBolt_hit");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetRelativePosition(m_Player.CachedTransform, new Vector3(1.3f, 1.2f, -1.3f))
			.SetDelay(0.6f)
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
			}));
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetAbsolutePosition(target.Position, new Vector3(-1.3f, 1.65f, -1.6f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandExecuteSe(m_CommandId, target.Position);
			}));
		// Unlike the execute sound, the hit sound plays at once without waiting for the burst
		// effect to start, and Miss never plays it.
		TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
	}

	protected override void Miss(Vector3 position)
	{
		// Miss differs from Hit only in where its position comes from and in skipping the
		// immediate hit sound.
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetAbsolutePosition(position, new Vector3(-1.3f, 1.65f, -1.6f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandExecuteSe(m_CommandId, position);
			}));
	}
}
