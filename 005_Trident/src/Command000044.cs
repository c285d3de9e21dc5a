/*
 * Command action whose only override plays the player's ATK2 animation in Activate; every other
 * behavior is inherited from BaseCommandAction.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// 「魔物喰らい」のコマンド毎の処理
/// </summary>
public class Command000044 : BaseCommandAction {
    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK2);
    }
}
