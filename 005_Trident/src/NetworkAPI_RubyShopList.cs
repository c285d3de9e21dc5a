/*
 * Fetches the ruby shop's products for the player and turns each entry of the response's
 * productList into a ShopData, keeping the server's order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_RubyShopList : NetworkAPI_Base
{
	public List<ShopData> m_ShopList;

	protected override string GetURL() {
		return SystemManager.GetApiUrl("shop/rubyList");
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;

		Run(hash, false, onSuccess, onError, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (IsError() == false)
		{
			// Each success builds a fresh list that replaces the old one. After a failed call the
			// field keeps its previous contents, or stays null if no call has succeeded.
			m_ShopList = new List<ShopData>();
			Dictionary<string, object> result200 = m_baseResData.GetResult();
			List<object> productList = result200["productList"] as List<object>;
			for (int i = 0; i < productList.Count; i++)
			{
				ShopData sd = new ShopData((Dictionary<string, object>)productList[i]);
				m_ShopList.Add(sd);
			}
		}
	}
}
