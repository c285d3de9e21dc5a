/// <summary>
/// リソース種別コード.
/// </summary>
public enum eResType : int
{
    /// <summary>不正な値</summary>
    Invalid = 0,

    /// <summary>AudioClip</summary>
    AudioClip,

    /// <summary>リソースディレクトリ</summary>
    Resources_LoadAll,

    /// <summary>AssetBundle</summary>
    AssetBundle,

    /// <summary>AssetBundleShader</summary>
    AssetBundleShader,

    /// <summary>AssetBundleTexture</summary>
    AssetBundleTexture,

    /// <summary>AssetBundleComposite</summary>
    AssetBundleComposite,

    /// <summary>Texture2D</summary>
    Texture2D,

    /// <summary>テキスト</summary>
    Txt,
    /// <summary>ファイルパスのみ</summary>
    None,

    /// <summary>種別数</summary>
    Num
}
