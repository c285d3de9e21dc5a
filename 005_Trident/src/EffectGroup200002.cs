/******************************************************************************************************************/
/*! 
 * @file    EffectGroup200002.cs
 * @lilief  ダッシュ
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Plays a dash on a team: three one-shot effects on the team, an action on each player, and an
/// animation and sound on the vehicle. PlayDemo replays this for a team found by id, using a
/// looping effect that is stopped when the vehicle animation reports back.
/// </summary>
public class EffectGroup200002 : BaseEffectGroupAction
{
    private List<EffectInvoker> m_InvorkerList = new List<EffectInvoker>();

    /**
     *  @brief   リソースから読み込みするかの判定
     */
    public override bool DoLoadFromResources ()
    {
        return false;
    }

    /**
     *  @brief  エフェクトパスの取得
     */
    public override Dictionary<int, string> GetEffectPaths ()
    {
        // Codes 0, 1 and 2 are the ones passed to SetCode in EffectTeam and PlayDemo.
        Dictionary<int, string> dicEffectPaths = new Dictionary<int, string>();
        dicEffectPaths.Add(0, "ef_dashBrake");
        dicEffectPaths.Add(1, "ef_dashWindB");
        dicEffectPaths.Add(2, "ef_dashWindF");
        
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData result, bool isSync)
    {
        EffectInvoker invoker;
        // All three effects share the Attach sort layer, and each is placed at its own offset
        // relative to the team transform.
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(0)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.DASH1_2D_POSITON_OFFSET)
        );
        // The local variable is reused for the next effect, so passing each invoker to
        // AddEffectInvoker is the only record of it here.
        AddEffectInvoker(invoker);
        
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(1)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.DASH2_2D_POSITON_OFFSET)
        );
        AddEffectInvoker(invoker);
        
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(2)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.DASH3_2D_POSITON_OFFSET)
        );
        AddEffectInvoker(invoker);
    }

    /**
     *  @brief   仲間へのエフェクト処理
     */
    protected override void EffectPlayer (BattlePlayer player, EffectData result)
    {
        // PlayDemo calls this with null data, so this method must keep working without reading
        // result.
        player.PlayPlayerAnimation((int)BattlePlayer.eAction.Brake);
    }

    /**
     *  @brief    号車へのエフェクト処理
     */
    protected override void EffectVehicle (BattleVehicle vehicle, EffectData result)
    {
        vehicle.PlayVehicleAnimation((int)eTeamAnimation.Dash);
        // The sound is placed at the vehicle's world position, not at the team position.
        TorokkoSound.PlayEffectSe(EffectGroupID.DASH, vehicle.transform.GetWorldPos());
    }
     
    /**
     *  @brief   演出再生
     */
    public override void PlayDemo (ulong teamId)
    {
        // PlayDemo receives only an id, so the team is looked up through BattleManager.
        BattleTeam battleTeam = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(teamId);
        
        // 号車エフェクト
        EffectInvoker effect = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(0)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(battleTeam.CachedTransform, TorokkoConst.DASH1_2D_POSITON_OFFSET)
            .SetLoop(true)
        );
        
        // Reuses EffectPlayer for each player with null data, so the demo plays the same player
        // action as a real dash.
        List<BattlePlayer> playerList = battleTeam.PlayerList;
        for( int i = 0; i < playerList.Count; i++ )
        {
            EffectPlayer(playerList[i], null);
        }
        
        BattleVehicle vehicle = battleTeam.Vehicle;
        // The looping code-0 effect started above is not passed to AddEffectInvoker. The callback
        // given to the vehicle animation is the only place it is stopped.
        vehicle.PlayVehicleAnimation((int)eTeamAnimation.Dash, (AnimationData obj) => {
            if( effect != null )
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffect(effect);
            }
        });
        
        // Same sound call as EffectVehicle, because PlayDemo plays the vehicle animation itself
        // instead of calling EffectVehicle.
        TorokkoSound.PlayEffectSe(EffectGroupID.DASH, vehicle.transform.GetWorldPos());
    }
}
