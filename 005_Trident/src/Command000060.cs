/*
 * Plays the Unique2 animation facing right. On Execute, it plays a one-shot "ef_tango" effect at
 * offset (0, 2, -1.3) from the player's transform. The execute sound is played from the effect's
 * on-play listener rather than directly, so it starts when the effect does, at GetPosition().
 * GetEffectPaths and Execute share KEY_EFFECT_ID1 (6001).
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// ダンゴおウシろあシ
/// </summary>
public class Command000060 : BaseCommandAction
{
    // Constant

    /// <summary>
    /// サボートエフェクトキー
    /// </summary>
    private const int KEY_EFFECT_ID1 = 6001;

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
        // Only one entry is added, so the dictionary always holds exactly the key 6001.
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_tango");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // The facing is set to Right from the player's own transform, independent of targetTeam.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique2, false, 1f);

        // 方向変更
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Right, m_Player.transform);
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="resultData">サーバ結果情報</param>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // No delay is set on this builder, so the listener below runs as soon as the effect
        // begins.
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID1)
                    .SetSortLayer(eEffectSortLayer.Oneshot)
                    .SetRelativePosition(
                        m_Player.CachedTransform,
                        new Vector3(
                            0.0f,
                            2.0f,
                            -1.3f))
                    .SetOnPlayListener(delegate
                    {
                        // The sound is chosen by this instance's m_CommandId and placed at
                        // GetPosition(), not at the effect's offset.
                        TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
                    }));
    }
}
