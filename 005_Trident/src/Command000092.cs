/*
 * Plays the attack support command. Activate starts the Action1 animation. Execute plays the buff
 * effect on the caster's own team rather than at the result position. Its sound is chosen by an
 * effect group ID rather than by the command ID.
 */
using ASBattleMasterData;

// 【000092】S：攻撃補助
public class Command000092 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 14;

    #region コマンド共通変数

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override System.Collections.Generic.Dictionary<int, string> GetEffectPaths()
    {
        var dictionary = new System.Collections.Generic.Dictionary<int, string>();
        dictionary.Add(KEY_EFFECT_ID, "ef_stateUpATK");
        return dictionary;
    }

    #endregion コマンド共通変数

    public override void Activate(BattleTeam targetTeam)
    {
        // プレイヤーアニメーション再生
        m_Player.PlayPlayerAnimation((int)ANIMATION_STATE_TYPE.Action1);
    }

    /// <summary>
    /// resultData is not read; the effect is always anchored to m_Player.Team at (0, 0.5, -1.6),
    /// whatever the result holds.
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // バフチーム側にエフェクト再生
        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID).
            SetRelativePosition(m_Player.Team.CachedTransform, new UnityEngine.Vector3(0, 0.5f, -1.6f)).
            SetOnPlayListener(() =>
            {
                // 効果音は個別のIDで再生
                TorokkoSound.PlayEffectSe(EffectGroupID.STAT_DOWN_DEF_COMMON, m_Player.Team.Position);
            }));
    }
}
