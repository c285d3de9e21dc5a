/// <summary>
/// リソースグループ種別.
/// </summary>
public enum eResGourpID : int
{
    /// <summary>不正な値</summary>
    Invalid = 0,

    /// <summary> SE  </summary>
    Se,

    /// <summary> Voice  </summary>
    Voice,

    /// <summary> Bgm　</summary>
    Bgm,

    /// <summary> サウンド  </summary>
    Sound,

    /// <summary> ガチャ  </summary>
    Gacha,

    /// <summary> テキスト  </summary>
    Txt,

    /// <summary> アトラス  </summary>
    Atlas,

    /// <summary> ユニットモデル  </summary> 
    UnitModel,

    /// <summary> ユニットモデルテクスチャ </summary>
    UnitModelTex,

    /// <summary> マップチップ　</summary>
    MapChip,

    /// <summary> マップ背景　</summary>
    MapBackground,

    /// <summary> マップオブジェクト　</summary>
    MapObject,

    /// <summary> 宝箱モデル</summary>
    TreasureModel,

    /// <summary> スプライト</summary>
    Sprite,

	/// <summary> Web画像</summary>
	WebImage,

	/// <summary> ダンジョン背景</summary>
	DungeonBackground,
}
