/*
 * Declares a command with the ShortTimeKill object ID, a jump with a landing delay of 0.4, and an
 * Activate that only plays the Unique1 animation. This class adds no effect paths and no sounds of
 * its own.
 */
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// しょーときる
/// </summary>
public class Command000073 : BaseCommandAction
{
    // Constant
    // アクションオブジェクトＩＤ
    public override ASBattleMasterData.CommandObjectID commandObjectId
    {
        get
        {
            // Always the same value; there is no state behind this getter.
            return ASBattleMasterData.CommandObjectID.ShortTimeKill;
        }
    }

    // =========================================================================
    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        get { return 0.4f; }
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No direction change, so targetTeam does not affect anything here.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
