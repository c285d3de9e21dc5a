/*
 * Fills a scrollable guild ranking list once its GameObject becomes active. Init stores the tap
 * callback and starts CreateList on the shared TorokkoManager runner. CreateList polls each frame
 * while the object is inactive and gives up if SetIsClose(true) arrives first. It then initializes
 * the list in AroundMyGuild mode with start index 0. Tapped rows are forwarded to the stored
 * callback, and long taps do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildRankingListMenu : MonoBehaviour
{
    [SerializeField]
    private ScrollRect m_ScrollRect;
    [SerializeField]
    private GuildRankingComponent m_ListParts;

    private System.Action < object > m_OnListItemTapCallback;

    private bool m_isClosePopup;
    private bool m_isShowPopup;

    public void InitParam()
    {
        m_isClosePopup = false;
        m_isShowPopup = false;
    }

    public void Init( List<GuildListData> _guildListData ,string _searchNoneText , System.Action<object> _onListItemTapCallback)
    {
        m_OnListItemTapCallback = _onListItemTapCallback;
        // Started on TorokkoManager rather than on this component, so the coroutine can run while
        // this object is still inactive.
        SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( CreateList( _guildListData, _searchNoneText ));
    }

    private IEnumerator CreateList(List<GuildListData> _guildListData, string _searchNoneText)
    {
        while( !gameObject.activeInHierarchy )
        {
            if( m_isClosePopup ){
                yield break;
            }
            yield return null;
        }

        m_ListParts.Initialize(
            _guildListData,
            (obj) => OnTapListItem( obj ),
            (obj) => OnLongTapListItem( obj ),
            GuildViewRanking.eRankingListType.AroundMyGuild,
            0
            );

        while( !m_isShowPopup )
        {
            yield return null;
        }
    }

    private void OnTapListItem(object param)
    {
        if( m_OnListItemTapCallback != null  )
        {
            m_OnListItemTapCallback ( param );
        }
    }

    private void OnLongTapListItem(object param)
    {
    }

    public void SetScroll( bool enable )
    {
        m_ScrollRect.vertical = enable;
    }

    public void SetIsClose( bool enable )
    {
        m_isClosePopup = enable;
    }

    public void SetIsShow( bool enable )
    {
        m_isShowPopup = enable;
    }
}
