/*
 * Command action that reports isJump as true and CommandObjectID.WOLF as its command object;
 * Activate only plays the player's ATK1 animation, with no effect or sound of its own.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// 「魔狼召喚」のコマンド毎の処理
/// </summary>
public class Command000047 : BaseCommandAction {
    /// <summary>
    /// 召喚するエフェクト
    /// </summary>
    public override CommandObjectID commandObjectId {
        get { return CommandObjectID.WOLF; }
    }
    /// <summary>
    /// ジャンプするかどうか
    /// </summary>
    protected override bool isJump {
        get { return true; }
    }

    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK1);
    }
}
