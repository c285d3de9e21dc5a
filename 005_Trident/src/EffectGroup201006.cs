/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201006.cs
 * @lilief  がまん
 */
/******************************************************************************************************************/

using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays the shared eEffectCd.AtkDown effect at the down-buff offset with a sound on start, but
/// only when isAbility is false. When isAbility is true, EffectTeam shows nothing.
/// </summary>
public class EffectGroup201006 : BaseEffectGroupAction
{
    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_012"; }
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData result, bool isSync)
    {
        // When isAbility is true, nothing is created and AddEffectInvoker is not called.
        if( this.isAbility == false )
        {
            EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode((int)eEffectCd.AtkDown)
                .SetRelativePosition(team.CachedTransform, TorokkoConst.DOWN_BUFF_2D_POSITION_OFFSET)
                .SetOnPlayListener(() =>
                {
                    // The sound is placed at team.transform.position, where the other groups use
                    // team.Position.
                    TorokkoSound.PlayEffectSe(EffectGroupID.ST_DOWN_SE, team.transform.position);
                })
            );
            AddEffectInvoker(invoker);
        }
    }
}
