/*
 * Defines a command model that grows from zero to full size while spinning, with sounds on
 * creation and execution and one positioned effect on execution. Update raises the scale and
 * modelScale reports it, so the two share m_ModelScale.
 */
using System.Collections.Generic;
using ASBattleMasterData;
using UnityEngine;
[System.Serializable]
public class CommandObject000019 : BaseCommandObjectAction
{
    private const int KEY_EFFECT_ID = 19000001;

    public CommandObject000019()
    {
    }
    public override bool DoLoadFromResources()
    {
        return false;
    }

    public override Dictionary<int, string> GetEffectPaths()
    {
        var effectPaths = new Dictionary<int, string>();
        effectPaths.Add(KEY_EFFECT_ID, "ef_paraDrug");

        return effectPaths;
    }


    public override uint modelId
    {
        get { return 700; }
    }

    public override Vector3 modelRotation
    {
        get { return new Vector3(0, -30, 90); }
    }

    /// <summary>
    /// Starts at 0, so the reported model scale begins at nothing and only Update raises it.
    /// </summary>
    float m_ModelScale = 0;
    public override float modelScale
    {
        get { return m_ModelScale; }
    }

    public override Vector3 appearOffset
    {
        get { return new Vector3(0, -3, -1.0f); }
    }

    protected override void Create(GameObject target, Vector3 position)
    {
        base.Create(target, position);

        TorokkoSound.PlayCommandActivateSe(ASBattleMasterData.CommandID.ITM_PARADOX, position);
    }

    protected override void Update(Transform transform)
    {
        // Grows by 0.4 per call times both speed factors and is capped at 1.0. At factors of 1 the
        // values run 0.4, 0.8, then 1.2 clamped to 1.0. If either factor is 0 the scale stays
        // where it is.
        if (m_ModelScale <= 1.0f)
        {
            float scaleSpeed = 0.4f;
            scaleSpeed = scaleSpeed * BattleManager.Instance.SlowRate;
            scaleSpeed = scaleSpeed * BattleManager.Instance.MasterPlaySpeed;

            m_ModelScale = m_ModelScale + scaleSpeed;
            if (m_ModelScale > 1.0f)
            {
                m_ModelScale = 1.0f;
            }
        }

        // The spin is scaled by the same two factors as the growth, so slow motion slows both
        // alike.
        Vector3 rot = new Vector3(1.41f, 0.0f, -19.75f);

        rot = rot * BattleManager.Instance.SlowRate;
        rot = rot * BattleManager.Instance.MasterPlaySpeed;

        transform.Rotate(rot);
    }

    protected override void Execute(BaseBattleEffect.ResultData resultData)
    {
        // The execute sound fires from the effect's play listener at the result position. The
        // effect is offset by (0, 1.8, -1.3) from that position.
        BattleEffectManager.Instance.PlayEffect(BattleEffectManager.Instance.GetBuilder()
            .SetCode(KEY_EFFECT_ID)
            .SetAbsolutePosition(resultData.position, new Vector3(0, 1.8f, -1.3f))
            .SetOnPlayListener(() =>
            {
                TorokkoSound.PlayCommandExecuteSe(ASBattleMasterData.CommandID.ITM_PARADOX, resultData.position);
            })
        );
    }
}
