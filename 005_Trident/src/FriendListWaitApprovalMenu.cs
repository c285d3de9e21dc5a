/*
 * Shows the friend requests that wait for the player's approval and lets the player approve or
 * reject each one, with a confirm alert before each network call. Initialize takes an InitData
 * holding the pending list, a callback that is passed each fetched response, a gate function that
 * the first build waits on, and a callback that reports a new friend. The first build runs in the
 * CreateList coroutine. m_IsfirstFlag stays true until that build is done, and later fetches
 * refresh the list component instead. All paths share m_WaitApprovalList: an approval, a
 * rejection, a detail-view action or one error code removes the entry and refreshes the view, and
 * a successful approval also refetches the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendListWaitApprovalMenu : FriendListBaseMenu {
	[SerializeField] private GameObject m_LoadingObject;
	[SerializeField] private FriendListComponent m_FriendListParts;
	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private Scrollbar m_ScrollBar;

	public struct InitData {
		/// <summary>
		/// Only AddFriendCount reads this, and it always passes true; when it is null nobody is
		/// told.
		/// </summary>
		private Action<bool> FriendCountCallback;

		/// <summary>
		/// Chaining to this() zero-fills the struct first, which older C# requires before a struct
		/// constructor may assign auto-implemented properties.
		/// </summary>
		public InitData( List<FriendListData> _waitApprovalList, Action<FriendListDataArray> _apiSuccessCallback, Func<bool> _isListCreate, Action<bool> _friendCountCallback ) : this()
		{
			this.WaitApprovalList = _waitApprovalList;
			this.ApiSuccessCallback = _apiSuccessCallback;
			this.IsListCreate = _isListCreate;

			this.FriendCountCallback = _friendCountCallback;
		}

		public List<FriendListData> WaitApprovalList
		{
			get; private set;
		}

		public Action<FriendListDataArray> ApiSuccessCallback
		{
			get; private set;
		}

		/// <summary>
		/// CreateList polls this once per frame and builds only after it returns true; when it is
		/// null the build does not wait.
		/// </summary>
		public Func<bool> IsListCreate {
			get; private set;
		}
		
		public void AddFriendCount()
		{
			if( this.FriendCountCallback != null ) {
				this.FriendCountCallback( true );
			}
		}
	}


	/// <summary>
	/// Before Initialize this is the default struct, whose delegates are null, so the null checks
	/// skip every callback.
	/// </summary>
	private FriendListWaitApprovalMenu.InitData m_InitData;

	/// <summary>
	/// This is the same List object the caller put in InitData, so the Clear and Remove calls below
	/// also change the caller's list.
	/// </summary>
	List<FriendListData>	m_WaitApprovalList;

	private bool m_IsfirstFlag = true;

	/// <summary>
	/// This is not reset when CreateList finishes; only ChangeCloseTab clears it.
	/// </summary>
	private Coroutine m_Coroutine = null;


	protected override void OnAwake()
	{

	}

	protected override void OnDestroyMenu() {
		if( this.m_Coroutine != null ) {
			StopCoroutine( this.m_Coroutine );
		}
	}

	/// <summary>
	/// The unboxing cast throws if _obj is not an InitData. Calling this again after the first
	/// build only rebinds the data. With a null list no build starts here; a later successful fetch
	/// creates the list and starts the build.
	/// </summary>
	public override void Initialize( object _obj ) {
		this.m_InitData = (FriendListWaitApprovalMenu.InitData) _obj;
		this.m_WaitApprovalList = this.m_InitData.WaitApprovalList;
		this.m_LoadingObject.SetActive( this.m_IsfirstFlag );
		if( this.m_IsfirstFlag && this.m_WaitApprovalList != null ) {
			this.m_Coroutine = StartCoroutine( this.CreateList() );
		}
	}

	public void GetFriendList(){
		var api = new NetworkAPI_FriendList();
		api.Run(
			this.OnSuccessGetFriendList,this.OnErrorGetFriendList
		);
	}

	/// <summary>
	/// Results that arrive after the menu has closed are ignored. The contents are replaced in
	/// place rather than by a new list, so the view and the caller keep seeing the same object.
	/// </summary>
	private void OnSuccessGetFriendList( NetworkAPI_BaseType<FriendListDataArray> _baseApi ) {
		if( this.IsClose ) {
			return;
		}
		if( this.m_WaitApprovalList != null ) {
			this.m_WaitApprovalList.Clear();
		} else {
			this.m_WaitApprovalList = new List<FriendListData>();
		}
		var friendArray = _baseApi.Response;
		List<FriendListData>	waitApprovalList = friendArray.WaitApprovalList;
		for( int i = 0 ; waitApprovalList.Count > i ; i++ ) {
			FriendListData data = waitApprovalList[ i ];
			this.m_WaitApprovalList.Add( data );
		}
		// Once the first build is done the view is only refreshed. Before that, a running
		// CreateList will read this same list when its gate opens, so nothing more is needed; a
		// new build starts only if none is running.
		if( this.m_IsfirstFlag == false ) {
			this.m_FriendListParts.ListRefresh( this.m_WaitApprovalList, true );
		}else if( this.m_Coroutine == null ) {
			this.m_Coroutine = StartCoroutine( this.CreateList() );
		}

		if( this.m_InitData.ApiSuccessCallback != null ) {
			this.m_InitData.ApiSuccessCallback( _baseApi.Response );
		}
	}

	/// <summary>
	/// Popup data is read before the alert opens, so the dialog delegate uses the values from this
	/// response and moves to leftBtnUrl only when it is non-empty.
	/// </summary>
	private void OnErrorGetFriendList( NetworkAPI_BaseType<FriendListDataArray> _baseApi ) {
		if( this.IsClose ) {
			return;
		}
		var popupData = _baseApi.GetPopupData();
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
			_baseApi,
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
			},
			delegate(Dialog d) {
				if( popupData != null && string.IsNullOrEmpty( popupData.leftBtnUrl ) == false )
				{
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );
				}
			}
		);
	}

	/// <summary>
	/// The tap guard stays open until the success or error handler closes it. The lambdas capture
	/// api and _friendData so each handler knows which entry the call was for.
	/// </summary>
	private void FriendApprovalApi( FriendListData _friendData ){
		MenuManager.OpenTapGuard();
		var api = new NetworkAPI_FriendApproval();
		api.Run(
			_friendData.FriendUserId ,
			(NetworkAPI_Base obj) => {
				this.OnSuccessFriendApprovalExection( api , _friendData);
			},(NetworkAPI_Base obj) => {
				this.OnErrorApi( api , _friendData);
			}
		);
	}

	/// <summary>
	/// A rejection goes through the delete API; like approval, it keeps input blocked until a
	/// handler runs.
	/// </summary>
	private void FriendDeleteApi( FriendListData _friendData ){
		MenuManager.OpenTapGuard();
		var api = new NetworkAPI_FriendDelete();
		api.Run( 
			_friendData.FriendUserId,
			2u,
			(NetworkAPI_Base obj) => {
				this.OnSuccessFriendDelete( api , _friendData);
			},(NetworkAPI_Base obj) => {
				this.OnErrorApi( api , _friendData);
			}
		);
	}

	/// <summary>
	/// While the gate is false, scrolling stays disabled and the scrollbar hidden, checked once
	/// each frame. After that the component gets the shared list, the empty-list text and both tap
	/// handlers, and the loading indicator is hidden as the flag clears.
	/// </summary>
	private IEnumerator CreateList() {
		if( this.m_InitData.IsListCreate != null ) {
			while( this.m_InitData.IsListCreate() == false ) {
				this.m_ScrollRect.enabled		   = false;
				this.m_ScrollBar.gameObject.SetActive( false );
				yield return null;
			}
		}

		this.m_ScrollRect.enabled		   = true;

		this.m_FriendListParts.Initialize( this.m_WaitApprovalList , TextGetter.Get("Friend_Waitapproval_List_Nontext") ,this.TapItemCallback , this.TapCallback );
		this.m_IsfirstFlag = false;
		this.m_LoadingObject.SetActive( this.m_IsfirstFlag );
	}

	/// <summary>
	/// Opens the user detail popup for the tapped row. When the detail view reports a friend
	/// action, the row is dropped locally; only an approval there also bumps the friend count
	/// through InitData.
	/// </summary>
	private void TapItemCallback( object _param ) {
		var button = _param as FriendListItem;
		FriendListData friendListData = button.FriendListData;
		MenuManager.OpenPopup<UserDetailView>( ( UserDetailView v ) => 
			{
				v.Initialize( friendListData.FriendUserId , false , UserDetailView.eUserDetailType.Information ,
				(obj) => {
						UserDetailView detail = obj as UserDetailView;
						if( detail.IsFriendAction() ) {
							this.m_WaitApprovalList.Remove( friendListData );
							this.m_FriendListParts.ListRefresh( this.m_WaitApprovalList, false );
							if( detail.IsAprovalFriend() ) {
								this.m_InitData.AddFriendCount();
							}
						}
				} , null );
			} );
	}

	/// <summary>
	/// approval true leads to an approve confirm and FriendApprovalApi, false to a reject confirm
	/// and FriendDeleteApi; No only closes the alert.
	/// </summary>
	private void TapCallback( object _param , bool approval ) {
		var button = _param as FriendListItem;
		FriendListData friendListData		= button.FriendListData;
		if( approval ) {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("Friend_Approval_Title"),
				string.Format( TextGetter.Get("Friend_Approval_AlartDetail") , friendListData.FriendName ),
				TextGetter.Get("Popup_Yes"),
				delegate(AlertDialog alert, AlertDialog.eButton which) {
					alert.Dismiss();
					this.FriendApprovalApi( friendListData );
				},
				TextGetter.Get("Popup_No"),
				delegate(AlertDialog alert, AlertDialog.eButton which) {
					alert.Dismiss();
				},
				null,
				null
			);
		} else {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				TextGetter.Get("Friend_Approval_Title"),
				string.Format( TextGetter.Get("Friend_Reject_AlartDetail") , friendListData.FriendName ),
				TextGetter.Get("Popup_Yes"),
				delegate(AlertDialog alert, AlertDialog.eButton which) {
					alert.Dismiss();
					this.FriendDeleteApi( friendListData );
				},
				TextGetter.Get("Popup_No"),
				delegate(AlertDialog alert, AlertDialog.eButton which) {
					alert.Dismiss();
				},
				null,
				null
			);
		}
	}

	/// <summary>
	/// The entry is removed and the view refreshed at once. The refetch then replaces the list
	/// again, and its success handler passes the fresh response to ApiSuccessCallback.
	/// </summary>
	private void OnSuccessFriendApprovalExection(NetworkAPI_Base api, FriendListData _friendData ){
		MenuManager.CloseTapGuard();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Friend_Approval_Title"),
			string.Format( TextGetter.Get("Friend_Approval_AlartDetailSuccess") , _friendData.FriendName ),
			TextGetter.Get("Popup_Ok"),
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
			},
			null );

		this.m_WaitApprovalList.Remove( _friendData );
		this.m_FriendListParts.ListRefresh( this.m_WaitApprovalList, false );
		this.GetFriendList();
	}

	/// <summary>
	/// Unlike approval, a rejection does no refetch; only the local list changes.
	/// </summary>
	private void OnSuccessFriendDelete(NetworkAPI_Base api, FriendListData _friendData ){
		MenuManager.CloseTapGuard();

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Friend_Delete_Title"),
			string.Format( TextGetter.Get("Friend_Reject_AlartDetailSuccess") , _friendData.FriendName ),
			TextGetter.Get("Popup_Ok"),
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
			},
			null );

		this.m_WaitApprovalList.Remove( _friendData );
		this.m_FriendListParts.ListRefresh( this.m_WaitApprovalList, false );
	}
	
	/// <summary>
	/// The button label comes from the popup data's leftBtnName when it is present, else the
	/// default OK text. Only the FriendRequestDelete response code drops the entry locally, when
	/// the alert is dismissed; other errors leave the list as it is.
	/// </summary>
	private void OnErrorApi(NetworkAPI_Base _baseApi , FriendListData _friendData )
	{
		MenuManager.CloseTapGuard();

		string leftBtnName = string.Empty;
		if( _baseApi != null && _baseApi.GetPopupData( true ) != null && string.IsNullOrEmpty(_baseApi.GetPopupData( true ).leftBtnName) == false){
			leftBtnName = _baseApi.GetPopupData( true ).leftBtnName;
		}else{
			leftBtnName = TextGetter.Get("Popup_Ok");
		}

		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Popup_Head_Error"),
			_baseApi.GetResCodeMsg(),
			leftBtnName,
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
				if( _baseApi.responce.ApiResponseCode == (int)ResponseData.eApiResponseCode.FriendRequestDelete ) { 
					this.m_WaitApprovalList.Remove( _friendData );
					this.m_FriendListParts.ListRefresh( this.m_WaitApprovalList, false );
				}
			},
			null );
	}

	/// <summary>
	/// Clearing the handle lets a later successful fetch start a new first build, because
	/// m_IsfirstFlag is still true if the build was cut short.
	/// </summary>
	public override void ChangeCloseTab() {
		base.ChangeCloseTab();
		if( this.m_Coroutine != null ) {
			StopCoroutine( this.m_Coroutine );
			this.m_Coroutine = null;
		}
	}
}
