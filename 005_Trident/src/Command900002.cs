/*
 * Jumping command action that registers three effects. Activate plays the ATK2 animation and, 0.3
 * seconds later, a slash effect placed from the right-hand weapon's world position, whose start
 * plays the activate sound. Execute spreads three effects around the result position, front, back
 * and depth, using the second effect twice. Hit adds the hit sound after the base hit logic.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 「聖なる刃」のコマンド毎の処理
/// </summary>
public class Command900002 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー：上を開始
    /// </summary>
    private const int KEY_EFFECT_ID1 = 9502;
    /// <summary>
    /// エフェクトパスキー：前を開始
    /// </summary>
    private const int KEY_EFFECT_ID2 = 9503;
    /// <summary>
    /// エフェクトパスキー：後ろを開始
    /// </summary>
    private const int KEY_EFFECT_ID3 = 9504;

    /// <summary>
    /// ジャンプするかどうか
    /// </summary>
    protected override bool isJump {
        get { return true; }
    }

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
        // A new dictionary is built on each call; Activate plays KEY_EFFECT_ID1 and Execute plays
        // the other two keys.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID1, "ef_holyBlade_slash"); //エフェクトパスキー：持つパーティクル
        effectPaths.Add(KEY_EFFECT_ID2, "ef_holyBlade_hit"); //エフェクトパスキー：攻撃エフェクト
        effectPaths.Add(KEY_EFFECT_ID3, "ef_holyBlade_hit_2"); //エフェクトパスキー：攻撃エフェクト2
        return effectPaths;
    }
    #endregion

    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        //剣を降ろすアニメーション
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK2);
        //見栄え用エフェクト
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID1)
            .SetRelativePosition(m_Player.Team.CachedTransform, m_Player.RightHandWeapon.GetWorldPos(), new Vector3(0.95f, -1.08f, -1.3f))
            .SetDelay(0.3f)
            .SetOnPlayListener(() => {
                // GetPosition() is read when the delayed effect starts, not when Activate runs.
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            })
        );
    }

    /// <summary>
    /// 実際の処理
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData) {

        // Both arrays are read by the same index, so effectIds[i] pairs with effectOffsets[i]: the
        // first and third entries reuse KEY_EFFECT_ID2 and only the middle one uses
        // KEY_EFFECT_ID3, and effectOffsets needs at least as many entries as effectIds.
        int[] effectIds = { KEY_EFFECT_ID2, KEY_EFFECT_ID3, KEY_EFFECT_ID2 };
        Vector3[] effectOffsets = {
            new Vector3(0,  0.65f, 1.55f),      //前
            new Vector3(0,  0.65f, -1.41f),     //後
            new Vector3(0,  0.65f, -4.37f),     //奥
        };
        for(int i = 0; i < effectIds.Length; i++) {
            // A new local on each pass gives every closure its own flag; with the shared loop
            // variable i, all listeners would see 3 and none would play the sound.
            bool isPleySe = i == 0;
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(effectIds[i])
                .SetRelativePosition(m_Player.Team.CachedTransform, resultData.position, effectOffsets[i])
                .SetOnPlayListener(() => {
                    // Only the front effect plays the execute sound, so three effects give one
                    // sound at resultData.position.
                    if(isPleySe) {
                        TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
                    }
                })
            );
        }
    }

    /// <summary>
    /// ヒット時
    /// </summary>
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position) {
        base.Hit(target, hitInfo, position);
        // Runs after base.Hit and places the hit sound at the target's position rather than at
        // GetPosition().
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }
}
