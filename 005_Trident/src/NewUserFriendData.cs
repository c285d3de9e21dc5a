/*
 * Holds a friend relation deserialized from JSON, where the IDs arrive as strings.
 * OnAfterDeserialize parses them into ulong properties, and an implicit conversion turns an
 * instance into the dictionary-based UserFriendData.
 */
using System;
using UnityEngine;

// ユーザー情報.
[Serializable]
public class NewUserFriendData : BaseAPIDeserializeData
{
	// ID文字列.
	[SerializeField]
	private string id;

	// ユーザーID文字列.
	[SerializeField]
	private string userId;

	// フレンドユーザーID文字列.
	[SerializeField]
	private string friendUserId;

	// フレンド状態.
	[SerializeField]
	private uint status;

	// ID.
	public ulong Id { get; private set; }

	// ユーザーID.
	public ulong UserId { get; private set; }

	// フレンドユーザーID.
	public ulong FriendUserId { get; private set; }

	public uint Status
	{
		get
		{
			return this.status;
		}
	}

	// デシリアライズ後処理.
	public override void OnAfterDeserialize()
	{
		ulong id;
		// Null, empty or non-numeric text leaves the ID at 0, so a failed parse reads as ID 0.
		ulong.TryParse(this.id, out id);
		this.Id = id;

		ulong userId;
		ulong.TryParse(this.userId, out userId);
		this.UserId = userId;

		ulong friendUserId;
		ulong.TryParse(this.friendUserId, out friendUserId);
		this.FriendUserId = friendUserId;
	}

	static public implicit operator UserFriendData(NewUserFriendData data)
	{
		// A null instance converts to null and never reaches the UserFriendData constructor, which
		// reads its properties.
		if (data == null)
		{
			return null;
		}
		else
		{
			return new UserFriendData(data);
		}
	}
}
