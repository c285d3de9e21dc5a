/*
 * Receives user profile data through Unity serialization of the private [SerializeField] fields
 * and exposes them through read-only properties. After deserialization, OnAfterDeserialize derives
 * the typed UserId and FriendStatus from the raw string and uint fields, so those two properties
 * hold real values only once that callback has run. The friend checks compare FriendStatus by enum
 * order.
 */
using UnityEngine;

[System.Serializable]
public class UserInfoData : BaseResponseData, ISerializationCallbackReceiver
{
	public ulong UserId { get; private set; }			///< ユーザID

	/// <summary>
	/// Arrives as text and is converted into UserId in OnAfterDeserialize.
	/// </summary>
	[SerializeField]
	private string userId;

	[SerializeField]
	private string name;								///< ユーザ名

	[SerializeField]
	private uint iconId;								///< アイコンID

	[SerializeField]
	private uint level;

	[SerializeField]
	private string profile;								///< 自己紹介

	[SerializeField]
	private uint badgeClass;							///< ランクバッジ クラス

	[SerializeField]
	private uint badgeRanking;							///< ランクバッジ 順位

	[SerializeField]
	private ArenaRankBadgeComponent.eClass firstClass;	///< ランクバッジ 1つ目のクラス

	[SerializeField]
	private uint secondClass;							///< ランクバッジ 2つ目のクラス

	[SerializeField]
	private string guildName;							///< ギルド名

	[SerializeField]
	private uint friendStatus;							///< 友達関係

	[SerializeField]
	private string lastLoginTimeName;                   ///< 最終ログイン時間

	public string Name			{ get { return name; } }
	public uint   IconId		{ get { return iconId; } }
	public uint	  Level			{ get { return level; } }
	public string Profile		{ get { return profile; } }
	public uint   BadgeClass	{ get { return badgeClass; } }
	public uint   BadgeRanking	{ get { return badgeRanking; } }
	public ArenaRankBadgeComponent.eClass FirstClass 
	{
		get { return firstClass; }
	}
	public uint   SecondClass	{ get { return secondClass; } }
	public string GuildName		{ get { return guildName; } }

	public eFriendStatus FriendStatus { get; private set; }

	public string LastLogintime { get { return lastLoginTimeName; } }

	//--------------------------------------------------
	// コンストラクタ
	//--------------------------------------------------
	public UserInfoData() {}

	//--------------------------------------------------
	// ISerializationCallbackReceiver
	//--------------------------------------------------
	public void OnBeforeSerialize()
	{

	}

	public void OnAfterDeserialize()
	{
		ulong testUserId = 0;
		// TryParse sets testUserId to 0 when the text is null, empty, non-numeric or too large for
		// a ulong, so UserId falls back to 0.
		ulong.TryParse( userId, out testUserId );
		UserId = testUserId;

		// The byte cast keeps only the low 8 bits, so for example 257 becomes 1 before the enum
		// conversion.
		FriendStatus = (eFriendStatus)(byte)friendStatus;
	}

	/// <summary>
	/// 友達か？.
	/// </summary>
	/// <returns><c>true</c> 友達〜フレンドリクエストが来ているか/<c>false</c> それ以外</returns>
	public bool IsFriend()
	{
		// Every status ordered at or after APPROVAL_PENDING counts, so the result depends on the
		// declared order of the eFriendStatus values.
		return eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING <= FriendStatus;
	}

	/// <summary>
	/// フレンドリクエストを送信中、もしくは送信を受けているか?
	/// </summary>
	/// <returns><c>true</c> フレンドリクエスト送信〜フレンド<c>false</c> それ以外</returns>
	public bool IsFriendRequestOrFriend()
	{
		// Adds the single REQUEST value to the same range test that IsFriend uses.
		return FriendStatus == eFriendStatus.FRIEND_STATUS_REQUEST || eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING <= FriendStatus;
	}

	public bool IsFriendApprovalPending()
	{
		return eFriendStatus.FRIEND_STATUS_APPROVAL_PENDING == FriendStatus;
	}
}
