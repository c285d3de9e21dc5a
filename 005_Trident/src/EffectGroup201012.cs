/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201012.cs
 * @lilief  行進
 */
/******************************************************************************************************************/

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Starts two looping effects on a team and records them in m_InvokerList, then plays a
/// command-execute sound one frame later. Remove lets every recorded loop finish and empties the
/// list.
/// </summary>
public class EffectGroup201012 : BaseEffectGroupAction
{
    /// <summary>
    /// Both keys match the codes passed to SetCode in EffectTeam.
    /// </summary>
    private const int KEY_EFFECT_ID2 = 5902;
    private const int KEY_EFFECT_ID3 = 5903;
    
    // 再生中のエフェクト
    private List<EffectInvoker> m_InvokerList = new List<EffectInvoker>();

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
        dicEffectPaths.Add(KEY_EFFECT_ID2, "ef_march_hit");
        dicEffectPaths.Add(KEY_EFFECT_ID3, "er_0100_wind");
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {
        // ループエフェクト再生
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID2)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetRelativePosition(team.CachedTransform, new Vector3(1.0f, 3.0f, -1.3f))
            .SetLoop(true)
        );
        
        // Each invoker goes both into the local list and to AddEffectInvoker. Repeated EffectTeam
        // calls append more loops, and the next Remove ends them all.
        m_InvokerList.Add(invoker);
        AddEffectInvoker(invoker);
        
        invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID3)
            .SetSortLayer(eEffectSortLayer.Oneshot)
            .SetRelativePosition(team.CachedTransform, new Vector3(0.0f, 0.0f, -1.3f))
            .SetLoop(true)
            .SetScale(new Vector3(0.6f, 0.6f, 1.0f))
        );
        
        // The second loop is the wind effect, drawn at 0.6 scale in x and y at the team origin
        // offset.
        m_InvokerList.Add(invoker);
        AddEffectInvoker(invoker);
        
        // The coroutine runs on TorokkoManager and receives data, so it can find the team again
        // once it resumes.
        SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(PlayExcuteSeCoroutine(data));
    }
     
    /**
     *  @brief   エフェクト削除
     */
    protected override void Remove (EffectData data, bool isForce)
    {
        foreach( var invoker in m_InvokerList )
        {
            // Each loop finishes its cycle, and its callback then passes that invoker to
            // RemoveEffectInvoker.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish(invoker, (AbEffectInvoker i) =>
            {
                RemoveEffectInvoker(i);
            });
        }
        
        // Cleared at once, because each callback already captured its own invoker.
        m_InvokerList.Clear();
    }
    
    /**
     *  @brief     実行用Se再生コルーチン
     */
    private IEnumerator PlayExcuteSeCoroutine(EffectData data)
    {
        // チーム反映まで数フレーム待ちが入る可能性があるため
        yield return null;
        
        // The team is looked up again by data.SetTeamId after the wait, instead of using the team
        // passed to EffectTeam.
        BattleTeam teamData = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(data.SetTeamId);
        TorokkoSound.PlayCommandExecuteSe(CommandID.MARCH, teamData.Position);
    }
}
