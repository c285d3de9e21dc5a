/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201003.cs
 * @lilief  隠密
 */
/******************************************************************************************************************/

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays two one-shot effects on a team: a hit effect at once, and a second effect 0.2 s later
/// whose start plays a sound. No Remove is overridden, so nothing here tracks the effects after
/// they start.
/// </summary>
public class EffectGroup201003 : BaseEffectGroupAction
{
    private const int KEY_EFFECT_ID2 = 6002;
    private const int KEY_EFFECT_ID3 = 6003;

    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_006"; }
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
        // Both keys match the codes passed to SetCode in EffectTeam.
        dicEffectPaths.Add(KEY_EFFECT_ID2, "ef_tango_hit");
        dicEffectPaths.Add(KEY_EFFECT_ID3, "ef_stateDownDEF");
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // Hit effect at a fixed offset (0, 0, -1.3) from the team transform.
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetRelativePosition(team.CachedTransform, new Vector3(0.0f, 0.0f, -1.3f))
        );
        AddEffectInvoker(invoker);
        
        // The sound sits in the on-play listener, so it plays when the delayed effect actually
        // starts rather than at apply time.
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID3)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.DOWN_BUFF_2D_POSITION_OFFSET)
            .SetDelay(0.2f)
            .SetOnPlayListener(() =>
            {
                TorokkoSound.PlayEffectSe(EffectGroupID.ST_DOWN_SE, team.Position);
            })
        );
        AddEffectInvoker(invoker);
    }
}
