/*
 * Links this command to the S_LANCER_KNIGHT command object, and on Activate only plays the
 * player's Unique1 animation once at normal speed.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// コマンド名「ドラグーン突撃」[97]用クラス
/// </summary>
public class Command000097 : BaseCommandAction
{
    public override CommandObjectID commandObjectId
    {
        get
        {
            return CommandObjectID.S_LANCER_KNIGHT;
        }
    
    }   

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
