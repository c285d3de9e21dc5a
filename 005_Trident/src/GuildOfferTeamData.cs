using System.Collections.Generic;

/// <summary>
/// ギルドチーム依頼情報データ.
/// </summary>
public class GuildOfferTeamData : BaseData
{
	/// <summary>
	/// チケットユーザーデータ.
	/// </summary>
	private GuildOfferTeamData.UserData mTicketUserData;

	/// <summary>
	/// メインチームデータ.
	/// </summary>
	private GuildOfferTeamData.TeamData mMainTeamData;

	/// <summary>
	/// サブチームデータ.
	/// </summary>
	private GuildOfferTeamData.TeamData mSubTeamData;

	///	<summary>
	///	コンストラクタ.
	///	</summary>
	///	<param name="_dicData">辞書データ.</param>
	public GuildOfferTeamData( Dictionary<string, object> _dicData )
	{
		// チケットユーザーデータ.
		this.mTicketUserData = new UserData( DataGetter.GetDictData<Dictionary<string, object>>( _dicData, "userData" ) );

		// メインチームデータ.
		this.mMainTeamData = new TeamData( DataGetter.GetDictData<Dictionary<string, object>>( _dicData, "mainTeamData" ) );

		// サブチームデータ.
		this.mSubTeamData = new TeamData( DataGetter.GetDictData<Dictionary<string, object>>( _dicData, "subTeamData" ) );
	}

	/// <summary>
	/// チケットユーザー名.
	/// </summary>
	public string TicketUserName
	{
		get
		{
			// Returns an empty string instead of throwing when no ticket user data is held.
			if( this.mTicketUserData == null )
			{
				return string.Empty;
			}

			return this.mTicketUserData.UserName;
		}
	}

	/// <summary>
	/// メインチームのチームデータ.
	/// </summary>
	public GuildOfferTeamData.TeamData MainTeamData
	{
		get{ return this.mMainTeamData; }
	}

	/// <summary>
	/// サブチームのチームデータ.
	/// </summary>
	public GuildOfferTeamData.TeamData SubTeamData
	{
		get { return this.mSubTeamData; }
	}

	/// <summary>
	/// チケットユーザーデータ.
	/// </summary>
	private class UserData : BaseData
	{
		/// <summary>
		/// チケットユーザーネーム.
		/// </summary>
		private string mUserName;

		///	<summary>
		///	コンストラクタ.
		///	</summary>
		///	<param name="_dicData">辞書データ.</param>
		public UserData( Dictionary<string, object> _dicData )
		{
			// チケットユーザーネーム.
			this.mUserName = DataGetter.GetDictData<string>( _dicData, "name" );
		}

		/// <summary>
		/// チケットユーザーネーム.
		/// </summary>
		public string UserName
		{
			get{ return this.mUserName; }
		}
	}

	/// <summary>
	/// チームデータ.
	/// </summary>
	public class TeamData : BaseData
	{
		/// <summary>
		/// チームID.
		/// </summary>
		private ulong mTeamId;

		/// <summary>
		/// 状態.
		/// </summary>
		private byte mStatus;

		/// <summary>
		/// メンバー人数.
		/// </summary>
		private int mMemberCount;

		///	<summary>
		///	コンストラクタ.
		///	</summary>
		///	<param name="_dicData">辞書データ.</param>
		public TeamData( Dictionary<string, object> _dicData )
		{
			// チームID.
			this.mTeamId = DataGetter.GetDictData<uint>( _dicData, "teamId" );

			// ?状態 : 0固定?.
			this.mStatus = DataGetter.GetDictData<byte>( _dicData, "status" );

			// メンバー人数.
			this.mMemberCount = DataGetter.GetDictData<int>( _dicData, "memberCount" );
		}

		/// <summary>
		/// チームID.
		/// </summary>
		public ulong TeamId
		{
			get { return this.mTeamId; }
		}

		/// <summary>
		/// ?状態 :
		/// </summary>
		public byte Status
		{
			get{ return this.mStatus; }
		}

		/// <summary>
		/// メンバー人数.
		/// </summary>
		public int MemberCount
		{
			get{ return this.mMemberCount; }
		}
	}
}
