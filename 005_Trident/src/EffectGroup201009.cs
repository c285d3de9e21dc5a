/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201009.cs
 * @lilief  バリア・結界
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Draws team visuals through Command000038.PlayEffect. For the local team, it marks each player's
/// CommandID.SHEILD commands with a seal icon keyed by EffectIndex. Remove clears that seal for
/// every player of the team.
/// </summary>
public class EffectGroup201009 : BaseEffectGroupAction
{
    /// <summary>
    /// Icon name passed to AddSealCondition for sealed commands.
    /// </summary>
    private const string SEAL_ICON_NAME = "uniqueSkill_jammer_011"; 

    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_002"; }
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // Command000038.PlayEffect returns several invokers, passed on together with
        // AddEffectInvokerRange. The callback plays the shared sound at the team position.
        var invokerList = Command000038.PlayEffect(team.gameObject, () => {
            TorokkoSound.PlayEffectSe(EffectGroupID.ST_ONLY_SE, team.Position);
        });
        AddEffectInvokerRange(invokerList);
    }

    /**
     *  @brief   仲間へのエフェクト処理
     */
    protected override void EffectPlayer (BattlePlayer player, EffectData data)
    {
        // タイルシートを表示
        if( m_EffectTeam.IsMyTeam )
        {
            // The operated player is found by comparing UniqueUserId with BattleManager.UserId.
            // Their commands live on buttons, while other members' commands live in the member
            // list.
            if( player.UniqueUserId == SingletonMonoBehaviour<BattleManager>.Instance.UserId )
            {
                // 操作プレイヤー
                List<BattleCommandButton> buttons = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons(player.UserId);
                foreach( var button in buttons )
                {
                    if( button.commandId == CommandID.SHEILD )
                    {
                        // 禁止状態アイコンを表示
                        button.AddSealCondition(data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME);
                    }
                }
            }
            else
            {
                // 仲間プレイヤー
                List<BattleMemberListItem.CommandStateInfo> commands = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands(player.UserId);
                // Only commands whose CommandId is CommandID.SHEILD are sealed. Other commands of
                // the member stay untouched.
                foreach( var command in commands )
                {
                    if( command.data.CommandId == CommandID.SHEILD )
                    {
                        // 禁止状態アイコンを表示
                        command.AddSealCondition(data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME);
                    }
                }
            }
        }
    }
     
    /**
     *  @brief   エフェクト削除
     */
    protected override void Remove (EffectData data, bool isForce)
    {
        // タイルシートを非表示
        if( m_EffectTeam != null && m_EffectTeam.IsMyTeam )
        {
            // Remove is not given a player, so it walks every player of the team and repeats the
            // operated-or-member split used in EffectPlayer.
            List<BattlePlayer> playerList = m_EffectTeam.PlayerList;
            foreach( var player in playerList )
            {
                if( player.UniqueUserId == SingletonMonoBehaviour<BattleManager>.Instance.UserId )
                {
                    // 操作プレイヤー
                    List<BattleCommandButton> buttons = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons(player.UserId);
                    foreach( var button in buttons )
                    {
                        if( button.commandId == CommandID.SHEILD )
                        {
                            // 禁止状態アイコンを非表示
                            button.RemoveSealCondition(data.EffectIndex);
                        }
                    }
                }
                else
                {
                    // 仲間プレイヤー
                    List<BattleMemberListItem.CommandStateInfo> commands = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands(player.UserId);
                    foreach( var command in commands )
                    {
                        if( command.data.CommandId == CommandID.SHEILD )
                        {
                            // 禁止状態アイコンを非表示
                            command.RemoveSealCondition(data.EffectIndex);
                        }
                    }
                }
            }
        }
    }
}
