/*
 * Plays the frigid call command. Activate starts the Action2 animation and turns the player toward
 * the target team, accepting in-front or behind directions. When the base creates the hit area,
 * CreateHitArea attaches the frigid call effect to that area after 0.34 seconds. The command jumps
 * and keeps the base landing delay.
 */
using UnityEngine;
using ASBattleMasterData;

// 【000130】フリジッドコール
public class Command000130 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 13001;

    private const float EFFECT_DELAY_TIME = 0.34f;
    private readonly Vector3 ICEGENERAL_FRIGID_CALL_2D_POSITION_OFFSET = new Vector3(0, 0, -1.7f);

    protected override bool isJump
    {
        get { return true; }
    }

    protected override float landDelay
    {
        // Returns the base value unchanged, so landing timing is the same as in BaseCommandAction.
        get { return base.landDelay; }
    }

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_frigidCall");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action2);

        // Both direction flags are combined. When targetTeam is null, null is passed as the
        // transform instead of dereferencing the team.
        m_Player.ChangeDirection(AnimationJsonData.ActionData.DirectionFlag.InFront | AnimationJsonData.ActionData.DirectionFlag.Behind,
            targetTeam != null ? targetTeam.CachedTransform : null);
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // The base hit area setup runs first; the effect then follows hitArea.CachedTransform at
        // (0, 0, -1.7) after 0.34 seconds.
        base.CreateHitArea(hitArea);

        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).
            SetDelay(EFFECT_DELAY_TIME).
            SetRelativePosition(hitArea.CachedTransform, ICEGENERAL_FRIGID_CALL_2D_POSITION_OFFSET));
    }
}
