/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201005.cs
 * @lilief  しんちょーに
 */
/******************************************************************************************************************/

using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays the shared eEffectCd.AtkUp effect at the buff offset after a 0.43 s delay. Its sound plays
/// when the effect starts.
/// </summary>
public class EffectGroup201005 : BaseEffectGroupAction
{
    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_008"; }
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
            .SetDelay(0.43f)
            .SetOnPlayListener(() => {
                // Runs from the on-play listener, so the sound follows the 0.43 s delay instead of
                // playing at apply time.
                TorokkoSound.PlayEffectSe(EffectGroupID.ST_ONLY_SE, team.Position);
            })
        );
        AddEffectInvoker(invoker);
    }
}
