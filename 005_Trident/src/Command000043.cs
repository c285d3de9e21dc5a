/*
 * Jumping command action whose Activate plays the ATK1 animation and turns the player using its
 * own team's center object. Execute then plays one impact effect at a fixed offset from the team's
 * transform and plays the execute sound. Sounds come from three places, each placed at
 * GetPosition(): the activate sound through the IMPACT animation callback, the execute sound in
 * Execute and the hit sound in Hit.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// 「魔物を除く」のコマンド毎の処理
/// </summary>
public class Command000043 : BaseCommandAction {
    /// <summary>
    /// エフェクトパスキー：発動時のエフェクト
    /// </summary>
    private const int KEY_EFFECT_ID = 4301;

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
        // A new dictionary is built on each call with a single entry for KEY_EFFECT_ID; Execute
        // plays the effect through this same key.
        Dictionary<int, string> effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_impact");
        return effectPaths;
    }
    #endregion

    /// <summary>
    /// 標的決定
    /// </summary>
    public override void Activate(BattleTeam targetTeam) {
        m_Player.PlayPlayerAnimation((int)AnimationJsonData.AnimationType.ATK1);

        // チームの中央の向きに向く
        Transform targetTeamTransform = m_Player.Team.CenterObjectTransform;
        m_Player.ChangeDirection(
            AnimationJsonData.ActionData.DirectionFlag.Left | AnimationJsonData.ActionData.DirectionFlag.Right | AnimationJsonData.ActionData.DirectionFlag.TriggerTeam,
            targetTeamTransform
        );
    }

    /// <summary>
    /// 実際の処理
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData) {
        //コマンド発動エフェクト
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(m_Player.Team.CachedTransform, TorokkoConst.REPELLING_MONSTERS_IMPACT_2D_POSITION_OFFSET)
            );
        TorokkoSound.PlayCommandExecuteSe(m_CommandId, GetPosition());
    }

    /// <summary>
    /// ヒット時
    /// </summary>
    protected override void Hit(BattleTeam target, ResultTeamInfo hitInfo, Vector3 position) {
        TorokkoSound.PlayCommandHitSe(m_CommandId, GetPosition());
    }

    /// <summary>
    /// アニメーションのコールバックで呼ばれるデータ
    /// </summary>
    public override Dictionary<string, AnimationCallbackData> GetAnimationCallbackDataDict() {

        // Each key maps to one AnimationCallbackData; IMPACT carries the name atk2, the value
        // 0.25f and an action that plays the activate sound at GetPosition() when it is invoked.
        Dictionary<string, AnimationCallbackData> dic = new Dictionary<string, AnimationCallbackData>();

        // 斬りかかるタイミングで
        dic.Add("IMPACT",
                new AnimationCallbackData("atk2", 0.25f, () =>
                {
                    TorokkoSound.PlayCommandActivateSe(m_CommandId, GetPosition());
                }));

        return dic;
    }
}
