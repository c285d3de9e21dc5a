/// <summary>
/// リソースファイル種別.
/// </summary>
public enum eResFileType : int
{
    /// <summary>不正な値</summary>
    Invalid = 0,

    /// <summary>Json</summary>
    Json,

    /// <summary>Assetbundle</summary>
    AssetBundle,

    /// <summary>PNG</summary>
    Png,

    /// <summary>TGA</summary>
    Tga,

    /// <summary>TEXT</summary>
    Txt,

    /// <summary>WAV</summary>
    Wav,

    /// <summary>拡張子なし</summary>
    None,

    /// <summary>種別数</summary>
    Num
}
