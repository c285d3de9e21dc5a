using System.Collections.Generic;

/// <summary>
/// ギルドチームレイド情報データ.
/// </summary>
public class GuildTeamBossInfoData : BaseData
{
	/// <summary>
	/// 本日のレイドボスのデータ.
	/// </summary>
	private GuildTeamBossInfoData.TodayBossData mTodayBossData;

	/// <summary>
	/// チケット所持数.
	/// </summary>
	private int mTicketCount;

	/// <summary>
	/// ポイント.
	/// </summary>
	private int mPoint;

	/// <summary>
	/// 敵クラス.
	/// </summary>
	private eClassKind mClassKind;

	/// <summary>
	/// 順位.
	/// </summary>
	private int mRanking;

	///	<summary>
	///	コンストラクタ.
	///	</summary>
	///	<param name="_dicData">辞書データ.</param>
	public GuildTeamBossInfoData( Dictionary<string, object> _dicData )
	{
		// 本日のレイドボスのデータ.
		this.mTodayBossData = new TodayBossData( DataGetter.GetDictData<Dictionary<string, object>>( _dicData, "todayBossData" ) );

		// チケット所持数.
		this.mTicketCount = DataGetter.GetDictData<int>( _dicData, "ticketCount" );

		// Point数.
		this.mPoint = DataGetter.GetDictData<int>( _dicData, "point" );

		// 敵クラス.
		this.mClassKind = ( eClassKind )DataGetter.GetDictData<byte>( _dicData, "classKind" );

		// 順位.
		this.mRanking = DataGetter.GetDictData<int>( _dicData, "ranking" );
	}

	/// <summary>
	/// ボスタイプ.
	/// </summary>
	public uint BossType
	{
		get
		{
			// Each boss getter returns 0 or an empty string when no boss data is held, instead of
			// throwing.
			if( this.mTodayBossData == null )
			{
				return 0;
			}

			return this.mTodayBossData.BossType;
		}
	}

	/// <summary>
	/// ボス名.
	/// </summary>
	public string BossName
	{
		get
		{
			if( this.mTodayBossData == null )
			{
				return string.Empty;
			}

			return this.mTodayBossData.BossName;
		}
	}

	/// <summary>
	/// マップID.
	/// </summary>
	public uint MapId
	{
		get
		{
			if( this.mTodayBossData == null )
			{
				return 0;
			}

			return this.mTodayBossData.MapId;
		}
	}

	// チケット所持数.
	public int TicketCount
	{
		get { return this.mTicketCount; }
	}

	/// <summary>
	/// ポイント.
	/// </summary>
	public int Point
	{
		get{ return this.mPoint; }
	}

	/// <summary>
	/// 敵クラス.
	/// </summary>
	public eClassKind ClassKind
	{
		get{ return this.mClassKind; }
	}

	/// <summary>
	/// 順位.
	/// </summary>
	public int Ranking
	{
		get{ return this.mRanking; }
	}

	/// <summary>
	/// 本日のレイドボスデータ.
	/// </summary>
	private class TodayBossData : BaseData
	{
		/// <summary>
		/// ボス名.
		/// </summary>
		private string mBossName;

		/// <summary>
		/// マップID.
		/// </summary>
		private uint mMapId;

		/// <summary>
		/// ボスタイプ.
		/// </summary>
		private uint mBossType;

		/// <summary>
		/// ボス区分.
		/// </summary>
		private byte mBossKind;

		///	<summary>
		///	コンストラクタ.
		///	</summary>
		///	<param name="_dicData">辞書データ.</param>
		public TodayBossData( Dictionary<string, object> _dicData )
		{
			// ボス名.
			this.mBossName = DataGetter.GetDictData<string>( _dicData, "name" );

			// マップID.
			this.mMapId = DataGetter.GetDictData<uint>( _dicData, "mapId" );

			// ボスタイプ.
			this.mBossType = DataGetter.GetDictData<uint>( _dicData, "bossType" );

			// ボス区分.
			this.mBossKind = DataGetter.GetDictData<byte>( _dicData, "bossKind" );
		}

		/// <summary>
		/// ボス名.
		/// </summary>
		public string BossName
		{
			get { return this.mBossName; }
		}

		/// <summary>
		/// マップID.
		/// </summary>
		public uint MapId
		{
			get { return this.mMapId; }
		}

		/// <summary>
		/// ボスタイプ.
		/// </summary>
		public uint BossType
		{
			get { return this.mBossType; }
		}

		/// <summary>
		/// ボス区分.
		/// </summary>
		public byte BossKind
		{
			get { return this.mBossKind; }
		}
	}
}
