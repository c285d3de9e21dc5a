/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201014.cs
 * @lilief  かくごの目
 */
/******************************************************************************************************************/

using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays the shared eEffectCd.AtkUp effect at the buff offset after a 0.15 s delay, with the shared
/// sound played when it starts.
/// </summary>
public class EffectGroup201014 : BaseEffectGroupAction
{
    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_009"; }
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode((int)eEffectCd.AtkUp)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.BUFF_2D_POSITION_OFFSET)
            .SetDelay(0.15f)
            .SetOnPlayListener(() => {
                // Runs from the on-play listener, so the sound follows the 0.15 s delay.
                TorokkoSound.PlayEffectSe(EffectGroupID.ST_ONLY_SE, team.Position);
            })
        );
        AddEffectInvoker(invoker);
    }
}
