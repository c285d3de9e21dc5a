/*
 * Bomb projectile behaviour. It shows model 100 at 0.7 scale and spins it about the X axis on
 * every update. On execution it plays one effect at the result position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 【フィールド状態：発射物】
/// 爆弾
/// </summary>
public class CommandObject000013 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID = 13000001;
    
    public override bool DoLoadFromResources()
    {
        return false;
    }

    /// <summary>
    /// The key here is the same constant passed to SetCode in Execute, which ties that code to this
    /// effect name.
    /// </summary>
    public override Dictionary<int, string> GetEffectPaths()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        result.Add(KEY_EFFECT_ID, "ef_bomb");
        return result;
    }

    /// <summary>
    /// モデルID
    /// </summary>
    public override uint modelId
    {
        get
        {
            return 100;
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
        // The turn is applied per call and is not multiplied by deltaTime. At SlowRate 1 and play
        // speed 1, the model turns 100 degrees backwards about X on every update, whatever the
        // frame length.
        transform.Rotate(new Vector3(-100.0f * BattleManager.Instance.SlowRate * BattleManager.Instance.MasterPlaySpeed, 0.0f, 0.0f) );
    }

    /// <summary>
    /// 発動時の処理
    /// </summary>
    /// <param name="resultData">結果情報</param>
    protected override void Execute(ResultData resultData)
    {
        // The effect is placed at the result position plus (0, 0.2, -2), flipped 180 degrees about
        // X, and stretched 1.75 times on X and Y only.
        BattleEffectManager.Instance.PlayEffect(
            BattleEffectManager.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
                .SetAbsolutePosition(resultData.position, new Vector3(0f, 0.2f, -2f))
                .SetRotation(new Vector3(180.0f, 0.0f, 0.0f))
                .SetScale(new Vector3(1.75f, 1.75f, 1.0f))
            );
    }
}
