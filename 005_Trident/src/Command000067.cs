/*
 * Plays a three-lance command. Activate starts the Unique1 animation and one "ef_threeLance"
 * effect under the player after a delay of 0.25. Execute spreads three "ef_threeLance_hit" bursts
 * around the server result, relative to the player's team, then plays the execute sound. Hit adds
 * a hit sound on top of the base behaviour. The activate sound is not played in Activate;
 * GetAnimationCallbackDataDict requests it at 0.29 into the "atk2" animation.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// さーびす精神
/// </summary>
public class Command000067 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// さーびす精神2
    /// </summary>
    private const int KEY_EFFECT_ID1 = 6701;

    /// <summary>
    /// さーびす精神2ヒット
    /// </summary>
    private const int KEY_EFFECT_ID2 = 6702;

    // =========================================================================

    protected override bool isJump { get { return true; } }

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
        // Keys 6701 and 6702 must stay distinct, or the second Add throws.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_threeLance");
        pathDictionary.Add(KEY_EFFECT_ID2, "ef_threeLance_hit");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // The offset (-0.8, -1.4, -1.3) places the effect below the player's origin in y, and it
        // starts after a delay of 0.25.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // ２ヒット
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID1)
                    .SetRelativePosition(
                        m_Player.CachedTransform, 
                        new Vector3(
                            -0.8f,
                            -1.4f,
                            -1.3f))
                    .SetDelay(0.25f));
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // vecOffsets and fDelays are parallel arrays read with the same index. The loop is bounded
        // by vecOffsets.Length only, so fDelays must be at least as long.
        Vector3[] vecOffsets = new Vector3[3];
        vecOffsets[0] = new Vector3(
            1.0f,
            -1.05f,
            1.55f);
        vecOffsets[1] = new Vector3(
            -1.0f,
            -1.05f,
            -1.41f);
        vecOffsets[2] = new Vector3(
            0.0f,
            -1.05f,
            -4.37f);

        // Delays step by 0.01, so the three bursts start almost together. For example, the third
        // burst at offset (0, -1.05, -4.37) waits 0.02.
        float[] fDelays = new float[3];
        fDelays[0] = 0.0f;
        fDelays[1] = 0.01f;
        fDelays[2] = 0.02f;

        // Each pass plays one hit effect. For example, i = 1 passes the team transform,
        // resultData.position and offset (-1.0, -1.05, -1.41), with a delay of 0.01.
        for (int i = 0; i < vecOffsets.Length; ++ i)
        {
            // ただのヒット演出
            BattleEffectManager
                .Instance
                .PlayEffect(
                    BattleEffectManager
                        .Instance
                        .GetBuilder()
                        .SetCode(KEY_EFFECT_ID2)
                        .SetRelativePosition(
                            m_Player.Team.CachedTransform,
                            resultData.position,
                            vecOffsets[i])
                        .SetDelay(fDelays[i]));
        }
        
        // Played once after the loop and directly rather than from a listener, so it sounds when
        // Execute runs, regardless of the burst delays.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
    }

    /// <summary>
    /// 被ダメージ側の処理
    /// </summary>
    /// <param name="target">ターゲット</param>
    /// <param name="hitInfo">被ダメ状況</param>
    /// <param name="position">当て判定座標</param>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, UnityEngine.Vector3 position)
    {
        // Base hit handling runs first.
        base.Hit(target, hitInfo, position);

        // target is dereferenced here, so a null target would throw.
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    /// <summary>
    /// アニメーションコールバックデータ
    /// </summary>
    /// <returns>"アニメーションと実行時間と内部の処理" のディクショナリ</returns>
    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        // ディクショナリで時間調整
        Dictionary<string, AnimationCallbackData> dictChildData = new Dictionary<string, AnimationCallbackData>();
        // The entry is keyed "THREELANCE" and pairs the animation "atk2" with the time 0.29 and a
        // delegate that plays the activate sound at GetPosition().
        dictChildData.Add("THREELANCE", new AnimationCallbackData(
            "atk2", 
            0.29f, 
            delegate {

                // 行動発動のSE再生
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                     }));

        // A new dictionary with a single entry is returned on every call.
        return dictChildData;
    }
}
