/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201002.cs
 * @lilief  かくれる
 */
/******************************************************************************************************************/

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Keeps one shared looping effect on a team and hides the team's command balloons while at least
/// one effect index of this group is active. The set of indices works as a reference count: the
/// first entry hides the balloons, and the last removal ends the loop and shows them again.
/// </summary>
public class EffectGroup201002 : BaseEffectGroupAction
{
    private const int KEY_EFFECT_ID = 20100201;
    
    // 再生中のエフェクト
    private EffectInvoker m_Invoker;

    // かくれるコマンドエフェクトIDリスト
    private HashSet<uint> m_StealthCommandEffectIds = new HashSet<uint>();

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
        dicEffectPaths.Add(KEY_EFFECT_ID, "ef_Hidedarkness_loop");
        return dicEffectPaths;
    }

    /**
     *  @brief    チームへのエフェクト処理
     */
    protected override void EffectTeam (BattleTeam team, EffectData data, bool isSync)
    {
        // ループエフェクト再生
        if (m_Invoker == null)
        {
            // Created only when no loop is playing, so repeated applications share one loop. It is
            // anchored to m_EffectTeam rather than to the team parameter.
            m_Invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
                SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetRelativePosition(m_EffectTeam.CachedTransform, new Vector3(0.0f, 2.5f, -1.6f))
                .SetLoop(true)
            );
            AddEffectInvoker(m_Invoker);
        }

        // needBlind is true only when the set was empty before this application, so balloons are
        // hidden once per active period.
        bool needBlind = false;
        if (m_StealthCommandEffectIds.Count <= 0)
        {
            needBlind = true;
        }

        // The index is added after the emptiness check so the check sees the state before this
        // application.
        m_StealthCommandEffectIds.Add(data.EffectIndex);

        List<CommandBalloon> balloonList = SingletonMonoBehaviour<BattleManager>.Instance.FindCommandBalloonsByTeamId(team.TeamId);
        CommandBalloon balloonCache = null;
        
        if (needBlind)
        {
            // 指定チームのコマンドバルーン一時非表示
            for (int i = 0; i < balloonList.Count; i++)
            {
                CommandBalloon target = balloonList[i];

                target.SetBlind(true);
                
                // 最後に発動したかくれるコマンドを記録
                if (target.commandId == CommandID.CLOAKING)
                {
                    // Among CLOAKING balloons, keeps the one with the largest activateFrame.
                    // Because of <=, a tie goes to the later balloon in the list; for example,
                    // frames 10, 25 and 25 select the third balloon.
                    if (balloonCache == null)
                    {
                        balloonCache = target;
                    }
                    else
                    {
                        // ついでに最後に発動したかくれるを探す
                        if (balloonCache.activateFrame <= target.activateFrame)
                        {
                            balloonCache = target;
                        }
                    }
                }
            }
        }

        // balloonCache is set only in the needBlind pass, so later applications re-show no
        // balloon.
        if( balloonCache != null )
        {
            // 最後に発動したかくれるコマンドは表示
            balloonCache.SetBlind(false);
        }
    }

    /**
     *  @brief   エフェクト削除
     */
    protected override void Remove (EffectData data, bool isForce)
    {
        // Removing an index that is not in the set leaves the count unchanged.
        m_StealthCommandEffectIds.Remove(data.EffectIndex);

        // ループエフェクトを終了
        if ( m_Invoker != null && m_StealthCommandEffectIds.Count <= 0 )
        {
            // The loop is left to finish, and its callback then passes the invoker to
            // RemoveEffectInvoker. The field is cleared right away so the next EffectTeam starts a
            // fresh loop.
            SingletonMonoBehaviour<BattleEffectManager>.Instance.ReserveLoopFinish(m_Invoker, 
                (AbEffectInvoker invoker) =>
            {
                RemoveEffectInvoker(invoker);
            });
            m_Invoker = null;
        }

        // 一つもかくれるエフェクトが残っていなかったら解除
        if (m_StealthCommandEffectIds.Count <= 0)
        {
            // Shows every balloon found for the team, not only the ones this group hid.
            List<CommandBalloon> balloonList = SingletonMonoBehaviour<BattleManager>.Instance.FindCommandBalloonsByTeamId(m_EffectTeam.TeamId);
            for (int i = 0; i < balloonList.Count; i++)
            {
                balloonList[i].SetBlind(false);
            }
        }
    }
}
