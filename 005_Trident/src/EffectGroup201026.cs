/*
 * Plays an attached one-shot effect on the team and, once it starts, chains a buff effect and two
 * sounds. The first effect's play listener plays the activate sound and calls PlayBuffEffect,
 * which queues the AtkUp effect 0.37 s later. The buff display therefore follows the start of the
 * main effect, not the call.
 */
using System.Collections.Generic;
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class EffectGroup201026 : BaseEffectGroupAction
{
	private const int KEY_EFFECT_ID = 10901;

	private const float EFFECT_DELAY = 0f;

	/// <summary>
	/// Counted from the moment the main effect begins, since PlayBuffEffect runs inside its play
	/// listener.
	/// </summary>
	private const float BUFF_EFFECT_DELAY = 0.37f;

	public override string iconName
	{
		get
		{
			return "icon_st_command_016";
		}
	}

	public override bool DoLoadFromResources()
	{
		return false;
	}

	public override Dictionary<int, string> GetEffectPaths()
	{
		Dictionary<int, string> ret = new Dictionary<int, string>();
		ret.Add(KEY_EFFECT_ID, "ef_KongoRikishi");
		return ret;
	}

	protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
	{
		base.EffectTeam(team, data, isSync);
		// PlayAttach is used for the main effect, while the buff goes through PlayEffect; both are
		// registered through AddEffectInvoker.
		EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayAttach<EffectInvoker>(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode(KEY_EFFECT_ID).SetDelay(EFFECT_DELAY).SetRelativePosition(team.CachedTransform, TorokkoConst.DEF_PENETRATE_2D_POSITION_OFFSET)
			.SetSortLayer(eEffectSortLayer.Oneshot)
			.SetOnPlayListener(delegate
			{
				PlayBuffEffect(team);
				TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.GERO_UNIQUE_COMMAND, team.Position);
			}));
		AddEffectInvoker(invoker);
	}

	private void PlayBuffEffect(BattleTeam target)
	{
		// The buff sound plays when the delayed buff begins, not when the buff is scheduled.
		EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode((int)eEffectCd.AtkUp).SetSortLayer(eEffectSortLayer.Oneshot).SetRelativePosition(target.CachedTransform, TorokkoConst.DEF_PENETRATE_BUFF_2D_POSITION_OFFSET)
			.SetDelay(BUFF_EFFECT_DELAY)
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayEffectSe(EffectGroupID.GROUP_201026, target.Position, null);
			}));
		AddEffectInvoker(invoker);
	}
}
