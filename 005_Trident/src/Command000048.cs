/*
 * Command action that reports CommandObjectID.SING_EFFECT and registers one effect under
 * KEY_EFFECT_ID. Activate does all of its visible work at once: it plays the ATK2 animation, turns
 * the player right using the player's own transform, and plays the registered effect at a fixed
 * offset from the player. It plays no sound of its own.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

/// <summary>
/// 「歌声」のコマンド毎の処理
/// </summary>
public class Command000048 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー
    /// </summary>
    private const int KEY_EFFECT_ID = 4801;

    /// <summary>
    /// 召喚するエフェクト
    /// </summary>
    public override CommandObjectID commandObjectId {
        get { return CommandObjectID.SING_EFFECT; }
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
        // A new dictionary is built on each call; Activate plays the effect through the same
        // KEY_EFFECT_ID, so this entry and that SetCode go together.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_drawSong");
        return effectPaths;
    }
    #endregion


    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK2);
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.Right, m_Player.transform);
        // The effect is positioned from the player's CachedTransform plus
        // DRAW_SONG_2D_POSITION_OFFSET, not from the team's transform as most commands here do.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(m_Player.CachedTransform, TorokkoConst.DRAW_SONG_2D_POSITION_OFFSET)
        );
    }
}
