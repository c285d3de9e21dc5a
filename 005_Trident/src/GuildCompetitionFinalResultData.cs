/*
 * Holds the final result of a guild competition as deserialized from JSON: reward lists, level and
 * user data, items, and newly obtained avatars, vehicles and units. The constructor gives every
 * field an empty object or list. OnAfterDeserialize replaces five of the lists with empty ones
 * when they are null. The avatar, vehicle, unit and user-vehicle lists are exposed read-only
 * through AsReadOnly, while the reward and item lists are returned as the live List instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ギルド対抗戦リザルト情報.
[Serializable]
public class GuildCompetitionFinalResultData : BaseResponseData
{
	// ギルド対抗戦名.
	[SerializeField]
	private string guildCompetitionName;

	// ユーザーギルド対抗戦データ.
	[SerializeField]
	private UserGuildCompetitionData guildCompetitionData;

	// クラス報酬リスト.
	[SerializeField]
	private List<NewRewardData> classRewardList;

	// 順位報酬リスト.
	[SerializeField]
	private List<NewRewardData> rankingRewardList;

	// レベル情報.
	[SerializeField]
	private NewResponceLevelData levelData;

	// ユーザー情報.
	[SerializeField]
	private GuildCompetitionUserData userData;

	// ユーザーアイテムリスト.
	[SerializeField]
	private List<UserItemJsonData> userItemList;

	// 取得アバターリスト.
	[SerializeField]
	private List<AvatarId> getAvatarList;

	// 取得乗り物リスト.
	[SerializeField]
	private List<VehicleId> getVehicleList;

	// ユーザーユニットリスト.
	[SerializeField]
	private List<object> userUnitList;

	// ユーザー乗り物リスト.
	[SerializeField]
	private List<object> userVehicleList;

	public string GuildCompetitionName
	{
		get
		{
			return this.guildCompetitionName;
		}
	}

	public UserGuildCompetitionData GuildCompetitionData
	{
		get
		{
			return this.guildCompetitionData;
		}
	}

	/// <summary>
	/// The stored list itself is returned, so a caller's changes alter this object's data.
	/// </summary>
	public List<NewRewardData> ClassRewardList
	{
		get
		{
			return this.classRewardList;
		}
	}

	public List<NewRewardData> RankingRewardList
	{
		get
		{
			return this.rankingRewardList;
		}
	}

	public NewResponceLevelData LevelData
	{
		get
		{
			return this.levelData;
		}
	}

	public GuildCompetitionUserData UserData
	{
		get
		{
			return this.userData;
		}
	}

	public List<UserItemJsonData> UserItemList
	{
		get
		{
			return this.userItemList;
		}
	}

	public IList<AvatarId> GetAvatarList
	{
		get
		{
			// AsReadOnly wraps the same list: callers cannot add or remove entries but do see
			// later changes. It relies on the field being non-null, which the constructor and
			// OnAfterDeserialize each restore.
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

	public IList<object> UserUnitList
	{
		get
		{
			return this.userUnitList.AsReadOnly();
		}
	}

	public IList<object> UserVehicleList
	{
		get
		{
			return this.userVehicleList.AsReadOnly();
		}
	}
	
	/// <summary>
	/// Every field starts as an empty instance rather than null, so an object that is created here
	/// and never filled still reads as empty.
	/// </summary>
	public GuildCompetitionFinalResultData()
	{
		this.guildCompetitionName = string.Empty;
		this.guildCompetitionData = new UserGuildCompetitionData();
		this.classRewardList = new List<NewRewardData>();
		this.rankingRewardList = new List<NewRewardData>();
		this.levelData = new NewResponceLevelData();
		this.userData = new GuildCompetitionUserData();
		this.userItemList = new List<UserItemJsonData>();
		this.getAvatarList = new List<AvatarId>();
		this.getVehicleList = new List<VehicleId>();
		this.userUnitList = new List<object>();
		this.userVehicleList = new List<object>();
	}

	public void OnAfterDeserialize()
	{
		// Only null lists are replaced; lists that already hold data are kept. classRewardList and
		// rankingRewardList are not covered by these checks.
		if( this.userItemList == null )
		{
			this.userItemList = new List<UserItemJsonData>();
		}

		if( this.getAvatarList == null )
		{
			this.getAvatarList = new List<AvatarId>();
		}

		if( this.getVehicleList == null )
		{
			this.getVehicleList = new List<VehicleId>();
		}

		if( this.userUnitList == null )
		{
			this.userUnitList = new List<object>();
		}

		if( this.userVehicleList == null )
		{
			this.userVehicleList = new List<object>();
		}
	}

	/// <summary>
	/// アバター ID.
	/// </summary>
	[Serializable]
	public struct AvatarId
	{
		/// <summary>
		/// アバター ID.
		/// </summary>
		public uint avatarId;
	}

	/// <summary>
	/// 乗り物 ID.
	/// </summary>
	[Serializable]
	public struct VehicleId
	{
		/// <summary>
		/// 乗り物 ID.
		/// </summary>
		public uint vehicleId;
	}
}
