/*
 * Holds one friend entry for the result screen. It is either read key by key from a server
 * dictionary or built as placeholder data from the local player's own record. The level is kept as
 * a string, and status is an int from GetDictDataIntZ cast to eFriendStatus.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 結果画面に渡すフレンドデータ
/// </summary>
public class ResultFriendData : BaseData
{
	#region Member Valiables

	/// <summary>
	/// ユーザーID
	/// </summary>
	public ulong userId
	{
		get;
		private set;
	}

	/// <summary>
	/// 名前
	/// </summary>
	public string friendName
	{
		get;
		private set;
	}

	/// <summary>
	/// レベル
	/// </summary>
	public string friendLevel
	{
		// Stored as the string returned for the level key. The placeholder constructor fills it by
		// converting the player's numeric level with ToString.
		get;
		private set;
	}

	/// <summary>
	/// アイコンID
	/// </summary>
	public uint iconId
	{
		get;
		private set;
	}

	/// <summary>
	/// フレンドステータス
	/// </summary>
	public eFriendStatus status
	{
		get;
		private set;
	}

	/// <summary>
	/// ギルドバッジクラス
	/// </summary>
	public uint badgeClass
	{
		get;
		private set;
	}

	/// <summary>
	/// ギルドバッジランキング
	/// </summary>
	public uint badgeRanking
	{
		get;
		private set;
	}

	/// <summary>
	/// 加盟ギルド勢力種別
	/// </summary>
	public uint memberKind
	{
		get;
		private set;
	}

	/// <summary>
	/// ユニット所持数
	/// </summary>
	public uint unitCount
    {
        get;
        private set;
    }

	#endregion
	
	// コンストラクタ
	public ResultFriendData( Dictionary < string, object > data )
	{
		// ユーザーID
		this.userId = DataGetter.GetDictData<ulong > (data, "userId");
		
		// 名前
		this.friendName = DataGetter.GetDictData<string>( data, "name" );
		
		// レベル
		this.friendLevel = DataGetter.GetDictData<string>( data, "level" );
		
		// アイコン設定
		this.iconId = DataGetter.GetDictData<uint > (data, "iconId");
		
		// ステータス
		this.status = (eFriendStatus)DataGetter.GetDictDataIntZ( data, "friendStatus" );
		
		// ギルドバッジクラス
		this.badgeClass = DataGetter.GetDictData<uint>( data, "badgeClass" );

		// ギルドバッジランキング
		this.badgeRanking = DataGetter.GetDictData<uint>( data, "badgeRanking" );

		// 加盟ギルド勢力種別
		this.memberKind = DataGetter.GetDictData<uint>( data, "memberKind" );

		// ユニット所持数
		this.unitCount = DataGetter.GetDictData<uint>( data, "unitCount" );
    }

    // ダミーデータ用コンストラクタ
    public ResultFriendData()
    {
        // Every field except status, memberKind and unitCount comes from PlayerManager's myData.
        // The singleton and its myData must therefore exist before this constructor runs.
        this.userId = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        this.friendName = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName;
        this.friendLevel = SingletonMonoBehaviour<PlayerManager>.Instance.myData.level.ToString();
        this.iconId = SingletonMonoBehaviour<PlayerManager>.Instance.myData.iconId;
        // Fixed values are used here: registered status, memberKind 0 and unitCount 2, whatever
        // the player's real data is.
        this.status = eFriendStatus.FRIEND_STATUS_REGISTERED;
        this.badgeClass = SingletonMonoBehaviour<PlayerManager>.Instance.myData.badgeClass;
        this.badgeRanking = SingletonMonoBehaviour<PlayerManager>.Instance.myData.badgeRanking;
        this.memberKind = 0;
        this.unitCount = 2;
    }
}
