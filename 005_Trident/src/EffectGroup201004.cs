/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201004.cs
 * @lilief  安全確認
 */
/******************************************************************************************************************/

using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays the shared eEffectCd.AtkUp effect at the buff offset on a team and plays a sound at once.
/// It defines no path map of its own.
/// </summary>
public class EffectGroup201004 : BaseEffectGroupAction
{
    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_001"; }
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode((int)eEffectCd.AtkUp)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.BUFF_2D_POSITION_OFFSET)
        );
        AddEffectInvoker(invoker);
        
        // Plays as soon as EffectTeam runs, unlike the delayed variants that play their sound from
        // an on-play listener.
        TorokkoSound.PlayEffectSe(EffectGroupID.ST_ONLY_SE, team.Position);
    }
}
