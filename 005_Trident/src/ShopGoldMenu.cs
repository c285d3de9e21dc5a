/*
 * Runs the gold shop tab: it lists shop products from the server and reacts to purchase events
 * from PurchaseManager. The handlers added in OnAwake only set flags, and Update consumes each
 * flag once and does the matching UI work there instead of in the event callback. A result
 * refreshes the header, gold and shop list. An error reloads the list, and a cancel only closes
 * the guard. m_FirstFlag decides whether the next list response initializes the list component or
 * refreshes it. The handlers are removed in OnDestroyMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ画面.
/// </summary>
public class ShopGoldMenu : ShopListBaseMenu
{
	[SerializeField] GameObject			m_LoadingObject;
	[SerializeField] ShopListComponent	m_ShopListParts;
	[SerializeField] protected Text		m_UserGoldValue;

	/// <summary>
	/// イニシャルデータ
	/// </summary>
	public struct InitData
	{
		private System.Action m_SetUserGold;

		public InitData( System.Action _setUserGold)
		{
			m_SetUserGold = _setUserGold;
		}

		public System.Action SetUserGold => m_SetUserGold;
	}

	private InitData m_InitData;

	private List<ShopData>	m_ShopList;

	/// <summary>
	/// Kept so the submit sound can be stopped before the browser opens.
	/// </summary>
	private uint m_SEid;

	private Coroutine m_Coroutine;

	/// <summary>
	/// Set by PurchaseEnd; Update closes the guard on the next frame and clears the flag.
	/// </summary>
	private bool m_IsCloseTapGuard;
	private bool m_FirstFlag;

	private bool m_PurchaseResultFlg;
	private bool m_PurchaseCancelFlg;
	private bool m_PurchaseErrorFlg;

	//--------------------
	protected override void	OnAwake()
	{
		PurchaseManager.eventPurchaseStart  += PurchaseStart;
		PurchaseManager.eventPurchaseEnd    += PurchaseEnd;
		PurchaseManager.eventPurchaseResult += PurchaseResult;
		PurchaseManager.eventPurchaseCancel += PurchaseCancel;
		PurchaseManager.eventPurchaseError  += PurchaseError;

		// Called here and again after each purchase result or error.
		PurchaseManager.PurchaseInitialize();

		m_PurchaseResultFlg = false;
		m_PurchaseCancelFlg = false;
		m_PurchaseErrorFlg  = false;
	}
	//--------------------
	private void Update()
	{
		// Checked before the result flag, so the PurchaseEnd inside PurchaseResultCalc takes
		// effect on the following frame.
		if( m_IsCloseTapGuard == true )
		{
			m_IsCloseTapGuard = false;
			MenuManager.CloseTapGuard();
		}

		if( m_PurchaseResultFlg == true )
		{
			PurchaseResultCalc();
			m_PurchaseResultFlg = false;
		}

		if( m_PurchaseCancelFlg == true )
		{
			PurchaseCancelCalc();
			m_PurchaseCancelFlg = false;
		}

		if( m_PurchaseErrorFlg == true )
		{
			PurchaseErrorCalc();
			m_PurchaseErrorFlg = false;
		}
	}
	//--------------------
	protected override void	OnDestroyMenu()
	{
		PurchaseManager.eventPurchaseStart  -= PurchaseStart;
		PurchaseManager.eventPurchaseEnd    -= PurchaseEnd;
		PurchaseManager.eventPurchaseResult -= PurchaseResult;
		PurchaseManager.eventPurchaseCancel -= PurchaseCancel;
		PurchaseManager.eventPurchaseError  -= PurchaseError;
	}
	//--------------------
	public override void	Initialize(object _obj)
	{
		m_InitData = (InitData)_obj;

		// m_ShopList stays null until a list response arrives, so a failed first fetch is retried
		// on the next Initialize.
		if(m_ShopList == null)
		{
			// ドロップリスト作成
			m_FirstFlag = true;
			GetShopListApi();
			DispUpdate();
		}
		else
		{
			m_ShopListParts.ListViewRefresh();
			DispUpdate();
		}
	}
	//--------------------
	void DispUpdate()
	{
	}
	//--------------------
	/// <summary>
	/// タブを開いた時の処理.
	/// </summary>
	public override void ChangeOpenTab()
	{
		base.ChangeOpenTab();
	}
	//------------------------------
	/// <summary>
	/// タブを閉じた時の処理.
	/// </summary>
	public override void ChangeCloseTab()
	{
		base.ChangeCloseTab();
	}
	//--------------------
	public void PurchaseStart()
	{
		MenuManager.OpenTapGuard(0.5f, false, null);//_tapguard
	}
	//--------------------
	public void PurchaseEnd()
	{
		m_IsCloseTapGuard = true;
	}
	//--------------------
	private void PurchaseResult()
	{
		m_PurchaseResultFlg = true;
	}
	//--------------------
	private void PurchaseResultCalc()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
		m_InitData.SetUserGold.Invoke();

		DispUpdate();
		// m_FirstFlag is false after the first response, so this reload refreshes the list rather
		// than reinitializing it.
		GetShopListApi();

		PurchaseEnd();

		PurchaseManager.PurchaseInitialize();
	}
	//--------------------
	public void PurchaseCancel()
	{
		m_PurchaseCancelFlg = true;
	}
	//--------------------
	private void PurchaseCancelCalc()
	{
		PurchaseEnd();
	}
	//--------------------
	public void PurchaseError()
	{
		m_PurchaseErrorFlg = true;
	}
	//--------------------
	private void PurchaseErrorCalc()
	{
		GetShopListApi();
		PurchaseEnd();

		PurchaseManager.PurchaseInitialize();
	}
	//--------------------
	/// <summary>
	/// 資金決済法に基づく表示.
	/// </summary>
	public void OnClickSettlement()
	{
		TorokkoSound.PlaySubmitSe();
		LineConnectManager.ShowBoardFundSettlement();
	}
	//--------------------
	/// <summary>
	/// 特定商取引.
	/// </summary>
	public void OnClickSpecifiedCommercialTransactions()
	{
		TorokkoSound.PlaySubmitSe();
		LineConnectManager.ShowBoardTransaction();
	}
	//--------------------
	/// <summary>
	/// ブラウザ起動.
	/// </summary>
	/// <param name="url">URL.</param>
	IEnumerator OpenBrowser( string url )
	{
		m_SEid = TorokkoSound.PlaySubmitSe();
		MenuManager.OpenTapGuard(0.0f, false, null);//_tapguard
		yield return	new WaitForSeconds(0.5f);
		SoundManager.StopSEDirect(m_SEid);
		Application.OpenURL( url );
		m_Coroutine = null;
		MenuManager.CloseTapGuard();
	}
	//--------------------
	/// <summary>
	/// API送信：アイテムショップリスト取得.
	/// </summary>
	void GetShopListApi()
	{
		// Closed by either OnSuccessShopList or OnErrorShopList.
		MenuManager.OpenTapGuard(0.0f, false, null);//_tapguard

		var api = new NetworkAPI_ShopList();
		api.Run(
			OnSuccessShopList,
			OnErrorShopList
		);
	}

	/// <summary>
	/// コールバック：API完了　アイテムショップリスト取得.
	/// </summary>
	/// <param name="_api"></param>
	void OnSuccessShopList(NetworkAPI_Base _api)
	{
		// The callback receives the same NetworkAPI_ShopList instance that GetShopListApi ran.
		var shopListApi = (NetworkAPI_ShopList)_api;

		m_LoadingObject.SetActive(false);
		MenuManager.CloseTapGuard();

		m_ShopList = shopListApi.m_ShopList;

		if(m_FirstFlag == true)
		{
			m_ShopListParts.Initialize(m_ShopList, 0, null, null);
		}
		else
		{
			m_ShopListParts.ListRefresh(m_ShopList);
		}

		m_FirstFlag = false;
	}

	/// <summary>
	/// コールバック：エラー
	/// </summary>
	/// <param name="_api"></param>
	void OnErrorShopList( NetworkAPI_Base _api )
	{
		MenuManager.CloseTapGuard();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(
			TextGetter.Get( "Popup_Head_Error" ),
			_api.GetResCodeMsg(),
			TextGetter.Get( "Popup_Ok" ),
			( AlertDialog alert, AlertDialog.eButton which ) => alert.Dismiss(),
			null
		);
	}
}
