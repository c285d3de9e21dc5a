using UnityEngine;

/// <summary>
/// バトル用エフェクト/マキビシ（見えない）
/// </summary>
public class CommandObject000011 : BaseCommandObjectAction
{
    /// <summary>
    /// モデルID
    /// </summary>
    public override uint modelId
    {
        get
        {
            // Uses model 300 with a 90-degree Y turn.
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
