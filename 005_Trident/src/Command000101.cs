/*
 * Plays an axe-slash command. Activate starts the Unique1 animation. Execute plays "ef_slashAx" at
 * the server result position with offset (0, 2.75, -1.6) and, once it starts, the execute sound at
 * that position. Hit adds a hit sound after the base hit handling. The activate sound comes from
 * GetAnimationCallbackDataDict, which schedules it 0.62 into "atk2". isJump is true, with a
 * landing delay of 0.1.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// ずんパタンふた
/// </summary>
public class Command000101 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// エフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID = 10101;

    // =========================================================================

    protected override bool isJump { get { return true; } }

    /// <summary>
    /// 着地時に再生するディレイ
    /// </summary>
    protected override float landDelay
    {
        // Landing delay of 0.1.
        get { return 0.1f; }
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
        // Key 10101 must match the SetCode call in Execute.
        pathDictionary.Add(KEY_EFFECT_ID, "ef_slashAx");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The effect is placed from the server result position, not from the player's transform.
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID)
                    .SetAbsolutePosition(
                        resultData.position,
                        new Vector3(
                            0.0f,
                            2.75f,
                            -1.6f))
                    .SetOnPlayListener(delegate
                                           {
                                               // resultData is captured by the delegate, so the
                                               // sound uses this call's result position even though
                                               // it runs later.
                                               TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
                                           }));
    }

    /// <summary>
    /// 被ダメージ側のエフェクトを再生する。
    /// </summary>
    /// <param name="target">ターゲット</param>
    /// <param name="hitInfo">被ダメージ状況を考慮するためのサーバからの判定結果</param>
    /// <param name="position">エフェクトを播出させる座標</param>
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        // Base handling runs first.
        base.Hit(target, hitInfo, position);

        // target must not be null, since its Position is read here.
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

    /// <summary>
    /// アニメーションコールバックデータ
    /// </summary>
    /// <returns>"アニメーションと実行時間と内部の処理" のディクショナリ</returns>
    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict()
    {
        Dictionary<string, AnimationCallbackData> dictChildData = new Dictionary<string, AnimationCallbackData>();
        // The entry is keyed "SLASHAXE" and pairs "atk2" with 0.62 and a delegate that plays the
        // activate sound at GetPosition().
        dictChildData.Add("SLASHAXE", new AnimationCallbackData(
            "atk2", 
            0.62f, 
            delegate {

                    TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition()); // 行動発動のSE再生
                     }));

        // A new single-entry dictionary is returned on every call.
        return dictChildData;
    }
}
