/*
 * Parachute-bomb projectile behaviour. It shows model 101 at 0.7 scale, spins it about X on every
 * update, and plays one effect at the result position on execution.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 【フィールド状態：発射物】
/// 爆弾
/// </summary>
public class CommandObject000014 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID = 14000001;
    
    public override bool DoLoadFromResources()
    {
        return false;
    }

    /// <summary>
    /// The key constant used in Execute is paired with its effect name here.
    /// </summary>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_EFFECT_ID, "er_0100_paraBomb");
        return result;
    }

    /// <summary>
    /// モデルID
    /// </summary>
    public override uint modelId
    {
        get
        {
            return 101;
        }
    }

    /// <summary>
    /// モデルスケール
    /// </summary>
    public override float modelScale
    {
        get
        {
            return 0.7f;
        }
    }

    /// <summary>
    /// 毎フレーム更新時の処理
    /// </summary>
    /// <param name="transform">ビヘイビア/param>
    protected override void Update(Transform transform)
    {
        // The rotation is a fixed amount per call, scaled only by slow rate and play speed: 100
        // degrees per update at both rates equal to 1.
        transform.Rotate(new Vector3(-100.0f * BattleManager.Instance.SlowRate * BattleManager.Instance.MasterPlaySpeed, 0.0f, 0.0f) );
    }

    /// <summary>
    /// 発動時の処理
    /// </summary>
    /// <param name="resultData">結果情報</param>
    protected override void Execute(ResultData resultData)
    {
        // This uses a higher vertical offset than the bomb (1 instead of 0.2) and sets no scale,
        // so the effect plays at the builder's default scale.
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetAbsolutePosition(resultData.position, new Vector3(0f, 1f, -2f))
                .SetRotation(new Vector3(180.0f, 0.0f, 0.0f))
        );
    }
}
