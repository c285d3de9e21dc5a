using UnityEngine;

/// <summary>
/// レベル解析用データ
/// </summary>
[System.Serializable]
public class NewResponceLevelData : BaseAPIDeserializeData
{
  [SerializeField] private uint beforeLevel;		//レベル前
  [SerializeField] private int beforeExp;		//経験値前
  [SerializeField] private uint afterLevel;		//レベル後
  [SerializeField] private int afterExp;		//経験値後
  [SerializeField] private int normalExp;		//獲得経験値
  [SerializeField] private float upRate;		//獲得経験値倍率

  /// <summary>
  /// レベル前
  /// </summary>
  public uint BeforeLevel
  {
    get{return this.beforeLevel;}
  }

  /// <summary>
  /// 経験値前
  /// </summary>
  public int BeforeExp
  {
    get{return this.beforeExp;}
  }

  /// <summary>
  /// レベル後
  /// </summary>
  public uint AfterLevel
  {
    get{return this.afterLevel;}
  }

  /// <summary>
  /// 経験値後
  /// </summary>
  public int AfterExp
  {
    get{return this.afterExp;}
  }

  /// <summary>
  /// 獲得経験値
  /// </summary>
  public int NormalExp
  {
    get{return this.normalExp;}
  }

  /// <summary>
  /// 獲得経験値倍率
  /// </summary>
  public float UpRate
  {
    get{return this.upRate;}
  }

  /// <summary>
  /// レベルが変更されている変わっているかのフラグ
  /// レベルが変更されている時はtrue
  /// 変更されていない時はfalse
  /// </summary>
  public bool IsExpChanged
  {
    get;
    private set;
  }

  /// <summary>
  /// Either an exp change or a level change sets IsExpChanged. So a level-up that ends on the same
  /// exp value still counts, and so does an exp gain with no level-up.
  /// </summary>
  public override void OnAfterDeserialize()
  {
    //経験値が異なっている場合レベルが上昇したとする
    this.IsExpChanged = (this.beforeExp != this.afterExp) || (this.beforeLevel != this.afterLevel);
  }
}
