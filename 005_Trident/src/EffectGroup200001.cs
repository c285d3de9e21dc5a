/******************************************************************************************************************/
/*! 
 * @file    EffectGroup200001.cs
 * @lilief  シールド
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Shows a shield on a team: a looping effect and a sound when it is applied. When it is removed,
/// the loop stops, and only on forced removal a one-shot break effect and a second sound also play.
/// Every removal then fades out the sound that was started on apply.
/// </summary>
public class EffectGroup200001 : BaseEffectGroupAction
{
    /// <summary>
    /// Passed as the last argument of TorokkoSound.PlayEffectSe. ShieldPlay is used on apply and
    /// ShieldBreak on forced removal.
    /// </summary>
    public enum eShieldEffectType {
        ShieldPlay,
        ShieldBreak,
    }
    
    // エフェクトID
    private const int KEY_EFFECT_ID = 1301;
    /// <summary>
    /// KEY_EFFECT_ID and KEY_BROKEN_EFFECT_ID are the codes given to SetCode, and each must also be
    /// a key in GetEffectPaths.
    /// </summary>
    private const int KEY_BROKEN_EFFECT_ID = 1303;
    
    // 再生中のエフェクト
    private EffectInvoker m_Invoker;
    
    /// <summary>
    /// Handle returned by the apply sound. StopShieldSeCoroutine reads it to fade and stop that
    /// sound. The break sound's return value is not kept.
    /// </summary>
    private uint m_SeId;

    /**
     * @brief   リソースから読み込みするかの判定
     */
    public override bool DoLoadFromResources ()
    {
        return false;
    }

    /**
     * @brief   エフェクトパスの取得
     */
    public override Dictionary<int, string> GetEffectPaths ()
    {
        // Maps each code passed to SetCode in this class to its asset name, so both shield codes
        // appear here.
        Dictionary<int, string> dicEffectPaths = new Dictionary<int, string>();
        dicEffectPaths.Add(KEY_EFFECT_ID, "ef_shield");
        dicEffectPaths.Add(KEY_BROKEN_EFFECT_ID, "ef_shieldBreak");
        return dicEffectPaths;
    }

    /**
     * @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // ループエフェクト再生
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetSortLayer(eEffectSortLayer.Attach)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.SHIELD_2D_POSITION_OFFSET)
            .SetLoop(true)
        );
        
        // Remove later passes the same m_Invoker to RemoveEffectInvoker, so this field must still
        // hold it at that point.
        AddEffectInvoker(m_Invoker);
        
        // SE再生
        m_SeId = TorokkoSound.PlayEffectSe(EffectGroupID.SHIELD, team.Position, eShieldEffectType.ShieldPlay);
    }
    
    /**
     *  @brief   エフェクト削除
     */
    protected override void Remove (EffectData data, bool isForce)
    {
        // ループエフェクトを終了
        if ( m_Invoker != null )
        {
            // The loop is stopped immediately rather than left to finish. This lets the break
            // effect below start on the same frame the shield disappears.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.StopEffectImmediate(m_Invoker);
            RemoveEffectInvoker(m_Invoker);
            
            // Clearing the field lets a second Remove skip the stop. It also frees the field for
            // the break effect stored just below.
            m_Invoker = null;
        }
        
        // 削除時のみ破壊エフェクトを再生
        if( isForce && m_EffectTeam != null )
        {
            // Runs only on forced removal. It cancels the balloon of the user who set the effect
            // (data.SetUserId) for CommandID.SHEILD.
            m_EffectTeam.CommandBalloonCancel(data.SetUserId, CommandID.SHEILD);
            
            // No SetLoop here, so this is a one-shot effect. It is stored in m_Invoker, so another
            // Remove would stop it immediately.
            m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_BROKEN_EFFECT_ID)
                .SetRelativePosition(m_EffectTeam.CachedTransform, TorokkoConst.SHIELD_BREAK_2D_POSITION_OFFSET)
            );
            
            AddEffectInvoker(m_Invoker);
            
            // エフェクトでSE再生
            TorokkoSound.PlayEffectSe(EffectGroupID.SHIELD, m_EffectTeam.Position, eShieldEffectType.ShieldBreak);
        }
        
        // Started on every removal, forced or not, so the apply sound is always faded out.
        SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(StopShieldSeCoroutine());
    }
    
    /**
     *  @brief   シールドSE停止用コルーチン
     */
    private IEnumerator StopShieldSeCoroutine()
    {
        // Scales the starting volume linearly by time/duration. For example, with duration 0.5,
        // after 0.1 s of scaled time the volume is volume*0.4/0.5 = 0.8*volume.
        float volume = SoundManager.GetVolumeSEDirect(m_SeId);
        float duration = 0.5f;
        float time = duration;
        while( time > 0.0f )
        {
            // Time advances by the battle delta time multiplied by SlowRate, so a slowed battle
            // stretches the fade. With SlowRate 0.5, the fade takes 1 s of battle delta time.
            time -= SingletonMonoBehaviour<BattleManager>.Instance.deltaTime * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate;
            SoundManager.SetVolumeSEDirect(m_SeId, volume * time / duration);
            yield return null;
        }
        
        // Once the fade reaches zero, the sound is stopped outright.
        SoundManager.StopSEDirect(m_SeId);
    }
}
