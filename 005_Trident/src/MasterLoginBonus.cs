/*
 * Declares the login bonus response types: the overall result with counts, the receive flag and
 * reward lists, the per-day bonus entries, and a dictionary-built status record. After Unity
 * deserialization, LoginBonusData turns its integer flag into a bool and replaces absent lists
 * with empty ones. Each bonus entry fills in a missing reward image name from its reward id. The
 * status record is built from a dictionary and cleared through SetLogin.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスのデータ管理
/// </summary>
[Serializable]
public class LoginBonusData : BaseResponseData, ISerializationCallbackReceiver
{
  [SerializeField] private Int32 loginCount;	// 総ログイン回数
  [SerializeField] private Int32 presentCount;	// 貰えるギフト残り回数(0 を返した場合報酬は無いていう事になります)
  [SerializeField] private Int32 receiveFlag;	// 現在ログインボーナス(すでに受け取り済みの場合からの場合は0、未受け取りの場合は1)
  [SerializeField] private List<UserItemJsonData> userItemList;	// プレイヤーアイテム
  [SerializeField] private List<LoginBonusItemData> loginBonusList;	// ログインボーナスの中身
  [SerializeField] private List<AvatarId> getAvatarList;

  [SerializeField] private List<VehicleId> getVehicleList;

  /// <summary>
  /// AvatarId and VehicleId each wrap one field, so every list element maps to a JSON object
  /// holding a single id.
  /// </summary>
  [Serializable]
  public struct AvatarId
  {
    public UInt32 avatarId;
  }

  [Serializable]
  public struct VehicleId
  {
    public UInt32 vehicleId;
  }
  
  /// <summary>
  /// 総ログイン回数
  /// </summary>
  public Int32 LoginCount
  {
    get { return this.loginCount; }
  }

  /// <summary>
  /// 貰えるギフト残り回数(0 を返した場合報酬は無いていう事になります)
  /// </summary>
  public Int32 PresentCount
  {
    get { return this.presentCount; }
  }

  /// <summary>
  /// 現在ログインボーナス(すでに受け取り済みの場合からの場合は0、未受け取りの場合は1)
  /// </summary>
  public bool ReceiveFlag
	{
		get;
		private set;
	}

  /// <summary>
  /// プレイヤーアイテム
  /// </summary>
  public List<UserItemJsonData> UserItemList
  {
    get{ return this.userItemList; }
  }

  /// <summary>
  /// ログインボーナスの中身
  /// </summary>
  public List<LoginBonusItemData> LoginBonusList
  {
    get { return this.loginBonusList; }
  }

  /// <summary>
  /// Returns a read-only wrapper over the live list, so callers see later changes but cannot add or
  /// remove entries.
  /// </summary>
  public IList<AvatarId> GetAvatarList
  {
    get
    {
      return this.getAvatarList.AsReadOnly();
    }
  }

  public IList<VehicleId> GetVehicleList
  {
    get
    {
      return this.getVehicleList.AsReadOnly();
    }
  }

  public void OnBeforeSerialize()
  {
  }
  
  public void OnAfterDeserialize()
  {
    // Only the value 1 becomes true; 0 and any other value give false.
    this.ReceiveFlag = (this.receiveFlag == 1);

    // Null lists are swapped for empty ones, so the list properties, and AsReadOnly in the
    // getters, never meet null after deserialization.
    if (loginBonusList == null)
    {
        loginBonusList = new List<LoginBonusItemData>();
    }

    if (userItemList == null)
    {
      userItemList = new List<UserItemJsonData>();
    }

    if (getAvatarList == null)
    {
      getAvatarList = new List<AvatarId>();
    }

    if (getVehicleList == null)
    {
      getVehicleList = new List<VehicleId>();
    }

  }
}

/// <summary>
/// ログインボーナスアイテムデータ
/// </summary>
[Serializable]
public class LoginBonusItemData : BaseAPIDeserializeData
{
  [SerializeField] private Int32 id;
  [SerializeField] private Int32 loginBonusId;	// ログインボーナスマスターに紐づきます
  [SerializeField] private Int32 count;	// 何日目か
  [SerializeField] private byte rewardKind;	// 報酬の種類(1:ジェム,2:ベリー(ゲーム内通貨),3:アイテム)
  [SerializeField] private UInt32 rewardId;	// 報酬はジェム＆ベリー以外存在する
  [SerializeField] private Int32 rewardCount;	// 報酬の数（基本１個）
  [SerializeField] private string rewardImg; // 報酬の画像

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public LoginBonusItemData()
  {
  }

  public Int32 Id
  {
    get { return this.id; }
  }

  public Int32 LoginBonusId
  {
    get { return this.loginBonusId; }
  }

  public Int32 Count
  {
    get { return this.count; }
  }

  public byte RewardKind
  {
    get { return this.rewardKind; }
  }

  public UInt32 RewardId
  {
    get { return this.rewardId; }
  }

  public Int32 RewardCount
  {
    get { return this.rewardCount; }
  }

  public string RewardImg
  {
    get { return this.rewardImg; }
  }

  /// <summary>
  /// When the JSON gives no image name, the name is taken from the sprite lookup for rewardId,
  /// whatever rewardKind is.
  /// </summary>
  public override void OnAfterDeserialize()
  {
    // 旧版クライアント対応用に報酬画像が空だったらアイテムIDから画像を割り当て
    if (string.IsNullOrEmpty(this.rewardImg))
    {
        this.rewardImg = TorokkoUtil.GetRewardItemSpriteName(this.rewardId);
    }
    
  }
}


/// <summary>
/// ログインボーナスの状態
/// </summary>
public class LoginBonusStatusData : BaseData
{
	/// <summary>
	/// todayLoginFlag becomes true only when the dictionary value is exactly 1.
	/// </summary>
	public LoginBonusStatusData(Dictionary<string, object> data)
	{
		// ログインボーナスID
		this.loginBonusId = DataGetter.GetDictData<Int32>(data, "loginBonusId");

		// ログインボーナスの呼び出しに関するフラグ
		this.todayLoginFlag = 1 == (DataGetter.GetDictData<Int32>(data, "todayLoginFlag"));
	}

	/// <summary>
	/// ログインボーナス呼び出しに関するフラグ
	/// （ランキングスクリーンへ初めて遷移したときに起動）
	/// </summary>
	public bool todayLoginFlag { get; private set; }

	/// <summary>
	/// ログインボーナスの呼び出し状態を初期化
	/// </summary>
	public void SetLogin()
	{
		// Once cleared, the flag stays false for this instance; nothing here sets it back to true.
		this.todayLoginFlag = false;
	}

	/// <summary>
	/// ログインボーナスのID
	/// </summary>
	public Int32 loginBonusId { get; private set; }
}
