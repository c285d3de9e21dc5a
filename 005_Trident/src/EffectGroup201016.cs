/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201016.cs
 * @lilief  カースソング
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// For the local team, seals every usable command of the user in data with an icon keyed by
/// EffectIndex, and Remove clears those same entries. No command filter is applied, and the user is
/// treated as operated when they match the main or the sub player.
/// </summary>
public class EffectGroup201016 : BaseEffectGroupAction
{
    /// <summary>
    /// Icon name passed to AddSealCondition for every sealed command.
    /// </summary>
    private const string SEAL_ICON_NAME = "uniqueSkill_jammer_0"; 

    /**
     *  @brief   チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // タイルシートを表示
        if( m_EffectTeam.IsMyTeam )
        {
            // Counts as operated when data.UserId matches either MyMainPlayer or MySubPlayer, so
            // both get button seals.
            if( SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId == data.UserId
                || SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId == data.UserId )
            {
                // 操作プレイヤー
                List<BattleCommandButton> buttons = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons(data.UserId);
                foreach( var button in buttons )
                {
                    // 禁止状態アイコンを表示
                    button.AddSealCondition(data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME);
                }
            }
            else
            {
                // 仲間プレイヤー
                // メインのコマンドを取得
                List<BattleMemberListItem.CommandStateInfo> commands = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands(data.UserId);
                foreach( var command in commands )
                {
                    // 禁止状態アイコンを表示
                    command.AddSealCondition(data.EffectIndex, data.EffectGroupId, SEAL_ICON_NAME);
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
            // Repeats the test from EffectTeam on the same data. Removal reaches the same buttons
            // or rows only while the main and sub players are the same as when the seal was added.
            if( SingletonMonoBehaviour<BattleManager>.Instance.MyMainPlayer.UserId == data.UserId
                || SingletonMonoBehaviour<BattleManager>.Instance.MySubPlayer.UserId == data.UserId )
            {
                // 操作プレイヤー
                List<BattleCommandButton> buttons = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.GetUsefullCommandButtons(data.UserId);
                foreach( var button in buttons )
                {
                    // 禁止状態アイコンを非表示
                    button.RemoveSealCondition(data.EffectIndex);
                }
            }
            else
            {
                // 仲間プレイヤー
                // メインのコマンドを取得
                List<BattleMemberListItem.CommandStateInfo> commands = SingletonMonoBehaviour<BattleManager>.Instance.menu.MainView.memberList.GetUsefullCommands(data.UserId);
                foreach( var command in commands )
                {
                    // 禁止状態アイコンを非表示
                    command.RemoveSealCondition(data.EffectIndex);
                }
            }
        }
    }
}
