/******************************************************************************************************************/
/*! 
 * @file    EffectGroup200003.cs
 * @lilief  ブレーキ
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays a brake on a team: a one-shot cm_brake effect on the team, an action on each player, and
/// an animation and sound on the vehicle.
/// </summary>
public class EffectGroup200003 : BaseEffectGroupAction
{
    /**
     *  @brief   リソースから読み込みするかの判定
     */
    public override bool DoLoadFromResources ()
    {
        return false;
    }

    /**
     *  @brief    エフェクトパスの取得
     */
    public override Dictionary<int, string> GetEffectPaths ()
    {
        Dictionary<int, string> dicEffectPaths = new Dictionary<int, string>();
        // Key 13 must match the SetCode value in EffectTeam.
        dicEffectPaths.Add(13, "cm_brake");
        
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData result, bool isSync)
    {
        EffectInvoker invoker;
        // One-shot effect (no SetLoop) on the Attach layer, at the brake offset relative to the
        // team transform.
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(13)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.BRAKE_2D_POSITON_OFFSET)
        );
        AddEffectInvoker(invoker);
    }

    /**
     *  @brief   仲間へのエフェクト処理
     */
    protected override void EffectPlayer (BattlePlayer player, EffectData result)
    {
        // Players get eAction.Dash here, while the vehicle below gets eTeamAnimation.Brake.
        player.PlayPlayerAnimation((int)BattlePlayer.eAction.Dash);
    }

    /**
     *  @brief   号車へのエフェクト処理
     */
    protected override void EffectVehicle (BattleVehicle vehicle, EffectData result)
    {
        vehicle.PlayVehicleAnimation((int)eTeamAnimation.Brake);
        // The sound is positioned at the vehicle's world position.
        TorokkoSound.PlayEffectSe(EffectGroupID.BRAKE, vehicle.transform.GetWorldPos());
    }
}
