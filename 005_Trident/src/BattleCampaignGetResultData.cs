/*
 * Holds the reward-receipt API result: the campaign name, the user's campaign record, class and
 * ranking reward lists, optional level-up data, user data, and the items, avatars and vehicles the
 * call added or changed. The constructor creates most nested objects and lists, but the avatar and
 * vehicle lists are created only in OnAfterDeserialize when they are still null. Avatar and
 * vehicle ids come wrapped in the small AvatarId and VehicleId structs, one object per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーン報酬受け取りAPI結果データ
/// </summary>
[Serializable]
public class BattleCampaignGetResultData : BaseResponseData
{
	#region Fields

	[SerializeField]
	private string battleCampaignName;
	[SerializeField]
	private UserBattleCampaignData userBattleCampaignData;
	[SerializeField]
	private List<NewRewardData> classRewardList;
	[SerializeField]
	private List<NewRewardData> rankingRewardList;

	// レベルアップがあった場合は値が格納される。ない場合はnull。
	[SerializeField]
	private NewResponceLevelData levelData;
	// ユーザーデータ
	[SerializeField]
	private BattleCampaignUserData userData;

	// API結果により追加、変更されたアイテムリスト
	[SerializeField]
	private List<UserItemJsonData> userItemList;
	// API結果により追加、変更されたアバター
	[SerializeField]
	private List<AvatarId> getAvatarList;
	// API結果により追加、変更された機体
	[SerializeField]
	private List<VehicleId> getVehicleList;

	#endregion Fields
	#region Public Property

	/// <summary>
	/// バトルキャンペーン名
	/// </summary>
	public string BattleCampaignName
	{
		get { return this.battleCampaignName; }
	}

	/// <summary>
	/// バトルキャンペーンデータ
	/// </summary>
	public UserBattleCampaignData BattleCampaignData
	{
		get { return this.userBattleCampaignData;  }
	}

	/// <summary>
	/// クラス報酬リスト
	/// </summary>
	public List<NewRewardData> ClassRewardList
	{
		get { return this.classRewardList; }
	}

	/// <summary>
	/// ランキング報酬リスト
	/// </summary>
	public List<NewRewardData> RankingRewardList
	{
		get { return this.rankingRewardList; }
	}

	/// <summary>
	/// レベルアップデータ
	/// </summary>
	public NewResponceLevelData LevelData
	{
		get{ return this.levelData; }
	}

	/// <summary>
	/// キャラのデータ
	/// </summary>
	public BattleCampaignUserData UserData
	{
		get{ return this.userData; }
	}

	/// <summary>
	/// API結果により追加、変更されたアイテムリスト
	/// </summary>
	public List<UserItemJsonData> UserItemList
	{
		get { return this.userItemList; }
	}

	/// <summary>
	/// アバターIDリスト
	/// </summary>
	public IList<AvatarId> GetAvatarList
	{
		// AsReadOnly wraps the list without copying it, so callers cannot add or remove ids. The
		// list must already exist, and OnAfterDeserialize is what ensures that.
		get{ return this.getAvatarList.AsReadOnly(); }
	}

	/// <summary>
	/// 車種IDリスト
	/// </summary>
	public IList<VehicleId> GetVehicleList
	{
		get{ return this.getVehicleList.AsReadOnly(); }
	}

	#endregion Public Property

	/// <summary>
	/// バトルキャンペーン報酬受け取りAPI結果データ
	/// </summary>
	public BattleCampaignGetResultData()
	{
		// Creating these up front means a freshly constructed instance returns empty objects and
		// lists rather than null. levelData stays null, which its field comment defines as no
		// level-up.
		this.userBattleCampaignData = new UserBattleCampaignData();
		this.rankingRewardList = new List<NewRewardData>();
		this.classRewardList = new List<NewRewardData>();
		this.userData = new BattleCampaignUserData();
		this.userItemList = new List<UserItemJsonData>();
	}

	/// <summary>
	/// C#クラスからJSONにデシリアライズされた直後に実行される関数
	/// </summary>
	public void OnAfterDeserialize()
	{
		if (this.userItemList == null)
		{
			this.userItemList = new List<UserItemJsonData>();
		}

		// The constructor does not create getAvatarList or getVehicleList, so these checks are
		// what keep GetAvatarList and GetVehicleList from failing on null.
		if (this.getAvatarList == null)
		{
			this.getAvatarList = new List<BattleCampaignGetResultData.AvatarId>();
		}

		if (this.getVehicleList == null)
		{
			this.getVehicleList = new List<BattleCampaignGetResultData.VehicleId>();
		}
	}

	#region CLASS

	/// <summary>
	/// アバターIDリスト
	/// </summary>
	[Serializable]
	public struct AvatarId
	{
		/// <summary>
		/// アバターID
		/// </summary>
		public uint avatarId;
	}

	/// <summary>
	/// 搭乗機ID
	/// </summary>
	[Serializable]
	public struct VehicleId
	{
		/// <summary>
		/// 搭乗機ID
		/// </summary>
		public uint vehicleId;
	}

	#endregion CLASS

}
