/*
 * Handles a command that does not override isJump or landDelay, so the base values apply. Activate
 * plays Unique1. Execute plays three effects one after another, all at one offset from the team's
 * cached transform. The first effect is built without a delay, the second starts at 0.45 s and the
 * third at 0.9 s, so they appear in turn at the same spot.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「3速錬金の削岩」[123]用クラス
/// </summary>
public class Command000123 : BaseCommandAction
{

    private const int KEY_EFFECT_ID1 = 12301;
    private const int KEY_EFFECT_ID2 = 12302;
    private const int KEY_EFFECT_ID3 = 12303;
    /// <summary>
    /// All three effects share this offset, so they stack at one place relative to the team.
    /// </summary>
    private readonly Vector3 SUPER_ANNEAL_2D_POSITION_OFFSET = new Vector3(0f, 2.13f, -1.6f);

    /// <summary>
    /// The first effect is built without SetDelay, so index 0 is never read. Index 1 (0.45 s) and
    /// index 2 (0.9 s) go to the second and third effects.
    /// </summary>
    private readonly float[] SUPER_ANNEAL_DELAY_TIME = new float[]{0f,0.45f,0.9f};

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add(KEY_EFFECT_ID1, "ef_superAlchemy_01");
        effectPath.Add(KEY_EFFECT_ID2, "ef_superAlchemy_02");
        effectPath.Add(KEY_EFFECT_ID3, "ef_superAlchemy_03");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f); 
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID1).SetRelativePosition(m_Player.Team.CachedTransform, SUPER_ANNEAL_2D_POSITION_OFFSET)
            .SetOnPlayListener(() =>
                {
                }));
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder().SetDelay(SUPER_ANNEAL_DELAY_TIME[1]).SetCode(KEY_EFFECT_ID2).SetRelativePosition(m_Player.Team.CachedTransform, SUPER_ANNEAL_2D_POSITION_OFFSET)
            .SetOnPlayListener(() =>
                {
                }));
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder().SetDelay(SUPER_ANNEAL_DELAY_TIME[2]).SetCode(KEY_EFFECT_ID3).SetRelativePosition(m_Player.Team.CachedTransform, SUPER_ANNEAL_2D_POSITION_OFFSET)
                .SetOnPlayListener(() =>
                    {
                    }));
    }

}
