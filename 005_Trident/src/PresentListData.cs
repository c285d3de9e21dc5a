/*
 * Parses gift-box entries and the popup shown after gifts are received, both from server
 * dictionaries. PresentData reads the reward fields, reformats the send date into a display
 * string, parses the limit date and chooses an image name; it can convert itself into a
 * RewardData. PresentPopupData builds a RewardData list from presentList. When a nonzero popupId
 * is present, it also reads the "aos" URL scheme and store URL.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PresentData : BaseData
{
	/// <summary>
	/// JSONからの生成用.
	/// </summary>
	public PresentData(Dictionary<string, object> data, DateTime _serverTime)
	{
		presentId = DataGetter.GetDictData<int>(data, "id");
		rewardKind = DataGetter.GetDictData<byte>(data, "rewardKind");
		rewardId = DataGetter.GetDictData<uint>(data, "rewardId");
		rewardCount = DataGetter.GetDictData<uint>(data, "rewardCount");
		message = DataGetter.GetDictData<string>(data, "message");
		string convertTime = DataGetter.GetDictData<string>(data, "sendDate");
		// DateTime.Parse throws on a missing or malformed date. Only the formatted text
		// "yyyy/MM/dd HH:mm" is kept, so seconds are dropped.
		DateTime dateTime = DateTime.Parse(convertTime);
		sendDate = dateTime.ToString("yyyy/MM/dd HH:mm");
		string convertTimeLimit = DataGetter.GetDictData<string>(data, "limitDate");
		limitDate = DateTime.Parse(convertTimeLimit);

		// An explicit rewardImg wins. Otherwise ITEM rewards get a sprite name derived from
		// rewardId, and all other kinds get an empty string.
		if (data.ContainsKey("rewardImg"))
		{
			rewardImg = DataGetter.GetDictData<string>(data, "rewardImg");
		}
		else
		{
			if (rewardKind == (int)TorokkoConst.eRewardType.ITEM)
				rewardImg = TorokkoUtil.GetRewardItemSpriteName(rewardId);
			else
				rewardImg = string.Empty;
		}
	}

	/// <summary>
	/// A default instance is marked with presentId -1; every other field keeps its type default.
	/// </summary>
	public PresentData()
	{
		presentId = -1;
	}


	public int presentId { get; private set; }
	public byte rewardKind { get; private set; }
	public uint rewardId { get; private set; }
	public uint rewardCount { get; private set; }
	public string message { get; private set; }
	public string sendDate { get; private set; }
	public DateTime limitDate { get; private set; }
	public string rewardImg { get; private set; }

	public string PresentName()
	{
		return RewardData.GetRewardName(rewardKind, rewardId, rewardCount);
	}

	public RewardData CastRewardData()
	{
		// Passes the already resolved image name, so RewardData does not repeat the fallback
		// logic.
		return new RewardData(rewardKind, rewardId, (int)rewardCount, rewardImg);
	}
}

public class PresentPopupData : BaseData
{
	public PresentPopupData(Dictionary<string, object> _dataDic)
	{
		message = DataGetter.GetDictData<string>(_dataDic, "message");

		presentList = new List<RewardData>();
		// presentList is required. A missing key throws KeyNotFoundException, and a value that is
		// not a List<object> becomes null and fails at Count.
		List<object> rewardObjectList = _dataDic["presentList"] as List<object>;

		for (int i = 0; i < rewardObjectList.Count; i++)
		{
			RewardData reward = new RewardData((Dictionary<string, object>)rewardObjectList[i]);
			presentList.Add(reward);
		}

		if (_dataDic.ContainsKey("popupId"))
		{
			popupId = DataGetter.GetDictData<int>(_dataDic, "popupId");
			// Only a nonzero popupId reads the URL maps, and both maps must contain "aos" or the
			// lookup throws. When popupId is zero or absent, urlscheme and urlshop stay null.
			if (popupId != 0)
			{
				Dictionary<string, object> urlschemeList = _dataDic["urlschemeList"] as Dictionary<string, object>;
				Dictionary<string, object> storeUrlList = _dataDic["storeUrlList"] as Dictionary<string, object>;
				urlscheme = (string)urlschemeList["aos"];
				urlshop = (string)storeUrlList["aos"];
			}
		}
		else
		{
			popupId = 0;
		}
	}

	/// <summary>
	/// メッセージプロパティ.
	/// </summary>
	public string message { get; private set; }
	public List<RewardData> presentList { get; private set; }
	public int popupId { get; private set; }
	public string urlscheme { get; private set; }
	public string urlshop { get; private set; }
}
