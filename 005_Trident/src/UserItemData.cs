/*
 * Describes an owned item stack: server id, item master id and count. UserItemData comes from a
 * server dictionary or explicit values and can turn itself into a RewardData for display.
 * UserItemJsonData is the JsonUtility-readable form of the same three fields and converts
 * implicitly into UserItemData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserItemData : BaseData {
	public UserItemData(Dictionary<string,object> data) {
        id = DataGetter.GetDictData<ulong>(data, "id", false);
        itemId = DataGetter.GetDictData<uint>(data, "itemId", false);
        count = DataGetter.GetDictData<int>(data, "count", false);
    }
	public UserItemData(ulong _id, uint _itemId, int _count ) {
		id = _id;
		itemId = _itemId;
		count = _count;
	}

    public ulong id {
        get;
        private set;
    }
    public uint itemId {
		get;
		private set;
    }
	public int count {
        get;
        private set;
    }

	public void UpdateItemCount(int _count) {
		// Replaces the count; it does not add to it.
		count = _count;
	}

	public RewardData CastRewardData() {
		// Builds an item reward carrying the current count and a sprite name looked up from the
		// item id.
		return new RewardData((byte)RewardData.eKind.ITEM, itemId, count, TorokkoUtil.GetRewardItemSpriteName(itemId));
	}
}

/// <summary>
/// LoadMemoryしたものから取得した情報JsonUtilityでパースするためにクラス化したユーザー所持アイテムクラス
/// </summary>
[Serializable]
public class UserItemJsonData : BaseData
{
	/// <summary>
	/// Private fields are marked for serialization so JsonUtility can fill them; their names must
	/// match the JSON keys.
	/// </summary>
	[SerializeField]
	private ulong id;

	[SerializeField]
	private uint itemId;

	[SerializeField]
	private int count;

	public UserItemJsonData() {
	}

	public ulong Id {
		get {
			return id;
		}
	}
	public uint ItemId {
		get {
			return itemId;
		}
	}
	public int Count {
		get {
			return count;
		}
	}

	public static implicit operator UserItemData(UserItemJsonData data)
	{
		// A null JSON object converts to null instead of throwing.
		if( data == null ) {
			return null;
		}

		return new UserItemData( data.Id, data.ItemId, data.Count );
	}
}
