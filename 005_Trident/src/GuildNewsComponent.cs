/*
 * Shows guild news entries one per row, newest first, and forwards taps and long taps to the
 * caller. Initialize stores the callbacks and the list, sorts the list in place by date, and
 * builds the list view only on the first call. On every call it then refreshes the view scrolled
 * to the top. OnUpdateItem binds each visible row to the entry at that index, and DefaultSort is
 * the comparison the sort uses.
 */
using System.Collections.Generic;
using System;

//! ギルドニュースを一覧表示するリストコンポーネント
public class GuildNewsComponent : SortListComponent , ListView.IListController
{
    /// <summary>
    /// リストアイテム格納用リスト
    /// </summary>
    private List<GuildNewsData> m_List;

    /// <summary>
    /// ソートアルゴリズム
    /// </summary>
    private delegate int SortAlgorithm(GuildNewsData _a, GuildNewsData _b);
    private SortAlgorithm m_SortAlgorithm;

    /// <summary>
    /// 横に配置するリストアイテム数
    /// </summary>
    private static int MAX_CELL = 1;

    private System.Action<object> m_OnTapCallback;
    private System.Action<object> m_OnLongTapCallback;

    private bool isListInit = false;

    /// <summary>
    /// リストの初期化
    /// </summary>
    /// <param name="_list"></param>
    public void Initialize(List<GuildNewsData> _list , System.Action<object> _onCallback , System.Action<object> _onLongCallback , string _noneItemText , int _prefabItemCount = 8)
    {
        Initialize(0,0,false);

        m_OnTapCallback = _onCallback;
        m_OnLongTapCallback = _onLongCallback;

        // m_List must be assigned before Sort, which reorders this same list object, and so the
        // caller's list as well.
        m_List = _list;

        //! ソートを行います
        Sort(m_SortCategory1, m_SortOrder1);

        // isListInit becomes true after the first build, so later calls reuse the view and only
        // refresh it with the new count.
        if (!isListInit)
        {
            m_ListView.Initialize(this, ListItemCount(), _prefabItemCount, 0, false);

            isListInit = true;
        }
        // The refresh passes true on every call, including the first one right after the build, so
        // each Initialize returns the view to the top.
        m_ListView.Refresh(ListItemCount(), true);
        DispSwitch(ListItemCount() > 0, _noneItemText);
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
        //! just do nothing.
    }

    /// <summary>
    /// リストアイテム更新時の初期化コールバック
    /// リストから呼び出す必要がありpublicで宣言しています。
    /// </summary>
    /// <param name="_listItem"></param>
    public void OnInitItem(ListView.IListItem _listItem)
    {

    }

    /// <summary>
    /// リストアイテム更新時に呼び出されるコールバック
    /// </summary>
    /// <param name="_idx"></param>
    /// <param name="_listItem"></param>
    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {

        // Out-of-range indices are skipped.
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }
        GuildNewsListItem item = (GuildNewsListItem)_listItem;
        item.Initialize(_idx, m_List[_idx], GetAtlas , m_OnTapCallback , m_OnLongTapCallback);
    }

    /// <summary>
    /// リストアイテム数
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    /// <summary>
    /// リストアイテムの最大数
    /// </summary>
    /// <returns></returns>
    protected override int ListItemMaxCount()
    {
        // The maximum is PlayerManager's mMaxMapCount, independent of the list size.
        return (int)SingletonMonoBehaviour<PlayerManager>.Instance.mMaxMapCount;
    }

    /// <summary>
    /// 横に並べる数
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// ソートパラメータの設定
    /// </summary>
    /// <param name="_category">ソートカテゴリ</param>
    /// <param name="_order">ソートカテゴリ内の昇降順</param>
    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;    //! 時系列
        m_SortOrder1 = _order;

        m_SortAlgorithm = DefaultSort;

        // This is 1 when _order is true and -1 otherwise; DefaultSort does not read it.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
    }

    /// <summary>
    /// ソート処理
    /// </summary>
    /// <param name="_category">ソートカテゴリ</param>
    /// <param name="_order">ソートカテゴリ内の昇降順</param>
    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
        //! リストアイテムのソートを行います
        m_List.Sort((a, b) =>
        {
            return m_SortAlgorithm(a, b);
        });

    }

    /// <summary>
    /// DateTime.Compare(b.Date, a.Date) is positive when b is later, which places later entries
    /// first. Equal dates compare as 0.
    /// </summary>
    int DefaultSort(GuildNewsData a, GuildNewsData b)
    {
        //! 新しい順
        return DateTime.Compare(b.Date, a.Date); 
    }

    protected override uint GetResSubGroupId()
    {
        return 1;
    }
}
