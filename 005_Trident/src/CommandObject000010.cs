using UnityEngine;

/// <summary>
/// 命令オブジェクト 非表示
/// </summary>
public class CommandObject000010 : BaseCommandObjectAction
{
    /// <summary>
    /// モデルID
    /// </summary>
    public override uint modelId
    {
        get
        {
            // Loaded as a weapon model and turned 90 degrees about Y.
            return 200;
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
