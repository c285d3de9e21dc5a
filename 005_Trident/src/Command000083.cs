/*
 * Plays a blanket command in two steps. Activate starts the Unique1 animation and, after a delay
 * of 0.58, the "ef_salaMandala" effect above the player's team at (0, 4.53, -1.6). That effect's
 * on-play listener fires the activate sound at the team position. CreateHitArea plays the
 * "ef_salaMandala_area_start" circle at (0, 0.2, 0) from the hit area after a delay of 0.71. The
 * object ID is BransKit, and isJump is true with a landing delay of 0.2.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// ブランキット
/// </summary>
public class Command000083 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// ブランキットエフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID1 = 8301;

    /// <summary>
    /// ブランキット魔法陣エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID2 = 8302;

    // =========================================================================

    // アクションオブジェクトＩＤ
    public override ASBattleMasterData.CommandObjectID commandObjectId
    {
        get
        {
            // Always BransKit; the getter has no condition.
            return ASBattleMasterData.CommandObjectID.BransKit;
        }
    }

    // ジャンプ味方移動時に味方を動かすアニメーションにするか
    protected override bool isJump
    {
        get { return true; }
    }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.2.
        get { return 0.2f; }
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
        // Keys 8301 and 8302 must stay distinct, or Add throws.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_salaMandala");
        pathDictionary.Add(KEY_EFFECT_ID2, "ef_salaMandala_area_start");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // The blanket effect is anchored to the team transform rather than the player, with a
        // delay of 0.58.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // ブランキットエフェクトを再生
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID1)
                    .SetRelativePosition(
                        m_Player.Team.CachedTransform, 
                        new Vector3(
                            0.0f,
                            4.53f,
                            -1.6f))
                    .SetDelay(0.58f)
                    .SetOnPlayListener(
                        delegate {
                            // The sound uses the fixed CommandConst.BLANCKET_ID instead of
                            // m_CommandId. It is placed at the team position, where the effect is
                            // anchored.
                            TorokkoSound.PlayCommandActivateSe(CommandConst.BLANCKET_ID, m_Player.Team.Position); // 行動発動のSE再生
                        })
            );
    }

    /// <summary>
    /// あたり判定をだす
    /// </summary>
    /// <param name="hitArea">あたり判定の座標</param>
    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // ブランキット魔法陣エフェクトを再生
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID2)
                    .SetRelativePosition(
                        hitArea.CachedTransform,
                        new Vector3(
                            0.0f,
                            0.2f,
                            0.0f))
                    .SetDelay(0.71f)
                    );
    }
}
