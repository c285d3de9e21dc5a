/*
 * Thunder-ball projectile behaviour. Create plays the sound at the object's world position and
 * starts a looping ball effect attached to it. Execute replaces that loop with a hit effect at the
 * result position, whose hit sound plays when the effect starts. Hide, ExecuteHide and End all
 * stop the loop.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;

/// <summary>
/// 【フィールド状態：発射物】
/// 雷球
/// </summary>
public class CommandObject000017 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID1 = 17000001;
    private const int KEY_EFFECT_ID2 = 17000002;

    private EffectInvoker m_Invoker;

    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_EFFECT_ID1, "ef_thunderBall");
        result.Add(KEY_EFFECT_ID2, "ef_thunderBall_hit");
        return result;
    }

    /// <summary>
    /// 生成時のオフセット位置
    /// </summary>
    public override Vector3 appearOffset
    {
        get
        {
            // This is a 2-unit downward spawn offset, exposed through the base class property.
            return new Vector3(0f, -2f, 0f);
        }
    }

    /// <summary>
    /// 生成時の処理
    /// </summary>
    /// <param name="target">ターゲットゲームオブジェクト</param>
    /// <param name="position">基準地点</param>
    protected override void Create(GameObject target, Vector3 position)
    {
        // The sound is positioned at the anchor's world position, not at the passed base point.
        TorokkoSound.PlayCommandExecuteSe(CommandID.THUNDER_BOMB_ID, target.transform.GetWorldPos());
        m_Invoker = BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID1)
                .SetRelativePosition(target.transform, Vector3.zero)
                .SetLoop(true)
        );
    }

    /// <summary>
    /// 発動時の処理
    /// </summary>
    /// <param name="resultData">結果情報</param>
    protected override void Execute(ResultData resultData)
    {
        // The loop is stopped first. It is already null if ExecuteHide ran before execution.
        if (m_Invoker != null)
        {
            BattleEffectManager.Instance.StopEffect(m_Invoker);
            m_Invoker = null;
        }
        
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID2)
                .SetAbsolutePosition(resultData.position, new Vector3(0f, 2.5f, -2f))
                .SetOnPlayListener(() =>
                {
                    TorokkoSound.PlayCommandHitSe(CommandID.THUNDER_BOMB_ID, resultData.position);
                }
            )
        );
    }

    /// <summary>
    /// 非表示時の処理
    /// </summary>
    protected override void Hide()
    {
        // Because the invoker is nulled after stopping, repeated Hide, ExecuteHide or End calls do
        // nothing more.
        if (m_Invoker != null)
        {
            BattleEffectManager.Instance.StopEffect(m_Invoker);
            m_Invoker = null;
        }
    }

    /// <summary>
    /// 発動時非表示時の処理
    /// </summary>
    protected override void ExecuteHide()
    {
        Hide();
    }

    /// <summary>
    /// 終了時の処理
    /// </summary>
    protected override void End()
    {
        Hide();
    }
}
