/*
 * Handles a command whose Execute, given the server result, plays a summoning effect and a sound
 * at the result position shifted by TorokkoConst.TIED_DOWN_2D_POSITION_OFFSET. GetEffectPaths
 * registers "ef_shikigami" under KEY_EFFECT_ID (4201), the same key Execute passes to SetCode, so
 * the two must stay in step. Activate only starts the Unique1 animation and makes no direction
 * change. isJump is true, with a landing delay of 0.4.
 */
using System.Collections.Generic;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// しばりつける
/// </summary>
public class Command000042 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID = 4201;

    // =========================================================================
    /// <summary>
    /// ジャンプ味方移動時に味方を動かすアニメーションにするか
    /// </summary>
    protected override bool isJump
    {
        // Always true for this command, with no condition.
        get { return true; }
    }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        get { return 0.4f; }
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
    /// 必要エフェクトのパスを取得する。
    /// </summary>
    /// <returns>エフェクトのパス</returns>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        // Execute requests KEY_EFFECT_ID, so the asset registered here is the one it plays.
        pathDictionary.Add(KEY_EFFECT_ID, "ef_shikigami");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // No ChangeDirection call, so the player keeps its current facing and targetTeam has no
        // effect on the result.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 式神発動エフェクト
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetAbsolutePosition(
                        resultData.position,
                        TorokkoConst.TIED_DOWN_2D_POSITION_OFFSET));

        // 行動発動のSE再生
        Vector3 playSePosition = resultData.position;
        // Vector3 is a struct, so only the local copy moves; resultData.position keeps its value.
        // The sound ID is Command.C_042.ID cast to ASBattleMasterData.CommandID, a fixed value
        // rather than m_CommandId.
        playSePosition += TorokkoConst.TIED_DOWN_2D_POSITION_OFFSET;
        
        // 指定した座標に再生
        TorokkoSound.PlayCommandExecuteSe((ASBattleMasterData.CommandID)Command.C_042.ID, playSePosition);
    }
}
