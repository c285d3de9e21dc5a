/*
 * Plays the DefUp effect at the team's buff offset half a second after the call; the GROUP_201004
 * sound also waits, because it hangs off the effect's play listener rather than the call.
 */
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class EffectGroup201024 : BaseEffectGroupAction
{
	public override string iconName
	{
		get
		{
			return "icon_st_command_011";
		}
	}

	protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
	{
		EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode((int)eEffectCd.DefUp).SetRelativePosition(team.CachedTransform, TorokkoConst.BUFF_2D_POSITION_OFFSET)
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayEffectSe(EffectGroupID.GROUP_201004, team.Position, null);
			})
			.SetDelay(0.5f));
		AddEffectInvoker(invoker);
	}
}
