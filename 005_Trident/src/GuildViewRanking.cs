/*
 * Popup showing the player's guild summary above a ranking list with two tabs. Ininitialize resets
 * state, fills the summary, sets the tabs for AroundMyGuild and requests the guild list with an
 * empty search string. On success the list is kept in m_GuildList, and CreateList waits until the
 * popup is active, finds the player's guild and builds the rows. Later tab taps flip
 * m_RankingType, shift and enable the tab buttons, and rebuild the list from the kept data.
 * Tapping a row opens that guild's recruit popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Menu Class of Ranking
/// </summary>
public class GuildViewRanking : BasePopupView
{
    /// <summary>
    /// Selects which ranking the list shows. GUILD has the same value as AroundMyGuild, so
    /// comparisons treat the two as one.
    /// </summary>
    public enum eRankingListType
    {
        AroundMyGuild,  ///< One's guild surrounding
        TopGuild,       ///< Top ranking guild
        GUILD = AroundMyGuild,  ///< 自分のギルドの周りの別名
    };

    /// <summary>
    /// Vertical distance, in local units, that each tab button is moved when the tab type is
    /// applied. The two tabs always move in opposite directions.
    /// </summary>
    private const int CONST_TAB_MOVE_POS_Y = 10;

    [SerializeField]
    private IconComponent	m_GuildIcon;

    [SerializeField]
    private Text m_GuildName;
    [SerializeField]
    private Text m_GuildMasterName;
    [SerializeField]
    private Text m_TodayRanking;
    [SerializeField]
    private Text m_TodayClassKind;
    [SerializeField]
    private Text m_TodayPoint;
    
    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private TorokkoButton m_TabLeft;
    [SerializeField]
    private TorokkoButton m_TabRight;

    [SerializeField]
    private GuildRankingComponent   m_ListParts;

    /// <summary>
    /// Set by the owner through SetIsClose. While CreateList is waiting for the popup to become
    /// active, a true value ends it without building the list.
    /// </summary>
    private bool m_isClosePopup;
    private bool m_isShowPopup;

    /// <summary>
    /// Created once in SetParam and released in OnDestroy. Its LoadAtlas method is handed to the
    /// icon component.
    /// </summary>
    private IconResource		m_GuildIconResource;

    /// <summary>Guild data</summary>
    private GuildData m_GuildData;
    /// <summary>Ranking guild list</summary>
    private List<GuildListData>	m_GuildList;
    /// <summary>Ranking type</summary>
    private eRankingListType	m_RankingType;

    /// <summary>
    /// Destroy 
    /// </summary>
    private void OnDestroy()
    {
        if (m_GuildIconResource != null)
        {
            m_GuildIconResource.Release();
        }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="_guildData"></param>
    public void Ininitialize(GuildData _guildData)
    {
        // Clearing m_GuildList means the SetRankibgListTab call below only sets up the tabs. The
        // list itself is built after the search response arrives.
        m_GuildData = null;
        m_GuildList = null;
        m_RankingType = eRankingListType.AroundMyGuild;            
		
        // Guild data
        SetParam(_guildData);
        // Ranking guild list tab
        SetRankibgListTab(m_RankingType);

        // Guild name search API
        GuildNameSearchApi();
    }

    /// <summary>
    /// Guild data 
    /// </summary>
    /// <param name="_guildData"></param>
    private void SetParam(GuildData _guildData)
    {
        m_GuildData = _guildData;
        //読み込み用
        if (m_GuildIconResource == null)
        {
            // The resource's callback is SetGuildIcon, so the icon is set again when the resource
            // calls back, as well as by the direct call at the end of this method.
            m_GuildIconResource = new IconResource(eAssetType.GuildIcon, SingletonMonoBehaviour<TorokkoManager>.Instance,
                SetGuildIcon, null, gameObject);
        }

        m_GuildName.text = m_GuildData.GuildName;
        m_GuildMasterName.text = m_GuildData.MasterUserName;
        m_TodayRanking.text = m_GuildData.Ranking.ToString();
        // Shows ClassKind in the class field.
        m_TodayClassKind.text = m_GuildData.ClassKind.ToString();
        m_TodayPoint.text = m_GuildData.Point.ToString();
        SetGuildIcon();
    }

    /// <summary>
    /// Create List of Ranging Guild
    /// </summary>
    /// <param name="_guildListData"></param>
    /// <returns></returns>
    private IEnumerator CreateList(List<GuildListData> _guildListData)
    {
        int index = 0;
        // Polls once per frame until the popup is active in the hierarchy. If SetIsClose(true)
        // comes first, the coroutine ends and no list is built.
        while (!gameObject.activeInHierarchy)
        {
            if (m_isClosePopup)
            {
                yield break;
            }
            yield return null;
        }

        // index becomes the position of the player's guild in the list. For example, if it is
        // third, index is 2; if it is absent, index ends equal to the list count.
        foreach (GuildListData data in _guildListData)
        {
            if(data.GuildId == SingletonMonoBehaviour<PlayerManager>.Instance.GuildId )
                break;
            index++;
        }
        m_ListParts.Initialize(
            _guildListData,
            (obj) => OnTapListItem(obj),
            (obj) => OnLongTapListItem(obj),
            m_RankingType,
            index
        );
    }

    /// <summary>
    /// Set Ranking List Tab(with the exception of initialize ,Always changes this function.)
    /// </summary>
    /// <param name="type"></param>
    private void SetRankibgListTab( eRankingListType type )
    {
        // Positions are shifted from where the tabs are now, not set absolutely. TopGuild moves
        // the left tab down 10 and the right tab up 10, and any other type does the reverse.
        if( type == eRankingListType.TopGuild)
        {
            m_TabLeft.transform.localPosition = new Vector3(m_TabLeft.transform.localPosition.x, m_TabLeft.transform.localPosition.y - CONST_TAB_MOVE_POS_Y, m_TabLeft.transform.localPosition.z );
            m_TabRight.transform.localPosition = new Vector3(m_TabRight.transform.localPosition.x, m_TabRight.transform.localPosition.y + CONST_TAB_MOVE_POS_Y, m_TabRight.transform.localPosition.z );
        }else{
            m_TabLeft.transform.localPosition  = new Vector3(m_TabLeft.transform.localPosition.x,  m_TabLeft.transform.localPosition.y + CONST_TAB_MOVE_POS_Y, m_TabLeft.transform.localPosition.z );
            m_TabRight.transform.localPosition = new Vector3(m_TabRight.transform.localPosition.x, m_TabRight.transform.localPosition.y - CONST_TAB_MOVE_POS_Y, m_TabRight.transform.localPosition.z );
        }

        // Only the tab for the other ranking is clickable: in TopGuild the left tab is enabled,
        // and in AroundMyGuild the right one.
        m_TabLeft.interactable = (type == eRankingListType.TopGuild);
        m_TabRight.interactable = (type == eRankingListType.AroundMyGuild);

        // Null until the first search succeeds. After that, each tab switch rebuilds the list from
        // the same cached data with the new m_RankingType.
        if(m_GuildList != null )
        {
            StartCoroutine( CreateList(m_GuildList));
        }
    }

    /// <summary>
    /// [API]Guild name search API
    /// </summary>
    private void GuildNameSearchApi()
    {
        // Blocks input while the request is in flight. Both the success and error handlers close
        // the guard.
        MenuManager.OpenTapGuard( 0.5f, false, null );
        NetworkAPI_GuildNameSearch GuildNameSearch = new NetworkAPI_GuildNameSearch();
        GuildNameSearch.Run(
            string.Empty,
            OnSuccessGuildNameSearch,
            OnErrorGuildSearch);
    }
    /// <summary>
    /// [API]Guild name search API success
    /// </summary>
    /// <param name="base_api"></param>
    private void OnSuccessGuildNameSearch(NetworkAPI_Base base_api)
    {
        MenuManager.CloseTapGuard();
        NetworkAPI_GuildNameSearch	_api = base_api as NetworkAPI_GuildNameSearch;

        OnSuccessGuildSearch( _api.GetGuildListData() );
    }

    /// <summary>
    /// [API]Guild name search API error
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorGuildSearch(NetworkAPI_Base api)
    {
        PopupData popupData = api.GetPopupData(true);

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            popupData.message,
            popupData.leftBtnName, (alert, which) =>
            {
                alert.Dismiss();
            },
            (obj) =>
            {
                // Only when the response carries a link for the button does the alert's second
                // callback pass it to the scene control manager.
                if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
    }
    private void OnSuccessGuildSearch(List<GuildListData> _dataList)
    {
        m_GuildList = _dataList;
        // Runs on TorokkoManager so the wait-for-active loop can start even before this popup is
        // active.
        SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine(CreateList(_dataList));
    }

    /// <summary>
    /// Tapped event
    /// </summary>
    /// <param name="param"></param>
    private void OnTapListItem(object param)
    {
        GuildRankingListItem _item = param as GuildRankingListItem;
        MenuManager.OpenPopup<GuildRecruitView>(
            (v) => v.Initialize(_item.GetGuildId(), null),
            Vector3.zero,
            0.85f,
            MenuManager.eAnimType.FadeOnly);
    }

    /// <summary>
    /// Long-tapped event
    /// </summary>
    /// <param name="param"></param>
    private void OnLongTapListItem(object param)
    {
    }

    /// <summary>
    /// Close on tutorial , Call on Button
    /// </summary>
    public override void OnClickClose()
    {
        base.OnClickClose();
    }

    /// <summary>
    /// Tab left and right tapped event
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickTab(GameObject obj)
    {
        // The tab is identified by GameObject name. A match with the left tab selects
        // AroundMyGuild, and any other name selects TopGuild.
        m_RankingType = (obj.name == m_TabLeft.gameObject.name) ? eRankingListType.AroundMyGuild : eRankingListType.TopGuild;
        
        SetRankibgListTab(m_RankingType);
    }

    /// <summary>
    /// Set Icon component
    /// </summary>
    private void SetGuildIcon()
    {
        string _icon_id = MasterGuildIcons.GetIconName ( m_GuildData.IconId );
        string _guildIconAtlasName = MasterGuildIcons.GetAtlasName();

        // When the player is this guild's master, a different Initialize overload is used, one
        // without the bool argument passed in the other branch.
        if(SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId == m_GuildData.MasterUserId )
        {
            m_GuildIcon.Initialize(_icon_id ,_guildIconAtlasName, m_GuildIconResource.LoadAtlas , null);
        }else{
            m_GuildIcon.Initialize(_icon_id ,_guildIconAtlasName, false, m_GuildIconResource.LoadAtlas , null);
        }
    }
    
    #region SCROLL
    /// <summary>
    /// Set ScrollFlag of ParentView
    /// </summary>
    /// <param name="enable"></param>
    public void SetScroll( bool enable )
    {
        m_ScrollRect.vertical = enable;
    }

    /// <summary>
    /// Set if OnClose is used
    /// </summary>
    /// <param name="enable"></param>
    public void SetIsClose( bool enable )
    {
        m_isClosePopup = enable;
    }

    /// <summary>
    /// Set if OnShow is used
    /// </summary>
    /// <param name="enable"></param>
    public void SetIsShow( bool enable )
    {
        m_isShowPopup = enable;
    }
    #endregion
}
