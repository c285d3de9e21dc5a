/*
 * Command action that registers one effect and plays the ATK3 animation in Activate. The effect
 * itself waits for Execute, where it is placed at (0, 5, -1.6) from the player's team transform.
 * Its on-play listener plays the activate sound at the team's position, so the sound starts with
 * the effect rather than when Execute is called.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// 「光の守り」のコマンド毎の処理
/// </summary>
public class Command000096 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー：ジャンプ発動時のエフェクト
    /// </summary>
    private const int KEY_EFFECT_ID = 9601;

    #region データロード

    /// <summary>
    /// リソースファイルから読み込む場合はtrue
    /// </summary>
    public override bool DoLoadFromResources() {
        return false;
    }

    /// <summary>
    /// 読み込むエフェクトパスを取得
    /// </summary>
    public override Dictionary<int, string> GetEffectPaths() {
        // Execute plays the effect through the same KEY_EFFECT_ID, so this entry and that SetCode
        // go together.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_lightGuard");
        return effectPaths;
    }
    #endregion


    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK3);
    }

    /// <summary>
    /// 実際の処理
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData) {
        //コマンド発動エフェクト
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(m_Player.Team.CachedTransform, new Vector3(0, 5f, -1.6f))
            .SetOnPlayListener(() => {
                TorokkoSound.PlayCommandActivateSe(m_CommandId, m_Player.Team.Position);
            })
        );
    }
}
