using UnityEngine;

/// <summary>
/// バトル用エフェクト/毒撒き踏破（見えない）
/// </summary>
public class CommandObject000012 : BaseCommandObjectAction
{
    /// <summary>
    /// モデルID
    /// </summary>
    public override uint modelId
    {
        get
        {
            // Uses the same model and turn as the other hidden object.
            return 300;
        }
    }
    
    /// <summary>
    /// モデル回転率
    /// </summary>
    public override Vector3 modelRotation
    {
        get
        {
            return new Vector3(0f, 90f, 0f);
        }
    }
}
