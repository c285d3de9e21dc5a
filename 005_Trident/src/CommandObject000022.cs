/*
 * Shows a looping central effect in front of a target plus three looping hit effects placed along
 * it, with an activate sound and a single execute sound. Create records all four invokers by code
 * in m_InvokerDict. End, also used by Hide, ends them by stopping the central one outright and
 * letting the others finish their loops.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
[System.Serializable]
public class CommandObject000022 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID1 = 22000001;
    private const int KEY_EFFECT_ID2 = 22000002;

    public CommandObject000022()
    {
    }
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();

        // Indexer assignment is used, so a repeated key overwrites rather than throws. Hit keys
        // run consecutively from KEY_EFFECT_ID2: 22000002 maps to ef_dragonRoar_hit_1 and 22000004
        // to ef_dragonRoar_hit_3.
        effectPaths[KEY_EFFECT_ID1] = "ef_dragonRoar";
        for (int i = 0; i < 3; i++)
        {
            effectPaths[KEY_EFFECT_ID2 + i] = string.Format("ef_dragonRoar_hit_{0}", i + 1);
        }

        return effectPaths;
    }

    Dictionary<int, EffectInvoker> m_InvokerDict = new Dictionary<int, EffectInvoker>();

    protected override void Create(GameObject target, Vector3 position)
    {
        var invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
             .SetCode(KEY_EFFECT_ID1)
             .SetRelativePosition(target.transform, new Vector3(0.0f, 0.5f, 7.64f))
             .SetLoop(true)
             .SetOnPlayListener(() =>
             {
                 // The activate sound is tied to the central effect starting to play.
                 TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.RLB_GRANDODON, position);
             })
         );

        m_InvokerDict[KEY_EFFECT_ID1] = invoker;

        // Offsets for the hit effects, one per hit key in order, at the same height and spaced
        // 2.96 apart along Z.
        Vector3[] posArray = new Vector3[]
        {
            new Vector3(0.0f,2.25f,1.55f),
            new Vector3(0.0f,2.25f,-1.41f),
            new Vector3(0.0f,2.25f,-4.37f)
        };

        for (int i = 0; i < 3; i++)
        {
            // Declared inside the loop, so each listener captures its own copy. Only the listener
            // of the i == 0 effect plays the execute sound.
            bool isPlaySe = (i == 0) ? true : false; //ループ開始時に1回だけ鳴らす

            invoker = BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
             .SetCode(KEY_EFFECT_ID2 + i)
             .SetRelativePosition(target.transform, posArray[i])
             .SetLoop(true)
                .SetDelay(0.4f) // カタパルトターレット、スチールゴーレム調整に合わせて0.4秒に調整
                .SetOnPlayListener(() =>
                {
                    if (isPlaySe)
                    {
                        TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.RLB_GRANDODON, position);
                    }
                })
            );

            m_InvokerDict[KEY_EFFECT_ID2 + i] = invoker;
        }
    }

    protected override void Hide()
    {
        End();
    }
    protected override void End()
    {
        //バリアの中心エフェクトは早送りなどに影響しないようループ終了とStopを分けている
        foreach (var keyValuePair in m_InvokerDict)
        {
            if (keyValuePair.Key == KEY_EFFECT_ID1)
            {
                BattleEffectManager.Instance.StopEffect(keyValuePair.Value);
            }
            else
            {
                BattleEffectManager.Instance.ReserveLoopFinish(keyValuePair.Value);
            }
        }
        // Emptied so that a later End finds nothing to stop.
        m_InvokerDict.Clear();
    }

}
