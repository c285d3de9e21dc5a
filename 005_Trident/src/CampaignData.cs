/*
 * Holds one campaign entry read from a dictionary: id, sort order, two image paths and a link. The
 * base URL is not read from the data and stays null until SetBaseUrl is called after construction.
 */
using System.Collections.Generic;

public class CampaignData : BaseData
{
	public CampaignData(Dictionary<string, object> data)
	{
		campaignId = DataGetter.GetDictData<uint>(data, "campaignId");
		sortNo = DataGetter.GetDictData<uint>(data, "sortNo");
		imgPath = DataGetter.GetDictData<string>(data, "imgPath");
		boardImgPath = DataGetter.GetDictData<string>(data, "boardImgPath");
		linkUrl = DataGetter.GetDictData<string>(data, "linkUrl");
	}

	public uint campaignId { get; private set; }
	public uint sortNo { get; private set; }
	/// <summary>
	/// The two image paths have public setters, so callers can rewrite them after construction,
	/// unlike the other values.
	/// </summary>
	public string imgPath { get; set; }
	public string boardImgPath { get; set; }
	public string linkUrl { get; private set; }
	public string baseUrl { get; private set; }
	public void SetBaseUrl(string baseUrl)
	{
		this.baseUrl = baseUrl;
	}
}
