/*
 * Plays the DefUp effect at the team's buff offset and registers it with the base class; when the
 * effect begins, the sound keyed to GROUP_201004 plays at the team's position.
 */
using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

public class EffectGroup201023 : BaseEffectGroupAction
{
	public override string iconName
	{
		get
		{
			return "icon_st_command_005";
		}
	}

	protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
	{
		EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().SetCode((int)eEffectCd.DefUp).SetRelativePosition(team.CachedTransform, TorokkoConst.BUFF_2D_POSITION_OFFSET)
			.SetOnPlayListener(delegate
			{
				TorokkoSound.PlayEffectSe(EffectGroupID.GROUP_201004, team.Position, null);
			}));
		AddEffectInvoker(invoker);
	}
}
