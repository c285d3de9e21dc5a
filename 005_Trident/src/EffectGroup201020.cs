/*
 * Keeps one looping effect above the team while the group is active, and on removal asks the
 * effect manager to finish that loop instead of stopping it at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class EffectGroup201020 : BaseEffectGroupAction
{
	int KEY_EFFECT_ID3 = 5703;

	EffectInvoker m_Invoker;

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> ret = new Dictionary<int, string>();
		ret.Add(KEY_EFFECT_ID3, "ef_charmKiss_draw");
		return ret;
	}

	protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
	{
		// Placed 3.25 units above team.transform in the Oneshot sort layer; the invoker is kept so
		// that Remove can finish the loop.
		m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID3).SetSortLayer(eEffectSortLayer.Oneshot).SetRelativePosition(team.transform, new Vector3(0f, 3.25f, -1.3f))
			.SetLoop(true));
		AddEffectInvoker(m_Invoker);
	}

	protected override void Remove(EffectData data, bool isForce)
	{
		if (m_Invoker != null)
		{
			// The null callback means nothing is played after the loop ends.
			SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish(m_Invoker, null);
		}
	}
}
