using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_ANDROID
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
#endif//UNITY_ANDROID

/// <summary>
/// ショップのルビーメニュー.
/// </summary>
public class ShopRubyMenu : ShopListBaseMenu
{
	/// <summary>
	/// Initialize()で入ってくる値を使いやすい形に.
	/// </summary>
	public struct InitData
	{
		private Action m_SetUserRuby;

		public InitData( Action _setUserRuby )
		{
			this.m_SetUserRuby = _setUserRuby;
		}
		// ===============================================
		// public
		/// <summary>所持ルビー更新</summary>
		public Action SetUserRuby { get { return this.m_SetUserRuby; } }
	}
	/// <summary>ローディングオブジェクト.</summary>
	[SerializeField] GameObject m_LoadingObject;
	/// <summary>リストビューのパーツ</summary>
	[SerializeField] ShopListComponent m_ShopListParts;
	/// <summary>Initializeで入ってきた情報.</summary>
	private ShopRubyMenu.InitData m_InitData;
	/// <summary>ダイヤ一覧</summary>
	private List<ShopData> m_ShopList;
	/// <summary>SE再生のためのID.</summary>
	private uint m_SEid;
	/// <summary>ブラウザに移動する時にスリープしてしまうのでそれまで止めとくためのコルーチン.</summary>
	private Coroutine m_Coroutine = null;
	/// <summary>商品購入後のタップガードを閉じるフラグ</summary>
	private bool m_IsCloseTapGuard;
	/// <summary>初回起動かどうか</summary>
	private bool m_FirstFlag;
	/// <summary>商品購入後処理フラグ</summary>
	private bool m_PurchaseResultFlg;
	/// <summary>商品購入キャンセルフラグ</summary>
	private bool m_PurchaseCancelFlg;
	/// <summary>商品購入エラーフラグ</summary>
	private bool m_PurchaseErrorFlg;

//  ===============================================
//	overrides

	/// <summary>Awake()</summary>
	protected override void OnAwake ()
	{
		PurchaseManager.eventPurchaseStart += PurchaseStart;
		PurchaseManager.eventPurchaseEnd += PurchaseEnd;
		PurchaseManager.eventPurchaseResult += PurchaseResult;
		PurchaseManager.eventPurchaseCancel += PurchaseCancel;
		PurchaseManager.eventPurchaseError += PurchaseError;
		PurchaseManager.PurchaseInitialize();
		//
		m_PurchaseResultFlg = false;
		m_PurchaseCancelFlg = false;
		m_PurchaseErrorFlg = false;
	}

	/// <summary>Update()</summary>
	void Update()
	{
		if( m_IsCloseTapGuard )
		{
			m_IsCloseTapGuard = false;
			MenuManager.CloseTapGuard();
		}
		if( m_PurchaseResultFlg )
		{
			PurchaseResultCalc();
			m_PurchaseResultFlg = false;
		}
		if( m_PurchaseCancelFlg )
		{
			PurchaseCancelCalc();
			m_PurchaseCancelFlg = false;
		}
		if( m_PurchaseErrorFlg )
		{
			PurchaseErrorCalc();
			m_PurchaseErrorFlg = false;
		}
	}

	/// <summary>この画面が閉じるよりも前に呼ばれる.</summary>
	protected override void OnDestroyMenu()
	{
		PurchaseManager.eventPurchaseStart -= PurchaseStart;
		PurchaseManager.eventPurchaseEnd -= PurchaseEnd;
		PurchaseManager.eventPurchaseResult -= PurchaseResult;
		PurchaseManager.eventPurchaseCancel -= PurchaseCancel;
		PurchaseManager.eventPurchaseError -= PurchaseError;
	}


// ===============================================
// public

	/// <summary>ダイヤリスト取得</summary>
	public override void Initialize (object _obj)
	{
		m_InitData = (ShopRubyMenu.InitData)_obj;
		if( null == m_ShopList )
		{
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
	/// <summary>
	/// 画面に反映させたいもの全部更新.
	/// </summary>
	private void DispUpdate()
	{
	}

	/// <summary>タブオープン時.</summary>
	public override void ChangeOpenTab()
	{
		base.ChangeOpenTab();
	}
	/// <summary>タブクローズ時.</summary>
	public override void ChangeCloseTab()
	{
		base.ChangeCloseTab();
	}

	/// <summary>商品購入開始時.</summary>
	public void PurchaseStart()
	{
		MenuManager.OpenTapGuard( 0.5f, false, null  );
	}

	/// <summary>商品購入終了時.</summary>
	public void PurchaseEnd()
	{
		m_IsCloseTapGuard = true;
	}
	/// <summary>商品購入後処理.</summary>
	private void PurchaseResult()
	{
		m_PurchaseResultFlg = true;
	}
	/// <summary>商品購入後処理.</summary>
	private void PurchaseResultCalc()
	{
		//ユーザー情報更新
		MenuManager.Instance.UpdateHeaderData();
		m_InitData.SetUserRuby();
		DispUpdate();
		GetShopListApi();
		PurchaseEnd();
		PurchaseManager.PurchaseInitialize();
	}
	/// <summary>商品購入キャンセル時.</summary>
	public void PurchaseCancel()
	{
		m_PurchaseCancelFlg = true;
	}
	/// <summary>商品購入キャンセル時.</summary>
	private void PurchaseCancelCalc()
	{
		PurchaseEnd();
	}
	/// <summary>商品購入エラー時.</summary>
	public void PurchaseError()
	{
		m_PurchaseErrorFlg = true;
	}
	/// <summary>商品購入エラー時.</summary>
	private void PurchaseErrorCalc()
	{
		GetShopListApi();
		PurchaseEnd();
		PurchaseManager.PurchaseInitialize();
	}

	// ===============================================
	// ボタンイベント
	/// <summary>
	/// 決済運用会社へリンク.
	/// </summary>
	public void OnClickSettlement()
	{
		TorokkoSound.PlaySubmitSe();
		LineConnectManager.ShowBoardFundSettlement();
	}
	/// <summary>
	/// 特商法.
	/// </summary>
	public void OnClickSpecifiedCommercialTransactions()
	{
		TorokkoSound.PlaySubmitSe();
		LineConnectManager.ShowBoardTransaction();
	}

	/// <summary>ブラウザ開く.</summary>
	private IEnumerator OpenBrowser( string url )
	{
		m_SEid = TorokkoSound.PlaySubmitSe();
		MenuManager.OpenTapGuard(0.0f, false, null);
		//すぐ開くとSE聞かないので待ってから開く
		yield return new WaitForSeconds(0.5f);
		SoundManager.StopSEDirect( m_SEid );
		Application.OpenURL(url);
		m_Coroutine = null;
		MenuManager.CloseTapGuard();

	}

// ===============================================
// private

	/// <summary>ショップ情報取得</summary>
	private void GetShopListApi()
	{
		MenuManager.OpenTapGuard(0.0f, false, null);
		NetworkAPI_RubyShopList a_api = new NetworkAPI_RubyShopList();
		a_api.Run( OnSuccessShopList, OnErrorShopList );
	}

	/// <summary>ショップ情報取得成功.</summary>
	private void OnSuccessShopList( NetworkAPI_Base api )
	{
		NetworkAPI_RubyShopList cur_api = (NetworkAPI_RubyShopList) api;
		m_LoadingObject.SetActive( false );
		MenuManager.CloseTapGuard();
		// ショップ一覧の受け取り
		m_ShopList = cur_api.m_ShopList;
		if( m_FirstFlag )
		{
			m_ShopListParts.Initialize( m_ShopList );			
		}
		else
		{
			m_ShopListParts.ListRefresh( m_ShopList );
		}
		m_FirstFlag = false;
	}

	/// <summary>ショップ情報取得エラー.</summary>
	private void OnErrorShopList( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		//エラーで閉じる
		MenuManager.Instance.OpenSystemAlert( TextGetter.Get( "Popup_Head_Error" ), api.GetResCodeMsg(), TextGetter.Get( "Popup_Ok" ), ( AlertDialog alert, AlertDialog.eButton which ) => {
			alert.Dismiss();
		}, null );
	}
}
