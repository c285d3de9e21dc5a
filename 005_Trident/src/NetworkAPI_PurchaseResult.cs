/*
 * Reports a finished shop order to the server. It then applies the returned item list to the
 * player and keeps the paid and free gold amounts from the product data for GetGold.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_PurchaseResult : NetworkAPI_Base
{
	private int m_GetPaidGold;
	private int m_GetFreeGold;

	protected override string GetURL() {
		return SystemManager.GetApiUrl("purchase/result");
	}

	public void Run(string _shopOrderId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["shopOrderId"] = _shopOrderId;

		Run(hash, false, onSuccess, onError, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (IsError() == false)
		{
			Dictionary<string, object> result200 = m_baseResData.GetResult();

			List<System.Object> userItemList = DataGetter.GetDictData<List<System.Object>>(result200, "userItemList", false);
			if (userItemList.Count > 0)
			{
				PlayerManager.Instance.UpdateUserItemList(userItemList);
			}
			
			Dictionary<string, System.Object> productDataDic = DataGetter.GetDictData<Dictionary<string, System.Object>>(result200, "productData", false);
			// Each amount is set only when its key is present, so a missing key leaves the field
			// at its earlier value, which is zero on a new instance.
			if (productDataDic.ContainsKey("paidKeen") == true)
			{
				m_GetPaidGold = DataGetter.GetDictData<int>(productDataDic, "paidKeen", false);
			}
			if (productDataDic.ContainsKey("freeKeen") == true)
			{
				m_GetFreeGold = DataGetter.GetDictData<int>(productDataDic, "freeKeen", false);
			}
		}
	}

	public int GetGold() {
		// Returns the sum of both kinds: 100 paid plus 20 free gives 120.
		return m_GetPaidGold + m_GetFreeGold;
	}
}
