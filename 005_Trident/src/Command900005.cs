/*
 * Handles the follow-up hits of the sheep loop that Command000143 starts, and Activate plays
 * nothing. CreateHitArea shows a front or rear success effect, and each Hit shows a hit effect
 * with its sound; all of these ignore slow motion in both playback and delay. On the last repeat,
 * Execute ends the loop: it plays the end animation, finds the player's entry in
 * Command000143.s_LoopInvoker, stops that effect, removes the entry and plays an end bell. Remove
 * with EXECUTION does the same, so a later second call finds no entry and only replays the end
 * animation.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「ひつじの連撃」[900005]用クラス
/// </summary>
public class Command900005 : BaseCommandAction
{
    private const int KEY_EFFECT_ID = 9004001;//player足元円
    private const int KEY_EFFECT_ID_OK = 9004002;//player前のメェ～（判定成功）
    private const int KEY_EFFECT_ID_REAR = 9004003;//player後ろのメェ～
    private const int KEY_EFFECT_ID_OK_REAR = 9004004;//player後ろのメェ～（判定成功）
    private const int KEY_EFFECT_ID_HIT = 9004005;//ヒット

    private const int KEY_EFFECT_ID_LOOP_END = 9004008;//ループ終了時の音エフェクト

    public override bool DoLoadFromResources()
    {
        return false;
    }


    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add(KEY_EFFECT_ID, "ef_sheepAtk");
        effectPath.Add(KEY_EFFECT_ID_OK, "ef_sheepAtk_succeed");
        effectPath.Add(KEY_EFFECT_ID_REAR, "ef_sheepAtk_rear");
        effectPath.Add(KEY_EFFECT_ID_OK_REAR, "ef_sheepAtk_succeed_rear");
        effectPath.Add(KEY_EFFECT_ID_HIT, "ef_sheepAtk_hit");

        effectPath.Add(KEY_EFFECT_ID_LOOP_END, "ef_sheepAtk_bell_end");
        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        //エフェクトはここで再生していない
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // A Param1 above 0 picks the front success effect at x -6.72; otherwise the rear one at x
        // +6.72 is played. The 1.95 s delay is not stretched by slow motion because of
        // SetDelayIgnoreSlow.
        if (CommandReservationData.Param1 > 0)
        {
            BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_OK)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetDelay(1.95f).SetIgnoreSlow(true).SetDelayIgnoreSlow(true)
                .SetRelativePosition(hitArea.CachedTransform, new Vector3(-6.72f, 0f, -1.3f)));
        }
        else {
            BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_OK_REAR)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetDelay(1.95f).SetIgnoreSlow(true).SetDelayIgnoreSlow(true)
                .SetRelativePosition(hitArea.CachedTransform, new Vector3(6.72f, 0f, -1.3f)));
        }
    }


    /// <summary>
    /// Only a repeat count of 0 or below counts as the last hit. With counts of 2 and then 1
    /// nothing happens here; at 0 the loop ends.
    /// </summary>
    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        //多段ヒットて最後かどうか
        if (CommandReservationData.mRepeatCount  <= 0)
        {
            //最後だったら
            m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1LoopSheep_End, false, 1f);
            if (Command000143.s_LoopInvoker != null)
            {
                // Looks up the first entry for this player. The end bell is played only when an
                // entry with an invoker is found, so it is not repeated once the entry is gone.
                Command000143.SheepEffectData data = Command000143.s_LoopInvoker.Find (e => e.playerId == m_Player.UniqueUserId);
                if (data != null && data.invoker != null)
                {
                    
                    BattleEffectManager.Instance.StopEffect(data.invoker);
                    Command000143.s_LoopInvoker.Remove (data);

                    //ループ終了時のベル
                    BattleEffectManager.Instance.PlayEffect(
                        BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_LOOP_END)
                        .SetSortLayer(eEffectSortLayer.Oneshot)
                        .SetDelay(0f).SetIgnoreSlow(true)
                        .SetRelativePosition(m_Player.CachedTransform, new Vector3(0f, 3.5f, -1.3f)));

                }
            }
        }

    }

    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().
            SetCode(KEY_EFFECT_ID_HIT).SetSortLayer(eEffectSortLayer.Oneshot).
            SetIgnoreSlow(true).SetDelayIgnoreSlow(true).
            SetRelativePosition(target.CachedTransform,new Vector3(0f,1.4f, -1.3f)).
            SetOnPlayListener(()=>{
                // Uses the SheepatkCombo id, the same one Command000143 returns as subCommandId,
                // and plays when the hit effect starts.
                TorokkoSound.PlayCommandHitSe(CommandID.SheepatkCombo, target.CachedTransform.position);
            }));
    }
    //解除時の処理
	public override void Remove(RemoveCondition removeCon = RemoveCondition.NONE)
	{
		// Mirrors the last-hit branch of Execute, so whichever of the two runs first stops the
		// loop and plays the end bell.
		if (removeCon == RemoveCondition.EXECUTION)
		{
            m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1LoopSheep_End, false, 1f);
            if (Command000143.s_LoopInvoker != null)
            {
                Command000143.SheepEffectData data = Command000143.s_LoopInvoker.Find (e => e.playerId == m_Player.UniqueUserId);
                if (data != null && data.invoker != null)
                {
                    BattleEffectManager.Instance.StopEffect(data.invoker);
                    Command000143.s_LoopInvoker.Remove(data);
                    //ループ終了時のベル
                    BattleEffectManager.Instance.PlayEffect(
                        BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_LOOP_END)
                        .SetSortLayer(eEffectSortLayer.Oneshot)
                        .SetDelay(0f).SetIgnoreSlow(true)
                        .SetRelativePosition(m_Player.CachedTransform, new Vector3(0f, 3.5f, -1.3f)));
                }
            }
		}
	}

}
