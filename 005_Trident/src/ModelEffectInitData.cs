/// <summary>
/// モデルの初期化データ
/// </summary>
public class ModelEffectInitData
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ModelEffectInitData(uint initModelId, eAssetType initAssetType)
    {
        // A plain holder; both values are fixed at construction.
        modelId = initModelId;
        assetType = initAssetType;

    }

    /// <summary>
    /// モデルのID
    /// </summary>
    public uint modelId { get; private set; }

    /// <summary>
    /// アセットの種類
    /// </summary>
    public eAssetType assetType { get; private set; }
}
