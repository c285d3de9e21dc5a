/*
 * A jumping command with a 0.8 s land delay. Activate plays Unique2 and, with no delay, the
 * asura-fury effect above the team, with the activate sound when it plays. No Execute or Hit
 * handling is added.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000142 : BaseCommandAction
{
	/// <summary>
	/// Public static readonly rather than private const, so code outside this class can read the
	/// effect code.
	/// </summary>
	public static readonly int KEY_EFFECT_ID = 14201;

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
			return 0.8f;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(KEY_EFFECT_ID, "ef_asuraFury");
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2);
		SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetRelativePosition(m_Player.Team.transform, new Vector3(0f, 1.4f, -1.3f))
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
			}));
	}
}
