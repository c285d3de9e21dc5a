/*
 * Drives one battle command's visuals and sound. Activate plays the Unique1 animation and turns
 * the player toward the target team. Execute, given a server result, plays an ice-rock effect and
 * a sound at the result position. The constant KEY_EFFECT_ID links the two halves: GetEffectPaths
 * registers the asset "ef_iceRock" under that key, and Execute asks the effect builder for the
 * same code. isJump and landDelay are fixed overrides of base-class settings.
 */
using System.Collections.Generic;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// なくなかい
/// </summary>
public class Command000029 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID = 2901;

    // =========================================================================

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Fixed landing delay of 0.4, shared by several sibling commands in this set.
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
        // A new dictionary is built on each call, so callers never share one instance. A repeated
        // key would make Add throw.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID, "ef_iceRock");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // When targetTeam is null, ChangeDirection receives a null transform instead of this line
        // throwing on CachedTransform.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // 方向変更
        m_Player.ChangeDirection(
            AnimationJsonData.ActionData.DirectionFlag.InFront |
            AnimationJsonData.ActionData.DirectionFlag.Behind,
            targetTeam != null ? targetTeam.CachedTransform : null);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // 氷ブロック発動エフェクト
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetAbsolutePosition(
                        resultData.position,
                        TorokkoConst.ICEROCK_2D_POSITION_OFFSET));

        // 行動発動のSE再生
        Vector3 playSePosition = resultData.position;
        // Vector3 is a struct, so the offset is added to a local copy and resultData.position is
        // left as it was for the effect call above. The sound gets the same offset that is handed
        // to the effect builder. It is chosen by the fixed constant CommandConst.NARUTAKI_ID, not
        // by m_CommandId.
        playSePosition += TorokkoConst.ICEROCK_2D_POSITION_OFFSET;

        // 指定した座標に再生
        TorokkoSound.PlayCommandExecuteSe(CommandConst.NARUTAKI_ID, playSePosition);
    }
}
