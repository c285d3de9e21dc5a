/*
 * Requests the list of exchange items for one shop kind from the change/itemList endpoint, sending
 * the kind as its integer value.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 交換品一覧取得API.
/// </summary>
public class NetworkAPI_ChangeItemList : NetworkAPI_Base
{
	public enum eShopKind
	{
		/// <summary>
		/// Values are sent as numbers: Avatar = 1, Soul = 2, Medal = 3, ArenaMedal = 4.
		/// </summary>
		Avatar = 1,					// アバター.
		Soul,					// ソウル.
		Medal,					// メダル.
		ArenaMedal				// アリーナメダル.
	}

	/// <summary>
	/// 交換品を全て取得する.
	/// </summary>
    public void Run(eShopKind _shopKind, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable hs = new Hashtable();
        hs["shopKind"] = (int)_shopKind;

		Run(hs, false, onSuccess, onError);
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("change/itemList");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
