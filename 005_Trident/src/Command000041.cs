/*
 * Plays this command's Unique1 animation and turns the player with the front-or-behind direction
 * flags. When a target team exists, the player turns to face it.
 */
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// べったり
/// </summary>
public class Command000041 : BaseCommandAction
{
    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // 方向変更
        Transform targetTransform = null;

        // 対象キャラがいる場合、対象者と対面する
        if (targetTeam != null)
        {
            targetTransform = targetTeam.CachedTransform;
        }

        // With no target, targetTransform stays null and is passed on unchanged.
        m_Player.ChangeDirection(
            AnimationJsonData.ActionData.DirectionFlag.InFront |
            AnimationJsonData.ActionData.DirectionFlag.Behind,
            targetTransform);
    }
}
