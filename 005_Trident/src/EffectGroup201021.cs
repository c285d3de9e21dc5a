/*
 * On add, runs the base work and then notifies the activating player; on removal, it only sends
 * the end notice to that player.
 */
using UnityEngine;
using ASClientOperations.Room.Game.Base;

public class EffectGroup201021 : BaseEffectGroupAction
{
	protected override void Remove(EffectData data, bool isForce)
	{
		if (m_ActivatePlayer != null)
		{
			m_ActivatePlayer.NotifyEffectGroupEnd(m_EffectGroupId);
		}
	}

	protected override void Add(ulong teamId, EffectData data, bool isSync)
	{
		base.Add(teamId, data, isSync);
		if (m_ActivatePlayer != null)
		{
			m_ActivatePlayer.NotifyEffectGroupBegin(teamId, data, isSync);
		}
	}
}
