/*
 * Declares a command with the CastleLightningPunishInformOrder object ID, a jump with a landing
 * delay of 0.15, and an Activate that only plays the Unique1 animation.
 */
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// しょーぶ
/// </summary>
public class Command000139 : BaseCommandAction
{
    // =========================================================================
    // Constant

    // アクションオブジェクトＩＤ
    public override ASBattleMasterData.CommandObjectID commandObjectId
    {
        get
        {
            // Always this single value; the getter has no condition.
            return ASBattleMasterData.CommandObjectID.CastleLightningPunishInformOrder;
        }
    }

    /// <summary>スタームエフェクトキー（起動演出）</summary>
    private const int KEY_EFFECT_ID_STORM_01 = 13901;
    /// <summary>スタームエフェクトキー（演出）</summary>
    private const int KEY_EFFECT_ID_STORM_02 = 13902;

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.15, the same as Command000137.
        get { return 0.15f; }
    }

    /// <summary>
    /// リソース読み込みフラグ
    /// </summary>
    /// <returns>リソースをLoadするかどうか</returns>
    public override bool DoLoadFromResources()
    {
        // Resourcesバンドルから読み込まれるため
        return false;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No direction change and no effect, so targetTeam does not affect anything here.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }
}
