/*
 * Fetches the board campaign list. When IsError reports no error, OnSuccess rebuilds
 * m_CampaignList from the campaignList array in the response.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BoardCampaign : NetworkAPI_Base {
    /// <summary>
    /// Null until the first successful response, and replaced with a new list, not appended to, on
    /// each later success.
    /// </summary>
    public List<CampaignData> m_CampaignList;

    protected override string GetURL()
    {
		return SystemManager.GetApiUrl("board/campaign");
	}

    public void Run( System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
    {
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		base.Run(hash, false, onSuccess, onError, false);
	}

    protected override void OnSuccess(ResponseData resData)
    {
		if (IsError() == false) {
			m_CampaignList = new List<CampaignData>();
			Dictionary<string, object> body = m_baseResData.GetResult();

			// The key must exist, because the dictionary indexer throws KeyNotFoundException
			// otherwise. Each element is cast to a dictionary and turned into one CampaignData.
			List<object> list = body["campaignList"] as List<object>;
			for (int i=0; i<list.Count; i++) {
				CampaignData campaignData = new CampaignData((Dictionary<string, object>)list[i]);
				m_CampaignList.Add(campaignData);
			}
		}
	}
}
