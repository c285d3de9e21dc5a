/*
 * Starts a player's looping bell effect and loop sound, and records the loop in a static list so
 * another command can end it later. Activate plays the looping sheep animation and a start effect,
 * then a looping effect after 0.2 s. The looping effect's play listener stops the start effect,
 * and its destroy listener fades out the loop sound. A coroutine starts that sound after the same
 * 0.2 s. Remove with EXECUTION, like Command900005, finds the player's entry, stops the loop and
 * drops the entry.
 */
using System.Collections;
using System.Collections.Generic;
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using ASClientOperations.Room.Game;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// コマンド名「つゆはらい（180と170のみ使用する）」[143]用クラス
/// </summary>
public class Command000143 : BaseCommandAction
{
    /// <summary>
    /// Pairs a player's unique id with the invoker of their looping bell effect, so the loop can be
    /// found per player.
    /// </summary>
    public class SheepEffectData
    {
        public ulong playerId;
        public EffectInvoker invoker;
    }
    /// <summary>
    /// Shared by all instances and read and changed by Command900005. Each Activate adds one entry.
    /// Lookups use Find, which returns the first entry with a matching player id.
    /// </summary>
    public static List<SheepEffectData> s_LoopInvoker = new List<SheepEffectData>();

    private const int KEY_EFFECT_ID = 143001;//player足元円
    private const int KEY_EFFECT_ID_OK = 143002;//player前のメェ～（判定成功）
    private const int KEY_EFFECT_ID_REAR = 143003;//player後ろのメェ～
    private const int KEY_EFFECT_ID_OK_REAR = 143004;//player後ろのメェ～（判定成功）
    private const int KEY_EFFECT_ID_HIT = 143005;//ヒット

    private const int KEY_EFFECT_ID_LOOP_START = 143006;//ループ時開始の音エフェクト
    private const int KEY_EFFECT_ID_LOOP = 143007;//ループ中のエフェクト

    /// <summary>
    /// Invoker of the start effect. The loop effect's play listener stops it once the loop begins.
    /// </summary>
    private EffectInvoker m_SetInvoker;

    /// <summary>
    /// Stays 0 until DelayLoopSe stores the sound id. The destroy listener only starts a fade when
    /// the value is nonzero.
    /// </summary>
    private uint m_LoopSe;

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override CommandID subCommandId
    {
        get
        {
            return CommandID.SheepatkCombo;
        }
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> effectPath = new Dictionary<int, string>();
        effectPath.Add(KEY_EFFECT_ID, "ef_sheepAtk_slow");
        effectPath.Add(KEY_EFFECT_ID_OK, "ef_sheepAtk_slow_succeed");
        effectPath.Add(KEY_EFFECT_ID_REAR, "ef_sheepAtk_slow_rear");
        effectPath.Add(KEY_EFFECT_ID_OK_REAR, "ef_sheepAtk_slow_succeed_rear");
        effectPath.Add(KEY_EFFECT_ID_HIT, "ef_sheepAtk_hit_slow");

        effectPath.Add(KEY_EFFECT_ID_LOOP_START, "ef_sheepAtk_bell");
        effectPath.Add(KEY_EFFECT_ID_LOOP, "ef_sheepAtk_bell_loop");

        return effectPath;
    }

    public override void Activate(BattleTeam targetTeam)
    {
        //アニメーションはここで再生
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1LoopSheep, true, 1f);

        //エフェクトは開始前にしならせる(暗転無視)
        m_SetInvoker = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_LOOP_START)
            .SetSortLayer(eEffectSortLayer.Oneshot).SetDelay(0f).SetIgnoreSlow(true)
            .SetRelativePosition(m_Player.CachedTransform, new Vector3(0f, 3.5f, -1.3f)));




        SheepEffectData data = new SheepEffectData ();

        // The loop sound waits 0.2 s, the same delay as the looping effect built below, so the
        // sound and the effect start together.
        BattleManager.Instance.StartCoroutine (DelayLoopSe (0.2f));
        data.playerId = m_Player.UniqueUserId;
        data.invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_LOOP)
            .SetSortLayer(eEffectSortLayer.Oneshot).SetDelay(0.2f).SetLoop(true).SetIgnoreSlow(true)
            .SetRelativePosition(m_Player.CachedTransform, new Vector3(0f, 3.5f, -1.3f))
            .SetOnPlayListener(()=>
            {
                // Once the loop takes over, the start effect is cut.
                if(m_SetInvoker != null){
                    BattleEffectManager.Instance.StopEffect(m_SetInvoker);
                }
            })
            .SetOnDestroyListener(()=>
            {
                // If the loop effect is destroyed before the 0.2 s wait ends, m_LoopSe is still 0
                // and no fade runs.
                if (m_LoopSe != 0) {
                    TorokkoManager.Instance.StartCoroutine (StopLoopSeCoroutine(m_LoopSe, ()=> {
                        

                    }));
                }

            }));
        s_LoopInvoker.Add (data);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // Sounds are keyed by subCommandId (SheepatkCombo), not by m_CommandId.
        TorokkoSound.PlayCommandExecuteSe(subCommandId, resultData.position);
    }

    protected override void CreateHitArea(BattleHitArea hitArea)
    {
        // A Param1 above 0 picks the front success effect at x -6.72; otherwise, with Param1 = 0
        // for example, the rear one at x +6.72 is played. Both start after 0.45 s.
        if (CommandReservationData.Param1 > 0)
        {
            BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_OK)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetDelay(0.45f).SetRelativePosition(hitArea.CachedTransform, new Vector3(-6.72f, 0f, -1.3f)));
        }
        else {
            BattleEffectManager.Instance.PlayEffect(
                BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_OK_REAR)
                .SetSortLayer(eEffectSortLayer.Oneshot)
                .SetDelay(0.45f).SetRelativePosition(hitArea.CachedTransform, new Vector3(6.72f, 0f, -1.3f)));
        }
    }

    //解除時の処理
	public override void Remove(RemoveCondition removeCon = RemoveCondition.NONE)
	{
		// Only an EXECUTION removal ends the loop here; all other conditions leave the bell running.
		if (removeCon == RemoveCondition.EXECUTION)
		{
            m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Unique1LoopSheep_End, false, 1f);
            if(s_LoopInvoker != null)
            {
                // The entry is removed only when it has an invoker; an entry without one stays in
                // the list.
                SheepEffectData data = s_LoopInvoker.Find (e => e.playerId == m_Player.UniqueUserId);
                if (data != null && data.invoker != null)
                {
                    BattleEffectManager.Instance.StopEffect(data.invoker);
                    s_LoopInvoker.Remove(data);
                }
            }
		}
	}

    //ヒット時エフェクト再生
    protected override void Hit(BattleTeam target, ASClientOperations.Room.Game.Base.ResultTeamInfo hitInfo, Vector3 position)
    {
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder().SetCode(KEY_EFFECT_ID_HIT).SetSortLayer(eEffectSortLayer.Oneshot).SetRelativePosition(target.CachedTransform,new Vector3(0f,1.4f, -1.3f)).SetOnPlayListener(()=>{
            TorokkoSound.PlayCommandHitSe(subCommandId, target.CachedTransform.position);
        }));
    }
    //ループ時の音をdelay秒とめる
    private IEnumerator DelayLoopSe(float waitSecounds){
        yield return new WaitForSeconds (waitSecounds);
        // The sound id is kept so the loop effect's destroy listener can fade out this exact
        // sound.
        m_LoopSe = TorokkoSound.PlayCommandExecuteSe(CommandID.Sheepatk, m_Player.Team.CachedTransform.position);

    }
    //ループ時の音を止める
    private IEnumerator StopLoopSeCoroutine(uint seId, System.Action onEnd){
        // The volume drops by 1 per second of frame time until it reaches 0.1 or less, then the
        // sound is stopped. Starting from 1.0, this takes about 0.9 s; at 0.1 or below it stops at
        // once.
        float volume = SoundManager.GetVolumeSEDirect (seId);
		while (volume > 0.1f) {
			volume -= Time.deltaTime * 1f;
			SoundManager.SetVolumeSEDirect (seId, volume);
			yield return null;
		}
		SoundManager.StopSEDirect (seId);
        yield return null;

        // onEnd is called one frame after the sound stops and may be null.
        if (onEnd != null) {
            onEnd ();
        }

    }
}
