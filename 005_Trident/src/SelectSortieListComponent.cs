/*
 * Lists the sortable courses of a dungeon in a recycling ListView and scrolls to a given map.
 * Initialize or ListRefresh takes a list of SortieData, sorts it in place with SortMap, and sizes
 * the view. The view then asks OnUpdateItem to fill each visible row as either a guerrilla map or
 * a user map. ScrollItemGetSortieListItem scrolls to a map id and returns the active row showing
 * it, if any.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SelectSortieListComponent : MonoBehaviour, ListView.IListController
{
    private const int CREATE_MAP_LIST_COUNT = 10;

    [SerializeField] private ListView m_ListView = null;
    [SerializeField] private GameObject m_NoneList = null;

    private DungeonDetailView m_Owner;

    private List<SortieData> m_CurrentSortieDataList;

    /// <summary>
    /// Wraps a map and records once, at construction, whether it is a guerrilla map; GuerrilaMap
    /// and UserMap return null for the other type.
    /// </summary>
    public class SortieData
    {
        private BaseMapData m_MapData;
        public SortieData(BaseMapData mapData)
        {
            m_MapData = mapData;
            this.IsGuerrilla = m_MapData is GuerrillaMapData;
        }

        public bool IsGuerrilla
        {
            get; private set;
        }
        public GuerrillaMapData GuerrilaMap
        {
            get { return m_MapData as GuerrillaMapData; }
        }
        public UserMapData UserMap
        {
            get { return m_MapData as UserMapData; }
        }
        public BaseMapData BaseMap
        {
            get { return m_MapData; }
        }
    }

    public void Initialize(List<SortieData> _list, DungeonDetailView _owner)
    {
        // List.Sort works in place, so the caller's list object is reordered too.
        m_CurrentSortieDataList = _list;
        m_CurrentSortieDataList.Sort(SortMap);

        m_NoneList.SetActive(_list.Count <= 0);

        m_Owner = _owner;

        // The owner is stored before the view initialises, since OnInitItem passes it to every
        // row.
        m_ListView.Initialize(this, m_CurrentSortieDataList.Count, CREATE_MAP_LIST_COUNT, 0f, false);
    }

    public void Refresh()
    {
        m_ListView.Refresh(m_CurrentSortieDataList.Count, false);
    }

    public void ListRefresh(List<SortieData> _list)
    {
        m_CurrentSortieDataList = _list;
        m_CurrentSortieDataList.Sort(SortMap);

        m_ListView.Refresh(m_CurrentSortieDataList.Count, true);
    }

    private int SortMap(SortieData mapA, SortieData mapB)
    {
        // Unlocked maps sort before locked ones; the lock test uses the player's trophy count for
        // the map's difficulty and the player's difficulty.
        bool lockedA = mapA.BaseMap.IsLocked(SingletonMonoBehaviour<PlayerManager>.Instance.myData.GetTrophyCount((eDifficulty)mapA.UserMap.mstMapData.difficulty), SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty);
        if (lockedA != mapB.BaseMap.IsLocked(SingletonMonoBehaviour<PlayerManager>.Instance.myData.GetTrophyCount((eDifficulty)mapB.UserMap.mstMapData.difficulty), SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty))
        {
            return mapA.BaseMap.IsLocked(SingletonMonoBehaviour<PlayerManager>.Instance.myData.GetTrophyCount((eDifficulty)mapA.UserMap.mstMapData.difficulty), SingletonMonoBehaviour<PlayerManager>.Instance.myData.difficulty) ? 1 : -1;
        }

        // Within a lock state, unlocked maps list the highest difficulty first and locked maps the
        // lowest first. For unlocked maps of difficulty 3 and 1, −1 × (3 − 1) = −2 puts 3 first.
        int sortOffset = lockedA ? 1 : -1;

        if (mapA.BaseMap.mstMapData.difficulty != mapB.BaseMap.mstMapData.difficulty)
        {
            return sortOffset * (int)(mapA.BaseMap.mstMapData.difficulty - mapB.BaseMap.mstMapData.difficulty);
        }

        // On equal difficulty, a higher sortNo comes first.
        return mapB.BaseMap.mstMapData.sortNo - mapA.BaseMap.mstMapData.sortNo;
    }

    #region ListView.IListController member
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    /// <summary>
    /// Each pooled row is set up once with this owner in normal mode and no member kind;
    /// OnUpdateItem then supplies its map.
    /// </summary>
    public void OnInitItem(ListView.IListItem listItem)
    {
        var iconItem = listItem as SelectSortieListItem;
        iconItem.Initialize(m_Owner, 0, 4, TorokkoConst.eSelectMode.Normal, eMemberKind.None);
    }

    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        var iconItem = listItem as SelectSortieListItem;

        if (idx < 0 || idx >= m_CurrentSortieDataList.Count)
        {
            return;
        }

        var mapData = m_CurrentSortieDataList[idx];

        // Guerrilla maps go through the guerrilla overload, all others through the user-map one.
        if (mapData.IsGuerrilla)
        {
            iconItem.UpdateData(mapData.GuerrilaMap);
        }
        else
        {
            iconItem.UpdateData(mapData.UserMap);
        }
    }
    #endregion

    private void ScrollListView(uint _mapId)
    {
        // An unknown map id leaves scrollIndex at 0, scrolling to the top.
        int scrollIndex = 0;

        for (int i = 0; i < m_CurrentSortieDataList.Count; i++)
        {
            if (m_CurrentSortieDataList[i].BaseMap.mapId == _mapId)
            {
                scrollIndex = i;
                break;
            }
        }

        // The view is activated before scrolling so it can position its rows.
        m_ListView.gameObject.SetActive(true);

        m_ListView.ScrollListView(scrollIndex, false, false);
    }

    /// <summary>
    /// Only active rows are searched, so pooled rows that are hidden are skipped; null means no
    /// visible row shows that map after the scroll.
    /// </summary>
    public SelectSortieListItem ScrollItemGetSortieListItem(uint _mapId)
    {
        ScrollListView(_mapId);

        var listItems = m_ListView.GetComponentsInChildren<SelectSortieListItem>();

        for (int i = 0; i < listItems.Length; i++)
        {
            if (listItems[i].gameObject.activeSelf && listItems[i].MapId == _mapId)
            {
                return listItems[i];
            }
        }

        return null;
    }
}
