/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201008.cs
 * @lilief  かたくなるシールド
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays a one-shot ef_hardenShield effect on the Oneshot layer at a team, then plays both a
/// command-execute sound and a shared effect sound.
/// </summary>
public class EffectGroup201008 : BaseEffectGroupAction
{
    // エフェクトID
    private const int KEY_EFFECT_ID = 3901;

    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_003"; }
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
        dicEffectPaths.Add(KEY_EFFECT_ID, "ef_hardenShield");
        
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // Placed at the hard-shield offset relative to the team transform.
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.HARDSHIELD_2D_POSITION_OFFSET)
        );
        AddEffectInvoker(invoker);
        
        // Both sounds start on the same call, one keyed by CommandID.SHIELD_HARD and one by
        // EffectGroupID.ST_ONLY_SE.
        TorokkoSound.PlayCommandExecuteSe(CommandID.SHIELD_HARD, team.Position);
        TorokkoSound.PlayEffectSe(EffectGroupID.ST_ONLY_SE, team.Position);
    }
}
