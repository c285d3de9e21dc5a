/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201010.cs
 * @lilief  神聖の縄
 */
/******************************************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Keeps a looping ef_sacredRope effect on a team while the effect is active and plays a
/// command-execute sound on apply. Remove lets the loop run out.
/// </summary>
public class EffectGroup201010 : BaseEffectGroupAction
{
    // エフェクトID
    private const int KEY_EFFECT_ID = 4101;
    
    // 再生中のエフェクト
    private EffectInvoker m_Invoker;

    /**
     *  @brief   リソースから読み込みするかの判定
     */
    public override bool DoLoadFromResources ()
    {
        return false;
    }

    /**
     *  @brief   エフェクトパスの取得
     */
    public override Dictionary<int, string> GetEffectPaths ()
    {
        Dictionary<int, string> dicEffectPaths = new Dictionary<int, string>();
        // KEY_EFFECT_ID must match the code passed to SetCode in EffectTeam.
        dicEffectPaths.Add(KEY_EFFECT_ID, "ef_sacredRope");
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // ループエフェクト再生
        m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetRelativePosition(team.CachedTransform, TorokkoConst.SACRED_ROPE_2D_POSITION_OFFSET)
            .SetLoop(true)
        );
        
        // The invoker is kept in m_Invoker so Remove can end this loop.
        AddEffectInvoker(m_Invoker);
        
        // Sound keyed by CommandID.SACRED_ROPE at the team position.
        TorokkoSound.PlayCommandExecuteSe(CommandID.SACRED_ROPE, team.Position);
    }
    
    /**
     *  @brief   エフェクト削除
     */
    protected override void Remove (EffectData data, bool isForce)
    {
        // ループエフェクトを終了
        if ( m_Invoker != null )
        {
            // Lets the loop finish instead of stopping it immediately. No completion callback is
            // supplied.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish(m_Invoker, null);
        }
    }
}
