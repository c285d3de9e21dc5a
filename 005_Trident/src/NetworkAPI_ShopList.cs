using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_ShopList : NetworkAPI_Base
{
	/// <summary>
	/// Rebuilt on every successful response, so a failed call keeps the previous list.
	/// </summary>
	public List<ShopData> m_ShopList;

	protected override string GetURL() {
		return SystemManager.GetApiUrl("shop/list");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		m_ShopList = new List<ShopData>();
		List<object> productList = resData.GetResult()["productList"] as List<object>;
		for (int i = 0; i < productList.Count; i++)
		{
			m_ShopList.Add(new ShopData((Dictionary<string, object>)productList[i]));
		}
	}
}
