/*
 * Command action that, once a hit area exists, plays the same attack effect three times, one per
 * lane offset, all starting 0.445 seconds later at the hit area's position. Only the first copy
 * plays the activate sound. Execute plays the execute sound at the result position after the base
 * logic, and each Hit adds the hit sound and a hit effect placed from the struck team's transform.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASBattleMasterData;

/// <summary>
/// 「真直ぐ進撃」のコマンド毎の処理
/// </summary>
public class Command000100 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー：攻撃エフェクト
    /// </summary>
    private const int EFFECT_KEY = 10001;
    /// <summary>
    /// エフェクトパスキー：ヒット時のエフェクト
    /// </summary>
    private const int HIT_EFFECT_KEY = 10002;
    /// <summary>
    /// 武器がうずまきを切った後の、敵が表示されるまでの待ち時間
    /// </summary>
    private const float EFFECT_DELAY = 0.445f;

    /// <summary>
    /// ヒットエフェクトの位置
    /// </summary>
    private static readonly Vector3 HIT_TEAM_EFFECT_OFFSET = new Vector3(0.0F, 1.98f, -1.5f);

    /// <summary>
    /// 敵が前から表示される時、上から下オフセットの先にあるそれぞれのチームのエフェクトで、見た目を調整
    /// </summary>
    private static readonly Vector3[] EFFECT_OFFSET_BY_COUNT = {
         new Vector3(0,  1.35f,   TorokkoConst.BATTLE_EFFECT_FRONT_LANE_Z),
         new Vector3(0,  1.35f,   TorokkoConst.BATTLE_EFFECT_CENTER_LANE_Z),
         new Vector3(0,  1.65f,  TorokkoConst.BATTLE_EFFECT_DEPTHS_LANE_Z),
     };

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
        // A new dictionary is built on each call; CreateHitArea plays EFFECT_KEY and PlayHitEffect
        // plays HIT_EFFECT_KEY through these same keys.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(EFFECT_KEY, "ef_jerkChain");
        effectPaths.Add(HIT_EFFECT_KEY, "ef_jerkChain_hit");
        return effectPaths;
    }

    #endregion


    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        base.Activate(targetTeam);
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK2);
    }

    /// <summary>
    /// ヒット判定用オブジェクトの生成
    /// </summary>
    protected override void CreateHitArea(BattleHitArea hitArea) {
        base.CreateHitArea(hitArea);
        // Runs once per entry of EFFECT_OFFSET_BY_COUNT, three times for the front, center and
        // depth lanes, each from the same hit area position with its own offset.
        for(int i = 0; i < EFFECT_OFFSET_BY_COUNT.Length; i++) {
            // Copied into a fresh local on each pass because a C# for loop shares one i; a closure
            // testing i == 0 would see 3 after the loop, and no copy would ever play the sound.
            var isPlaySe = (i == 0);
            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(EFFECT_KEY)
                .SetRelativePosition(m_Player.Team.CachedTransform, hitArea.CachedTransform.position, EFFECT_OFFSET_BY_COUNT[i])
                .SetDelay(EFFECT_DELAY)
                .SetOnPlayListener(() => {
                    // The listener runs after EFFECT_DELAY, when the hit area may no longer have a
                    // transform; the check keeps the sound from reading a missing position.
                    if (isPlaySe && hitArea.CachedTransform != null) {
                        TorokkoSound.PlayCommandActivateSe(m_CommandId, hitArea.CachedTransform.position);
                    }
                })
            );
        }
    }

    /// <summary>
    /// 実際の処理
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData) {
        base.Execute(resultData);
        // Placed at resultData.position, after base.Execute has run.
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, resultData.position);
    }

    /// <summary>
    /// ヒットしたとき、チームにエフェクトを出す
    /// チームの位置より少し上に
    /// </summary>
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position) {
        base.Hit(target, hitInfo, position);
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
        // Played after the hit sound, at HIT_TEAM_EFFECT_OFFSET (y 1.98, z -1.5) relative to the
        // struck team's transform.
        this.PlayHitEffect(target);
    }

    /// <summary>
    /// ヒットしたときのエフェクト達を鳴らす
    /// </summary>
    private void PlayHitEffect(BattleTeam target) {
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(HIT_EFFECT_KEY)
            .SetRelativePosition(target.CachedTransform, HIT_TEAM_EFFECT_OFFSET)
        );
    }
}
