using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab that lists the player's friends; tapping one opens the profile.
/// </summary>
public class FriendListMenu : FriendListBaseMenu {
	[SerializeField] private GameObject m_LoadingObject;
	[SerializeField] private FriendListComponent m_FriendListParts;
	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private Scrollbar m_ScrollBar;

	/// <summary>
	/// Text key shown when the list is empty.
	/// </summary>
	protected virtual string NontextKey { get { return "Friend_List_Nontext"; } }

	/// <summary>
	/// Passed in through Initialize as a boxed object.
	/// </summary>
	public struct InitData {
		private Action<bool> FriendCountCallback;

		public InitData( List<FriendListData> _friendList, Action<FriendListDataArray> _apiSuccessCallback, Func<bool> _isListCreate, Action<bool> _friendCountCallback ) : this()
		{
			this.List = _friendList;
			this.IsListCreate = _isListCreate;
			this.FriendCountCallback = _friendCountCallback;
		}

		public List<FriendListData> List {
			get; private set;
		}

		public Func<bool> IsListCreate {
			get; private set;
		}

		/// <summary>
		/// Tells the owner that one friend was removed; does nothing when no callback was given.
		/// </summary>
		public void RemoveFriendCount()
		{
			if( this.FriendCountCallback != null ) {
				this.FriendCountCallback( false );
			}
		}
	}

	private FriendListMenu.InitData m_InitData;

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
		this.m_InitData = (FriendListMenu.InitData) _obj;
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

		this.m_FriendListParts.Initialize( this.m_List , TextGetter.Get( this.NontextKey ) , this.TapItemCallback , null );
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
							this.m_InitData.RemoveFriendCount();
						}
				} , null );
			} );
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
