/*
 * Drives a team boost display made of a one-shot start effect, a delayed looping main effect with
 * a looping sound, two looping smoke effects and a looping front effect, all placed relative to
 * the team's transform. EffectTeam builds these effects and records the four looping ones in
 * m_BoostEffectList. Remove stops those four, plays a one-shot end effect and fades the loop sound
 * out through StopLoopSeCoroutine. m_BoostSe holds the handle of the playing loop sound, with 0
 * meaning none. SetVisible, the main effect's listeners and Remove all share it, so the sound is
 * held at most once and is dropped when the group is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class EffectGroup201017 : BaseEffectGroupAction
{
	/// <summary>
	/// Keys that GetEffectPaths maps to asset names; EffectTeam and Remove pass the same keys to
	/// the builder's SetCode.
	/// </summary>
	int KEY_EFFECT_ID1 = 20101701;

	int KEY_EFFECT_ID2 = 20101702;

	int KEY_EFFECT_ID3 = 20101703;

	int KEY_EFFECT_ID4 = 20101704;

	int KEY_EFFECT_ID5 = 20101705;

	/// <summary>
	/// Loop sound handle, 0 when no sound is held; every path that starts the sound first checks
	/// for 0, so a second handle is never started.
	/// </summary>
	uint m_BoostSe;

	EffectInvoker m_BoostEffectInvoker;

	/// <summary>
	/// The four looping effects from EffectTeam; Remove stops and clears exactly these, while the
	/// start effect finishes on its own.
	/// </summary>
	List<EffectInvoker> m_BoostEffectList = new List<EffectInvoker>();

	/// <summary>
	/// Children of the main boost effect, hidden until its delayed play listener turns them back
	/// on.
	/// </summary>
	List<GameObject> m_ObjList = new List<GameObject>();

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> ret = new Dictionary<int, string>();
		ret.Add(KEY_EFFECT_ID1, "ef_flameBoost_start");
		ret.Add(KEY_EFFECT_ID2, "ef_flameBoost");
		ret.Add(KEY_EFFECT_ID3, "ef_flameBoost_end");
		ret.Add(KEY_EFFECT_ID4, "ef_flameBoost_smoke");
		ret.Add(KEY_EFFECT_ID5, "ef_flameBoost_front");
		return ret;
	}

	protected override void SetVisible(bool isVisible)
	{
		base.SetVisible(isVisible);
		// There is nothing to sync until EffectTeam has run.
		if (m_BoostEffectInvoker == null)
		{
			return;
		}
		if (isVisible)
		{
			// The sound restarts on showing only if the main effect has already fired; before
			// that, its play listener starts the sound instead.
			if (m_BoostSe == 0U && m_BoostEffectInvoker.IsFired)
			{
				m_BoostSe = TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.MALTA_UNIQUE_COMMAND, m_EffectTeam.Position);
			}
		}
		else if (m_BoostSe != 0U)
		{
			// Hiding cuts the sound at once, without the fade used on removal, and clears the
			// handle so that showing again can restart it.
			SoundManager.StopSEDirect(m_BoostSe);
			m_BoostSe = 0U;
		}
	}

	protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
	{
		// Both lists are cleared first so that a repeat call does not carry over invokers from an
		// earlier run.
		m_BoostEffectList.Clear();
		m_ObjList.Clear();
		// On sync the start effect and its activate sound are skipped, and only the ongoing loop
		// is rebuilt.
		if (!isSync)
		{
			EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetRelativePosition(team.CachedTransform, new Vector3(-0.8f, 0.8f, -0.1f))
				.SetOnPlayListener(delegate
				{
					if (IsVisible())
					{
						TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.MALTA_UNIQUE_COMMAND, m_EffectTeam.Position);
					}
				}));
			AddEffectInvoker(invoker);
		}
		// The main loop starts 0.2 s after the call; its play listener starts the sound when
		// visible and shows the hidden children, and its destroy listener fades the sound if it is
		// still held.
		m_BoostEffectInvoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID2).SetRelativePosition(team.CachedTransform, new Vector3(-0.8f, 0.8f, 0f))
			.SetDelay(0.2f)
			.SetOnPlayListener(delegate
			{
				if (m_BoostSe == 0U && IsVisible())
				{
					m_BoostSe = TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.MALTA_UNIQUE_COMMAND, m_EffectTeam.Position);
				}
				foreach (GameObject boostEffectRenderObj in m_ObjList)
				{
					boostEffectRenderObj.SetActive(true);
				}
			})
			.SetLoop(true)
			.SetOnDestroyListener(delegate
			{
				if (m_BoostSe != 0U)
				{
					// The fade runs on the TorokkoManager singleton, not on this object, and
					// clears the handle only when it ends.
					SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(StopLoopSeCoroutine(m_BoostSe, delegate
					{
						m_BoostSe = 0U;
					}));
				}
			}));
		// Children are turned off straight after creation, so the main effect shows nothing during
		// its 0.2 s delay.
		foreach (Transform child in m_BoostEffectInvoker.transform)
		{
			child.gameObject.SetActive(false);
			m_ObjList.Add(child.gameObject);
		}
		m_BoostEffectList.Add(m_BoostEffectInvoker);
		// Two smoke loops, placed symmetrically at x = -0.5 and x = 0.5.
		m_BoostEffectList.Add(SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID4).SetRelativePosition(team.CachedTransform, new Vector3(-0.5f, 0.2f, -1.3f))
			.SetLoop(true)));
		m_BoostEffectList.Add(SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID4).SetRelativePosition(team.CachedTransform, new Vector3(0.5f, 0.2f, -1.3f))
			.SetLoop(true)));
		m_BoostEffectList.Add(SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID5).SetRelativePosition(team.CachedTransform, new Vector3(1.8f, 2.5f, -1.6f))
			.SetLoop(true)));
		// All four looping invokers are also registered with the base class.
		AddEffectInvokerRange(m_BoostEffectList);
	}

	protected override void Add(ulong teamId, EffectData data, bool isSync)
	{
		// Sends only the begin notice to the activating player, when one is set.
		if (m_ActivatePlayer != null)
		{
			m_ActivatePlayer.NotifyEffectGroupBegin(teamId, data, isSync);
		}
	}

	protected override void Remove(EffectData data, bool isForce)
	{
		if (m_ActivatePlayer != null)
		{
			m_ActivatePlayer.NotifyEffectGroupEnd(m_EffectGroupId);
		}
		// Null entries are skipped; each remaining looping invoker is stopped and unregistered
		// before the list is emptied.
		foreach (EffectInvoker invoker in m_BoostEffectList)
		{
			if (!(invoker == null))
			{
				SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(invoker);
				RemoveEffectInvoker(invoker);
			}
		}
		m_BoostEffectList.Clear();
		// The end effect uses the main loop's offset and is registered like the others.
		AddEffectInvoker(SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID3).SetRelativePosition(m_EffectTeam.CachedTransform, new Vector3(-0.8f, 0.8f, 0f))));
		// The handle stays set until the fade ends, so SetVisible(false) during the fade can still
		// stop the sound directly.
		if (m_BoostSe != 0U)
		{
			SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(StopLoopSeCoroutine(m_BoostSe, delegate
			{
				m_BoostSe = 0U;
			}));
		}
	}

	/// <summary>
	/// Lowers the volume by 1.0 per second, once per frame. For example, starting from 1.0 it takes
	/// about 0.9 s to fall to 0.1, after which the sound is stopped, one more frame passes, and
	/// onEnd runs. A starting volume at or below 0.1 stops at once.
	/// </summary>
	IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd)
	{
		float volume = SoundManager.GetVolumeSEDirect(seId);
		while (volume > 0.1f)
		{
			volume -= Time.deltaTime * 1f;
			SoundManager.SetVolumeSEDirect(seId, volume);
			yield return null;
		}
		SoundManager.StopSEDirect(seId);
		yield return null;
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
