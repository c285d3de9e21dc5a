/*
 * Adds no visuals of its own: after the base class work, it tells the activating player, when one
 * is set, that this effect group began or ended.
 */
using System.Collections.Generic;
using UnityEngine;
using ASClientOperations.Room.Game.Base;

public class EffectGroup201018 : BaseEffectGroupAction
{
	protected override void Remove(EffectData data, bool isForce)
	{
		base.Remove(data, isForce);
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
