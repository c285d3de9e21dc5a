/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201007.cs
 * @lilief  おもさ
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays a one-shot ef_weight effect on the Oneshot layer at the heavyweight offset on a team,
/// together with the command-execute sound for CommandID.WEIGHT.
/// </summary>
public class EffectGroup201007 : BaseEffectGroupAction
{
    // エフェクトID
    private const int KEY_EFFECT_ID = 4001;

    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_004"; }
    }

    /**
     *  @brief   リソースから読み込みするかの判定
     */
    public override bool DoLoadFromResources ()
    {
        return false;
    }

    /**
     *  @brief   エフェクトパスの取得
     */
    public override Dictionary<int, string> GetEffectPaths ()
    {
        Dictionary<int, string> dicEffectPaths = new Dictionary<int, string>();
        // KEY_EFFECT_ID must match the code passed to SetCode in EffectTeam.
        dicEffectPaths.Add(KEY_EFFECT_ID, "ef_weight");
        
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // The Oneshot sort layer is chosen here, where the dash and brake groups use Attach.
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.HEAVYWEIGHT_2D_POSITION_OFFSET)
        );
        AddEffectInvoker(invoker);
        
        // Uses PlayCommandExecuteSe keyed by command, not PlayEffectSe keyed by effect group.
        TorokkoSound.PlayCommandExecuteSe(CommandID.WEIGHT, team.Position);
    }
}
