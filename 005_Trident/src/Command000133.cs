/*
 * Shows a fog effect on other teams and clears it when each one returns. Activate empties
 * m_InvokerList and plays Unique1. It then visits every non-null team in
 * BattleManager.Instance.teamList that is not the player's and is in TeamState.SELECTED. Each such
 * team gets "ef_fogWarp" at MUCHUTENCHI_EFFECT_OFFSET, and the returned invoker is stored by team
 * ID. Transport stops and removes that team's invoker if one is stored, then plays
 * "ef_fogWarp_end" at the same offset. A team without an entry still gets the end effect, so the
 * stop depends on Activate having run first.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// 霧から出る
/// </summary>
public class Command000133 : BaseCommandAction
{
    // =========================================================================
    // Constant

    /// <summary>
    /// うみちゅうぎセットエフェクトキー（霧出現）
    /// </summary>
    private const int KEY_EFFECT_ID1 = 13301;

    /// <summary>
    /// うみちゅうぎキャンセルエフェクトキー（霧消滅）
    /// </summary>
    private const int KEY_EFFECT_ID2 = 13302;

    /// <summary>
    /// 無敵霧エフェクトのオフセット値。
    /// </summary>
    private readonly Vector3 MUCHUTENCHI_EFFECT_OFFSET = new Vector3(0.0f, 2.25f, -1.6f);

    // =========================================================================
    // Variable

    /// <summary>
    /// エフェクト発動マネージャー
    /// </summary>
    private Dictionary<ulong, EffectInvoker> m_InvokerList = new Dictionary<ulong, EffectInvoker>();

    /// <summary>
    /// リソース読み込みフラグ
    /// </summary>
    /// <returns>リソースをLoadするかどうか</returns>
    public override bool DoLoadFromResources()
    {
        // Resourcesバンドルから読み込まれるため
        return false;
    }

    // =========================================================================
    // Function

    /// <summary>
    /// 必要エフェクトのパスを取得する。
    /// </summary>
    /// <returns>エフェクトのパス</returns>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> pathDictionary = new Dictionary<int, string>();
        // Both fog assets are registered, since Activate plays one and Transport the other.
        pathDictionary.Add(KEY_EFFECT_ID1, "ef_fogWarp");
        pathDictionary.Add(KEY_EFFECT_ID2, "ef_fogWarp_end");
        return pathDictionary;
    }

    /// <summary>
    /// 行動させる。
    /// </summary>
    /// <param name="targetTeam">ターゲット</param>
    public override void Activate(BattleTeam targetTeam)
    {
        // クリア
        m_InvokerList.Clear();

        // The Clear above drops invokers from an earlier Activate, which would otherwise make Add
        // throw for a team already present.
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1, false, 1f);

        // 自分以外の現存する全チームにうみちゅうぎセットエフェクトを再生する。
        List<BattleTeam> teamList = BattleManager.Instance.teamList;
        // Teams are checked by index in list order, and the count is read on each pass.
        for (int i = 0; i < teamList.Count; ++i)
        {
            BattleTeam checkTeam = teamList[i];

            // Null list entries are skipped without error.
            if (checkTeam == null)
            {
                continue;
            }

            TeamState teamState = checkTeam.TeamState;

            // 自分以外のチームであればエフェクトを再生する
            ulong myTeamId = m_Player.Team.TeamId;
            // Both conditions are required: the player's own team is never fogged, and teams in
            // any state other than SELECTED get nothing.
            if (checkTeam.TeamId != myTeamId &&
                teamState == TeamState.SELECTED)
            {
                // 指定キャラクターにエフェクトを再生
                var effectInvoker = 
                    BattleEffectManager
                        .Instance
                        .PlayEffect(
                            BattleEffectManager
                                .Instance
                                .GetBuilder()
                                .SetCode(KEY_EFFECT_ID1)
                                .SetRelativePosition(
                                    checkTeam.transform,
                                    MUCHUTENCHI_EFFECT_OFFSET));

                // A team ID appearing twice in teamList would make this Add throw.
                m_InvokerList.Add(checkTeam.TeamId, effectInvoker);
            }
        }
    }

    /// <summary>
    /// 移動
    /// </summary>
    /// <param name="target">移動対象</param>
    protected override void Transport(BattleTeam target)
    {
        // 無敵霧のエフェクト削除
        if (m_InvokerList.ContainsKey(target.TeamId))
        {
            EffectInvoker invoker = m_InvokerList[target.TeamId];
            // A stored null invoker is not passed to StopEffect, but its entry is still removed
            // below.
            if(invoker != null)
            {
                BattleEffectManager
                    .Instance
                    .StopEffect(invoker);
            }
            // Removing the entry means a second Transport for the same team only plays the end
            // effect.
            m_InvokerList.Remove(target.TeamId);
        }

        // 帰還時に、指定キャラクターに対して
        // うみちゅうぎキャンセルエフェクトを再生する。
        BattleEffectManager
            .Instance
            .PlayEffect(
                BattleEffectManager
                    .Instance
                    .GetBuilder()
                    .SetCode(KEY_EFFECT_ID2)
                    .SetRelativePosition(
                        target.transform,
                        MUCHUTENCHI_EFFECT_OFFSET));
    }
}
