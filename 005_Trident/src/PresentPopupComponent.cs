/*
 * Shows a popup that lists RewardData entries, one per row since MAX_CELL is 1. Initialize stores
 * the list and calls ResourceSet, which creates one IconResource for each distinct resource
 * subgroup among the rewards. It then sets up the ListView. Each IconResource reports back through
 * OnLoaded, which refreshes the list so the rows redraw. OnUpdateItem gives each row a sprite
 * getter that looks up the IconResource for that reward's subgroup. OnDestroy releases every
 * IconResource.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレゼントポップアップ
/// </summary>
public class PresentPopupComponent : SortListComponent, ListView.IListController
{
    // Control
    private List<RewardData> m_List;

    // Delegate
    /// <summary>
    /// ソートアルゴリズム
    /// </summary>
    private delegate int SortAlgorithm(RewardData _a, RewardData _b);

    // Variables
    /// <summary>
    /// ソート用アルゴリズム
    /// </summary>
    private SortAlgorithm m_SortAlgorithm;

    /// <summary>
    /// Icon用
    /// </summary>
    private Dictionary<uint, IconResource> m_IconResDic = new Dictionary<uint, IconResource>();
    /// <summary>
    /// Subgroup ids in the order they were registered. Each one has a matching entry in
    /// m_IconResDic, because ResourceSet adds both together.
    /// </summary>
    private List<uint> m_SubGroupIdList = new List<uint>();

    private static int MAX_CELL = 1;

    // Override
    protected override void OnDestroy()
    {
        base.OnDestroy();

        //break icon loading
        for (int i = 0; i < m_SubGroupIdList.Count; i++)
        {
            // Each id listed here has a dictionary entry, so this lookup finds one for every id.
            m_IconResDic[m_SubGroupIdList[i]].Release();
            m_IconResDic.Remove(m_SubGroupIdList[i]);
        }
        m_IconResDic.Clear();
        m_IconResDic = null;
        m_SubGroupIdList.Clear();
        m_SubGroupIdList = null;
    }

    /// <summary>
    /// The row count is ceil(count / cells). With one cell per row, 7 rewards give 7 rows and an
    /// empty list gives 0.
    /// </summary>
    public void Initialize(List<RewardData> _dataList)
    {
        m_List = _dataList;
        ResourceSet();

        // リスト表示
        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 0f, false);
    }

    /// <summary>
    /// 表示する報酬のリソース読み込み
    /// </summary>
    private void ResourceSet()
    {
        for (int i = 0; i < m_List.Count; i++)
        {
            // Rewards of different kinds can share a subgroup; only the first one seen creates a
            // resource.
            ResourceManager.eSubGroupId subGroupId = RewardData.GetRewardResrouceSubGroup(m_List[i].rewardKind);

            // 登録されてない時に登録の流れで
            if (!m_SubGroupIdList.Contains((uint)subGroupId))
            {
                m_SubGroupIdList.Add((uint)subGroupId);
                // OnLoaded is passed as the load callback, so the list refreshes when each
                // subgroup finishes loading.
                m_IconResDic[(uint)subGroupId] = new IconResource((uint)subGroupId, this, OnLoaded, gameObject);
            }
        }
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem _listItem)
    {
    }

    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        PresentPopupListItem item = (PresentPopupListItem)listItem;
        // The lambda reads m_List[idx] when the row asks for a sprite, not when it is created.
        // Every subgroup it can ask for was registered by ResourceSet.
        item.Initialize(idx, m_List[idx], (string spriteName, string atlasName) => { return GetSpriteIcons(RewardData.GetRewardResrouceSubGroup(m_List[idx].rewardKind), spriteName, atlasName); });
    }

    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    protected override int ListItemMaxCount()
    {
        return m_List.Count;
    }

    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// ソート用パラメータを登録
    /// </summary>
    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;
        m_SortAlgorithm = DefaultSort;
        // Gives 1 for ascending and -1 otherwise.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
    }

    /// <summary>
    /// リストをソート
    /// </summary>
    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
        // Sorts the caller's list in place, because m_List holds the same reference that was
        // passed to Initialize.
        m_List.Sort((RewardData a, RewardData b) => { return m_SortAlgorithm(a, b); });
    }

    private int DefaultSort(RewardData a, RewardData b)
    {
        return 0; // DO NOTHING
    }

    /// <summary>
    /// Recomputes the row count the same way as Initialize.
    /// </summary>
    private void OnLoaded()
    {
        // リスト表示
        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
    }

    /// <summary>
    /// Icon用
    /// </summary>
    protected Sprite GetSpriteIcons(ResourceManager.eSubGroupId _subGroupId, string _spriteName, string _atlasName)
    {
        // The indexer throws if the subgroup was never registered in ResourceSet.
        return m_IconResDic[(uint)_subGroupId].GetSprite(_spriteName, _atlasName);
    }

    protected override uint GetResSubGroupId()
    {
        return 3;
    }
}
