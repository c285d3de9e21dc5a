using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab that lists the friend requests the player has sent; each can be withdrawn.
/// </summary>
public class FriendListRequestMenu : FriendListBaseMenu {
	[SerializeField] private GameObject m_LoadingObject;
	[SerializeField] private FriendListComponent m_FriendListParts;
	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private Scrollbar m_ScrollBar;

	/// <summary>
	/// Passed in through Initialize as a boxed object.
	/// </summary>
	public struct InitData {
		public InitData( List<FriendListData> _requestList, Action<FriendListDataArray> _apiSuccessCallback, Func<bool> _isListCreate ) : this()
		{
			this.List = _requestList;
			this.IsListCreate = _isListCreate;
		}

		public List<FriendListData> List {
			get; private set;
		}

		public Func<bool> IsListCreate {
			get; private set;
		}
	}

	private FriendListRequestMenu.InitData m_InitData;

	private List<FriendListData> m_List;

	/// <summary>
	/// Stays true until CreateList finishes.
	/// </summary>
	private bool m_IsfirstFlag = true;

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
	/// Starts the list build only on the first visit, and only when a list was supplied; later
	/// visits refresh the built list.
	/// </summary>
	public override void Initialize( object _obj ) {
		this.m_InitData = (FriendListRequestMenu.InitData) _obj;
		this.m_List = this.m_InitData.List;
		this.m_LoadingObject.SetActive( this.m_IsfirstFlag );
		if( this.m_IsfirstFlag ) {
			if( this.m_List != null ) {
				this.m_Coroutine = StartCoroutine( this.CreateList() );
			}
		} else {
			this.m_FriendListParts.ListRefresh( this.m_List, true );
		}
	}

	/// <summary>
	/// Waits until the owner reports the list can be created, keeping scrolling off until then.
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

		this.m_FriendListParts.Initialize( this.m_List , TextGetter.Get("Friend_Request_List_Nontext") , this.TapItemCallback , this.TapCallback );
		this.m_IsfirstFlag = false;
		this.m_LoadingObject.SetActive( this.m_IsfirstFlag );
	}

	/// <summary>
	/// Opens the user's profile. If a friend action was taken there, the entry is removed here.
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
							this.m_List.Remove( friendListData );
							this.m_FriendListParts.ListRefresh( this.m_List, false );
						}
				} , null );
			} );
	}

	/// <summary>
	/// Withdrawing a sent request first asks for confirmation; kind 2 is the withdraw kind, as in
	/// UserDetailView.
	/// </summary>
	private void TapCallback( object _param , bool _isDelete ) {
		var button = _param as FriendListItem;
		FriendListData friendListData = button.FriendListData;
		SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
			TextGetter.Get("Friend_Delete_Title"),
			string.Format( TextGetter.Get("Friend_RequestDelete_AlartDetail") , friendListData.FriendName ),
			TextGetter.Get("Popup_Yes"),
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
				MenuManager.OpenTapGuard();
				var api = new NetworkAPI_FriendDelete();
				api.Run( friendListData.FriendUserId, 2u,
					(NetworkAPI_Base obj) => {
						MenuManager.CloseTapGuard();
						this.m_List.Remove( friendListData );
						this.m_FriendListParts.ListRefresh( this.m_List, false );
					},
					(NetworkAPI_Base obj) => {
						MenuManager.CloseTapGuard();
						SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert( obj, delegate(AlertDialog a, AlertDialog.eButton w) { a.Dismiss(); }, null );
					} );
			},
			TextGetter.Get("Popup_No"),
			delegate(AlertDialog alert, AlertDialog.eButton which) {
				alert.Dismiss();
			},
			null,
			null
		);
	}

	/// <summary>
	/// Switching tabs stops a build still in progress; m_IsfirstFlag stays true, so the next
	/// Initialize starts the build again.
	/// </summary>
	public override void ChangeCloseTab() {
		base.ChangeCloseTab();
		if( this.m_Coroutine != null ) {
			StopCoroutine( this.m_Coroutine );
		}
	}
}
