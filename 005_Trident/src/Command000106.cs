/*
 * A jumping scratch attack with a 0.6 s land delay. Activate only plays Unique1, and Execute draws
 * three scratch effects at the result position and plays the execute sound. Hit keeps the base
 * handling and adds the hit sound.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class Command000106 : BaseCommandAction
{
	private const int KEY_EFFECT_ID = 10600;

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
			return 0.6f;
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		// Keys 10601 to 10603 map to ef_Xscratch_01 to ef_Xscratch_03. The {0:00} format pads the
		// index to two digits.
		for (int i = 1; i <= 3; i++)
		{
			dictionary[KEY_EFFECT_ID + i] = string.Format("ef_Xscratch_{0:00}", i);
		}
		return dictionary;
	}

	public override void Activate(BattleTeam targetTeam)
	{
		m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1);
	}

	protected override void Execute(BaseBattleEffect.ResultData resultData)
	{
		// The three offsets differ only in Z, each 2.96 apart (1.55, -1.41, -4.37), which lays the
		// scratches out in a row.
		Vector3[] offsets = new Vector3[]
		{
			new Vector3(0f, -1.05f, 1.55f),
			new Vector3(0f, -1.05f, -1.41f),
			new Vector3(0f, -1.05f, -4.37f)
		};
		Vector3 position = resultData.position;
		for (int i = 0; i < offsets.Length; i++)
		{
			// Effect code i+1 pairs with offset i, so offsets[0] plays effect 10601.
			SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID + (i + 1)).SetRelativePosition(m_Player.Team.CachedTransform, position, offsets[i]));
		}
		TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
	}

	protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position)
	{
		base.Hit(target, hitInfo, position);
		TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
	}
}
