/*
 * Jumping command action with two registered effects, a cloud and a hit effect. Activate plays the
 * ATK1 animation, turns the player left and starts the cloud, whose on-play listener plays the
 * activate sound. Each Hit plays the hit effect at the struck team's position, ties the execute
 * sound to that effect's start, and plays the hit sound at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// 「雷の嵐（オリジナル）」のコマンド毎の処理
/// </summary>
public class Command000051 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー：ジャンプ発動時のエフェクト
    /// </summary>
    private const int KEY_CLOUD_EFFECT_ID = 5101;
    /// <summary>
    /// エフェクトパスキー：攻撃エフェクト
    /// </summary>
    private const int KEY_HIT_EFFECT_ID = 5102;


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
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_CLOUD_EFFECT_ID, "ef_thunder"); //エフェクトパスキー：雲エフェクト
        effectPaths.Add(KEY_HIT_EFFECT_ID, "ef_thunder_hit"); //エフェクトパスキー：攻撃エフェクト
        return effectPaths;
    }
    #endregion


    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK1);
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Left, m_Player.transform);
        PlayCloudEffect();
    }

    /// <summary>
    /// 雲エフェクトを再生
    /// </summary>
    private void PlayCloudEffect() {
        // Shifts the cloud over the player rather than the team origin: with the player at world x
        // 3.2 and the team at x 2.0, pointOfActinoX is 1.2 and the offset becomes (1.2, 5.65, 1.4)
        // relative to the team transform.
        float pointOfActinoX = m_Player.transform.GetWorldPosX() - m_Player.Team.Position.x; //キャラのどこからエフェクトを発生させめるか
        // Vector3 is a struct, so this is a copy of CLOUD_OFFSET and the += below never changes
        // the static field shared across calls.
        Vector3 wkCloudEffecOffset = CLOUD_OFFSET;
        wkCloudEffecOffset.x += pointOfActinoX;
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_CLOUD_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetRelativePosition(m_Player.Team.CachedTransform, wkCloudEffecOffset)
            .SetOnPlayListener(() =>
            {
                TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
            })
        );
    }

    /// <summary>
    /// ヒット時
    /// </summary>
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position) {
        // Two sounds per hit: the hit sound below plays right away, while the execute sound waits
        // for this effect's on-play listener and uses the cast literal rather than m_CommandId.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_HIT_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetAbsolutePosition(target.Position, HIT_OFFSET) //攻撃エフェクトは実際どこに出すか
            .SetOnPlayListener(()=>{
                TorokkoSound.PlayCommandExecuteSe((CommandID)51, target.Position); //51はコマンドID
            })
        );
        TorokkoSound.PlayCommandHitSe(m_CommandId, target.Position);
    }

	/// <summary>
    /// 雲の場所と攻撃エフェクトの場所
    /// </summary>
    private static readonly Vector3 CLOUD_OFFSET = new Vector3(0, 5.65f, 1.4f);
    /// <summary>
    /// Used only in Hit, paired with the target's position through SetAbsolutePosition, whereas
    /// CLOUD_OFFSET is applied relative to the team transform.
    /// </summary>
    private static readonly Vector3 HIT_OFFSET = new Vector3(0.0F, 0F, -1.3f);
}
