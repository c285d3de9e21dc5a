/*
 * Shows the course list for one dungeon. It turns the given maps into sortie data, can order them
 * by sortNo, and fills a pool of five list items created on the first Initialize. ListTypeCheck
 * points m_CurrentSortieDataList at the solo list, and Initialize, the data-taking ListRefresh and
 * both click handlers call it before filling items. Items without data are disabled. The
 * parameterless ListRefresh only asks the filled items to update themselves.
 */
using System.Collections.Generic;
using UnityUI;
using UnityEngine;
using UnityEngine.UI;

public class DungeonDetailList : MonoBehaviour
{
    [SerializeField]
    private GameObject m_CourseRoot;
    [SerializeField]
    private SelectSortieListItem m_CoursePrefab;

    [SerializeField]
    private Text m_ListTitleValue;

    /// <summary>
    /// ダンジョンのID.
    /// </summary>
    private uint m_DungeonKind = 0;

    /// <summary>
    /// リスト.
    /// </summary>
    private List<SelectSortieListComponent.SortieData> m_SoloDataList = new List<SelectSortieListComponent.SortieData>();

    private List<SelectSortieListComponent.SortieData> m_MultiDataList = new List<SelectSortieListComponent.SortieData>();

    /// <summary>
    /// The list that the items are filled from. It stays null until ListTypeCheck runs.
    /// </summary>
    private List<SelectSortieListComponent.SortieData> m_CurrentSortieDataList;

    /// <summary>
    /// 親.
    /// </summary>
    private DungeonDetailView m_Owner;

    /// <summary>
    /// 画像アトラス.
    /// </summary>
    protected AlphaSplitAtlas m_DungeonAtlas;

    /// <summary>
    /// コースリスト.
    /// </summary>
    protected List<SelectSortieListItem> m_CourseList;

    private TorokkoConst.eSelectMode m_Mode;

    // メンバーの属性リスト
    private Dictionary<uint, eMemberKind> m_MemberKindDict;

    // ===============================================

    public void Initialize(AlphaSplitAtlas _atlas, uint _dungeonKind, List<BaseMapData> _list, DungeonDetailView _owner, TorokkoConst.eSelectMode _mode, Dictionary<uint, eMemberKind> _kindDict, bool _isSort = true)
    {
        m_DungeonAtlas = _atlas;
        m_DungeonKind = _dungeonKind;
        m_Owner = _owner;

        m_Mode = _mode;
        m_MemberKindDict = _kindDict;
        // Cleared first so a repeated Initialize replaces the data instead of appending to it.
        m_SoloDataList.Clear();

        // データ格納.
        for (int i = 0; i < _list.Count; i++)
        {
            SelectSortieListComponent.SortieData courseData = new SelectSortieListComponent.SortieData(_list[i]);
            m_SoloDataList.Add(courseData);
        }

        // SortNoで並べ替え.
        if (_isSort == true)
        {
            m_SoloDataList.Sort((a, b) =>
            {
                // Sorts by ascending sortNo; for example, sortNo 3 against 1 returns 2, so the map
                // with 1 comes first. List.Sort is not stable, so maps with equal sortNo may come
                // out in any order.
                return a.BaseMap.mstMapData.sortNo - b.BaseMap.mstMapData.sortNo;
            });
        }

        ListTypeCheck();

        // The pool is created once and later calls reuse it, so no more than five courses are ever
        // shown.
        if (m_CourseList == null)
        {
            m_CourseList = new List<SelectSortieListItem>();
            for (int i = 0; i < 5; i++)
            {
                SelectSortieListItem courseList = Instantiate(m_CoursePrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                courseList.transform.SetParent(m_CourseRoot.transform, false);
                m_CourseList.Add(courseList);
            }
        }

        ListRenew();

        // コースリスト再描画.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_CourseRoot.GetRectTransform());
    }

    /// <summary>
    /// リストビュー再生成.
    /// </summary>
    public virtual void ListRenew()
    {
        // コースデータ格納.
        int i;
        // Bounded by both counts. With 3 maps, items 0 to 2 are filled and the next loop disables
        // items 3 and 4. With 7 maps, all five items are filled and 2 maps are not shown.
        for (i = 0; i < m_CourseList.Count && i < m_CurrentSortieDataList.Count; i++)
        {
            var memberKind = eMemberKind.None;

            if ((m_MemberKindDict != null)
            &&  (m_MemberKindDict.ContainsKey(m_CurrentSortieDataList[i].BaseMap.mapId)) )
            {
                memberKind = m_MemberKindDict[m_CurrentSortieDataList[i].BaseMap.mapId];
            }

            // Each item receives its index and the pool size along with the owner, mode and member
            // kind.
            m_CourseList[i].Initialize(
                m_Owner,
                i,
                m_CourseList.Count,
                m_Mode,
                memberKind
                );
            
            m_CourseList[i].UpdateData(m_CurrentSortieDataList[i].BaseMap);
        }

        // Continues from the index where the filling loop stopped.
        for (; i < m_CourseList.Count; i++)
        {
            m_CourseList[i].Disable();
        }
    }

    /// <summary>
    /// Unlike Initialize, this reloads data without calling Initialize on the items and passes the
    /// member kind to UpdateData. It needs the pool that Initialize creates.
    /// </summary>
    public void ListRefresh(List<BaseMapData> _list, Dictionary<uint, eMemberKind> _kindDict, bool _isSort = true)
    {
        m_MemberKindDict = _kindDict;
        m_SoloDataList.Clear();

        // データ格納.
        for(int i = 0; i < _list.Count; i ++)
        {
            SelectSortieListComponent.SortieData courseData = new SelectSortieListComponent.SortieData(_list[i]);
            m_SoloDataList.Add(courseData);
        }

        // SortNoで並べ替え.
        if(_isSort == true)
        {
            m_SoloDataList.Sort((a, b) =>
            {
                return a.BaseMap.mstMapData.sortNo - b.BaseMap.mstMapData.sortNo;
            });
        }

        ListTypeCheck();

        // コースデータ格納.
        int j;
        for (j = 0; j < m_CourseList.Count && j < m_CurrentSortieDataList.Count; j++)
        {
            var memberKind = eMemberKind.None;

            if ((m_MemberKindDict != null)
            && (m_MemberKindDict.ContainsKey(m_CurrentSortieDataList[j].BaseMap.mapId)))
            {
                memberKind = m_MemberKindDict[m_CurrentSortieDataList[j].BaseMap.mapId];
            }

            m_CourseList[j].UpdateData(m_CurrentSortieDataList[j].BaseMap, memberKind);
        }

        for (; j < m_CourseList.Count; j++)
        {
            m_CourseList[j].Disable();
        }
    }

    public void ListRefresh()
    {
        // Returns without doing anything until Initialize has built the pool and chosen a list.
        if (m_CourseList == null || m_CurrentSortieDataList == null) return;

        for (int i = 0; i < m_CourseList.Count && i < m_CurrentSortieDataList.Count; i++)
        {
            m_CourseList[i].UpdateData();
        }
    }

    /// <summary>
    /// 一人用ダンジョン選択ボタン.
    /// </summary>
    public void OnClickListLeft()
    {
        ListTypeCheck();
        ListRenew();
    }

    /// <summary>
    /// マルチ用ダンジョン選択ボタン.
    /// </summary>
    public void OnClickListRight()
    {
        ListTypeCheck();
        ListRenew();
    }

    private void ListTypeCheck()
    {
        m_CurrentSortieDataList = m_SoloDataList;
    }

    /// <summary>
    /// 指定マップのリスト項目取得.
    /// </summary>
    public SelectSortieListItem ScrollItemGetSortieListItem(uint _mapId)
    {
        // Returns the item whose MapId matches, or the first item if none does, so the pool must
        // already exist.
        for (int i = 0; i < m_CourseList.Count; i++)
        {
            if (m_CourseList[i].MapId == _mapId)
            {
                return m_CourseList[i];
            }
        }

        return m_CourseList[0];
    }
}
