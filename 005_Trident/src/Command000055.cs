/*
 * Inherits everything from Command000019 but replaces Activate, which only plays the player's
 * Unique1 animation and never calls the parent's version.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// コマンド名「再突撃」[55]用クラス
/// </summary>
public class Command000055 : Command000019
{


    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
