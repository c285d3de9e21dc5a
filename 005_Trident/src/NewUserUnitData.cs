using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーキャラクタ情報取得用データ
/// </summary>
[System.Serializable]
public class NewUserUnitData : BaseAPIDeserializeData
{
  [SerializeField] private string userUnitId;	//ユーザキャラＩＤ
  [SerializeField] private uint unitId;		  //カード固定ＩＤ
  [SerializeField] private ushort level;		  //レベル
  [SerializeField] private ushort maxLevel;		//最大レベル
  [SerializeField] private ushort hp;		      //HP
  [SerializeField] private ushort str;		      //攻撃
  [SerializeField] private ushort def;		      //防御
  [SerializeField] private int avatarNo;  //現在のカード画像格納用
  [SerializeField] private string haveAvatarNoCsv;  //現在持っている画像を格納用作成
  [SerializeField] private float statusUpRate;	//所持倍数
  [SerializeField] private ushort favoridFlag;		//お気に入り
  [SerializeField] private ushort rentalFlag; //借りたキャラかどうかを表す
  [SerializeField] private string rentalEndTime;  //借りたキャラ依存のデータ何時まで
  [SerializeField] private uint count;
  [SerializeField] private uint buyCount;
  private string mName;

  public NewUserUnitData() { }

  /// <summary>
  /// ユーザキャラＩＤ
  /// </summary>
  public UInt64 UserUnitId
  {
    get; private set;
  }

  /// <summary>
  /// カード固定ＩＤ
  /// </summary>
  public uint UnitId
  {
    get { return this.unitId; }
  }

  /// <summary>
  /// レベル
  /// </summary>
  public ushort Level
  {
    get { return this.level; }
  }

  /// <summary>
  /// 最大レベル
  /// </summary>
  public ushort MaxLevel
  {
    get { return this.maxLevel; }
  }

  /// <summary>
  /// HP
  /// </summary>
  public ushort Hp
  {
    get { return this.hp; }
  }

  /// <summary>
  /// 攻撃
  /// </summary>
  public ushort Str
  {
    get { return this.str; }
  }

  /// <summary>
  /// 防御
  /// </summary>
  public ushort Def
  {
    get { return this.def; }
  }

  /// <summary>
  /// カード画像格納枚数
  /// </summary>
  public int AvatarNo
  {
    get { return this.avatarNo; }
  }

  /// <summary>
  /// 所持枚数
  /// </summary>
  public List<int> HaveAvatarNoList
  {
    get;
    private set;
  }

  /// <summary>
  /// 所持倍数
  /// </summary>
  public float StatusUpRate
  {
    get { return this.statusUpRate; }
  }

  /// <summary>
  /// お気に入り
  /// </summary>
  public ushort FavoridFlag
  {
    get { return this.favoridFlag; }
  }

  /// <summary>
  /// ユーザーキャラクターが借りたキャラクターかどうか
  /// </summary>
  public ushort RentalFlag
  {
    get { return this.rentalFlag; }
  }

  /// <summary>
  /// 借りたキャラクターの場合、期間の終わりのDateTimeを返す
  /// </summary>
  public DateTime RentalEndTime
  {
      get;
      private set;
  }

  /// <summary>
  /// 垢ユニットのタイプ
  /// </summary>
  public uint UnitType
  {
      get;
      private set;
  }

  /// <summary>
  /// 垢ユニットの属性
  /// </summary>
  public uint UnitElement
  {
      get;
      private set;
  }

  /// <summary>
  /// 名前（対象UnitIdのMasterUnit.Nameより取得する）
  /// </summary>
  public string Name
  {
      get { return this.mName; }
  }
  
  /// <summary>
  /// デッキインしているかどうか
  /// </summary>
  public bool isDeckIn
  {
    get;
    set;
  }

  /// <summary>
  /// 最大レベルかどうか
  /// </summary>
  public bool isLevelMax
  {
    get;
    private set;
  }

  /// <summary>
  /// 借りたキャラクター。ゲーム内で外部からのレンタル取得時に調整されます。
  /// デフォルトはfalse。
  /// </summary>
  public bool isUserRental
  {
    get;
    set;
  }

  /// <summary>
  /// レベル固定かどうか
  /// 入院中のカードにこのフラグがtrueになる
  /// </summary>
  public bool isLevelFix {
    get;private set;
  }

  /// <summary>
  /// 所持成分値の限界突破用フラグ
  /// 何れかが限界値に達しているか
  /// 達している時はtrue
  /// 達していない時はfalse
  /// </summary>
  public bool isMaxParam {
    get;private set;
  }

  /// <summary>
  /// 所有数
  /// </summary>
  public uint Count
  {
      get { return this.count; }
  }

  /// <summary>
  /// 購入回数
  /// </summary>
  public uint BuyCount
  {
      get { return this.buyCount; }
  }

  /// <summary>
  /// 受信後処理
  /// </summary>
  public override void OnAfterDeserialize ()
  {
    // An unparsable ID gives 0.
    ulong rc;
    ulong.TryParse(this.userUnitId, out rc);

    this.UserUnitId = rc;

    // 倍率を表示用に補正
    this.statusUpRate *= TorokkoConst.LIMIT_DISP_RATE;

    this.HaveAvatarNoList = new List<int>();

    // Comma-separated numbers, for example "1,3" gives [1, 3]. int.Parse throws on any empty or
    // non-numeric part, such as a trailing comma.
    if (!string.IsNullOrEmpty (this.haveAvatarNoCsv)) {
      string[] tAvatarNoList = this.haveAvatarNoCsv.Split (',');

      for (int i = 0; i < tAvatarNoList.Length; i++) {
        this.HaveAvatarNoList.Add (int.Parse (tAvatarNoList [i]));
      }
    }

    if (!string.IsNullOrEmpty(this.rentalEndTime)) {
      // DateTime.Parse throws if the string cannot be parsed. Only null and empty strings fall
      // back to MinValue.
      this.RentalEndTime = DateTime.Parse(this.rentalEndTime);
    } else {
      // お借りしているキャラクターではないので、
      // 最小値を設定
      this.RentalEndTime = DateTime.MinValue;
    }

    // These flags are reset on every deserialization, so values set by callers are lost if the
    // object is read again.
    this.isDeckIn  = false;
    // With level 50 and maxLevel 50 this is true, and any level above maxLevel also counts as max.
    this.isLevelMax = (this.level >= this.maxLevel) ? true : false;
    this.isUserRental = false;
    this.isLevelFix = false;
    this.isMaxParam = false;
  }

  /// <summary>
  /// A null source converts to null instead of throwing.
  /// </summary>
  public static implicit operator UserUnitData(NewUserUnitData data)
  {
	if (data == null) {
	  return null;
	}
	
	return new UserUnitData(data);
  }

  /// <summary>
  /// Throws if the master has no entry for unitId, because the result is used without a null check.
  /// </summary>
  public virtual void SetMasterData()
  {
      var data = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(this.unitId.ToString());
      this.UnitType = data.paramType;
      this.UnitElement = data.attrKind;
      this.mName = data.name;
  }
}
