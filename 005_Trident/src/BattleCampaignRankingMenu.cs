/*
 * Shows a campaign ranking list with two tabs: one for rankings around the player and one for top
 * rankings. Initialize selects the player tab, lays out the tabs, scales the layout, shows the
 * list indicator and requests the ranking. Each tab tap changes m_RankingType and sends a new
 * request for that type. On success the list is built on first use and updated afterwards, and the
 * result is stored by type. The tap guard is released by a coroutine only after the base menu's in
 * and out animations finish. Tapping a row opens that user's detail popup.
 */
using UnityEngine;
using UnityUI;
using System.Collections;
using System.Collections.Generic;


public class BattleCampaignRankingMenu : BaseBattleFrontSubMenu
{
	#region CONST
	private const float CONST_DELTASIZE_X = 886f;

    private static readonly Vector3 CONST_MY_RANKING_NOT_SELECT_POS = new Vector3( -152.0f, 0.0f , 0.0f );
    private static readonly Vector3 CONST_MY_RANKING_SELECT_POS = new Vector3( -152.0f, -14.0f , 0.0f );

    private static readonly Vector3 CONST_TOP_RANKING_NOT_SELECT_POS = new Vector3( 152.0f, 0.0f , 0.0f );
    private static readonly Vector3 CONST_TOP_RANKING_SELECT_POS = new Vector3( 152.0f, -14.0f , 0.0f );
	#endregion //CONST
   
	/// <summary>
	/// IN and GUILD have the same value as myRanking, 0, so a comparison with myRanking also
	/// matches them.
	/// </summary>
	public enum eBattleCampaignRankingListType : int
    {
		myRanking  = 0,
		topRanking = 1,
		// 自分の周り(自動で自分の位置へスクロールする)の別名
		IN = myRanking,
		GUILD = myRanking,
	}

	#region Serialize
	[SerializeField]
	private GameObject m_objParent;

	[SerializeField]
    private BattleCampaignRankingListComponent m_ListComponent;

	[SerializeField]
	private GameObject	m_MyListTitle;

	[SerializeField]
	private GameObject	m_TopListTitle;

	[SerializeField]
	private GameObject m_TabParent;

    [SerializeField]
    private GameObject  m_TabLeftParent;

    [SerializeField]
    private TorokkoButton  m_TabLeft;

    [SerializeField]
    private GameObject  m_TabRightParent;

    [SerializeField]
    private TorokkoButton  m_TabRight;

	[SerializeField]
	private RectTransform		m_ItemRect;
	
	#endregion //Serialize

	#region var

    private BattleCampaignData          m_CampaignData          = null;

    /// <summary>
    /// Read when a request is sent, when its reply arrives and when the list is built. All three
    /// uses must see the same value for the reply to land in the right list.
    /// </summary>
    private eBattleCampaignRankingListType         m_RankingType              = eBattleCampaignRankingListType.myRanking;

    private List<BattleCampaignRankingData> m_MyRankingList = null;
    private List<BattleCampaignRankingData> m_TopRankingList = null;

	#endregion //var

    #region base method
    public override void Initialize( BattleFrontTopMenu _navi, object _obj )
    {
		//初期化
        m_RankingType      = eBattleCampaignRankingListType.myRanking;

        SetRankibgListTab( m_RankingType );
        ResolutionChange();

        m_CampaignData = _obj as BattleCampaignData;

        m_ListComponent.ShowIndicator();

		BattleCampaignRankingAPI();
	}
	#endregion //base method
	
	#region コールバック
    private void CreateList( List<BattleCampaignRankingData> _datalist )
    {
        if( !m_ListComponent.IsInit )
        {
            m_ListComponent.Initialize( _datalist, m_RankingType, OnTapListItemCallback );
        }
        else 
        {
            m_ListComponent.ListUpdate( _datalist, m_RankingType );
        }
    }

    /// <summary>
    /// For myRanking, the left tab sits at y 0 and the right tab at y -14; topRanking swaps them.
    /// The current tab's button is made non-interactable, so only the other tab can be tapped.
    /// </summary>
    private void SetRankibgListTab( eBattleCampaignRankingListType type )
    {
        if( type == eBattleCampaignRankingListType.myRanking )
        {
            m_TabLeftParent.transform.localPosition   = CONST_MY_RANKING_NOT_SELECT_POS;
            m_TabRightParent.transform.localPosition  = CONST_TOP_RANKING_SELECT_POS;
        }
        else
        {
            m_TabLeftParent.transform.localPosition   = CONST_MY_RANKING_SELECT_POS;
            m_TabRightParent.transform.localPosition  = CONST_TOP_RANKING_NOT_SELECT_POS;
        }

        m_TabLeft.interactable  = type == eBattleCampaignRankingListType.topRanking;
        m_TabRight.interactable = type == eBattleCampaignRankingListType.myRanking;

        m_MyListTitle.SetActive( type == eBattleCampaignRankingListType.myRanking );
        m_TopListTitle.SetActive( type == eBattleCampaignRankingListType.topRanking );
    }

    /// <summary>
    /// Uses the same width ratio, capped at 1, as the pre-result menu. It also scales the row
    /// height. For example, a scale of 0.8 gives rows 110 × 0.8 = 88 high.
    /// </summary>
    private void ResolutionChange()
    {
        RectTransform menu = m_objParent.GetRectTransform();
        RectTransform tabParent = m_TabParent.GetRectTransform();
        RectTransform canvasRt = GetRectTransform();
   
        float scale = canvasRt.rect.size.x / CONST_DELTASIZE_X;

        if( scale > 1.0f )
        {
            scale = 1.0f;
        }

        menu.localScale  = new Vector3( scale, scale, 1.0f );
        tabParent.localScale  = new Vector3( scale, scale, 1.0f );

        m_ItemRect.SetHeight( 110.0f * scale );
    }
    #endregion //コールバック

    #region API

    private void BattleCampaignRankingAPI()
    {
        MenuManager.OpenTapGuard( 0, false );
        NetworkAPI_BattleCampaignRanking api = new NetworkAPI_BattleCampaignRanking();
        // m_CampaignData comes from a cast in Initialize. If that cast fails it is null, and this
        // access throws.
        api.Run( m_CampaignData.BattleCampaignId, m_RankingType, OnCampaignRankingListSuccessCallback, OnCampaignRankingListErrorCallback );
    }

    private void OnCampaignRankingListSuccessCallback( NetworkAPI_BaseType<BattleCampaignRankingDataArray> api )
    {
        // If the menu was closed before the reply, the result is dropped and the tap guard is
        // closed here.
        if( !gameObject.activeInHierarchy ) { MenuManager.CloseTapGuard(); return; }

        // StartCoroutine needs an active GameObject, which is why the inactivity check above must
        // come first. The coroutine closes the tap guard once no animation is running.
        StartCoroutine( WaitAnimation() );
        
        BattleCampaignRankingDataArray res = api.Response;

        // The response goes into the list matching the current type, not the type that was
        // requested.
        if( m_RankingType == eBattleCampaignRankingListType.myRanking )
        {
            m_MyRankingList = res.BattleCampaignRankingList;
        }
        else
        {
            m_TopRankingList = res.BattleCampaignRankingList;
        }

        CreateList( res.BattleCampaignRankingList );
    }

    private void OnCampaignRankingListErrorCallback( NetworkAPI_BaseType<BattleCampaignRankingDataArray> api )
    {
        // When active, the guard is closed by the coroutine after animations. When inactive, a
        // coroutine cannot start, so the guard is closed at once.
        if( gameObject.activeInHierarchy ) { StartCoroutine( WaitAnimation() ); }
        else { MenuManager.CloseTapGuard(); }
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert( api, ( AlertDialog alert, AlertDialog.eButton which ) =>
        {
            alert.Dismiss();
        }, delegate ( Dialog d )
        {
            PopupData popup_data = api.GetPopupData();
            if ( popup_data != null && !string.IsNullOrEmpty( popup_data.leftBtnUrl ) )
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popup_data.leftBtnUrl );
            }
        } );
    }
    #endregion //API

    #region BUTTON

    /// <summary>
    /// Picks the tab by comparing GameObject names. The two tab objects therefore need different
    /// names, and any name other than the left tab's selects topRanking. Every switch fetches the
    /// list again from the server.
    /// </summary>
    public void OnClickButton( GameObject obj )
    {
        m_RankingType = obj.name == m_TabLeft.gameObject.name ? eBattleCampaignRankingListType.myRanking : eBattleCampaignRankingListType.topRanking;

        SetRankibgListTab( m_RankingType );
        
        BattleCampaignRankingAPI();
    }

    #endregion //BUTTON

    private void OnTapListItemCallback( object param )
    {
        // Casts the parameter to a list item, so it depends on the list passing its item objects
        // to this callback.
        BattleCampaignRankingListItem item = param as BattleCampaignRankingListItem;
        
		MenuManager.OpenPopup<UserDetailView>( delegate( UserDetailView v )
		{ 
			v.Initialize( item.UserId, false, UserDetailView.eUserDetailType.Information, null );
		}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly );
    }

	/// <summary>
	/// Checks both animation flags once per frame and releases the tap guard only when both are
	/// false.
	/// </summary>
	private IEnumerator WaitAnimation()
	{
		while( m_IsBCInAnimation || m_IsBCOutAnimation ){ yield return null; }

		MenuManager.CloseTapGuard();
	}

}
