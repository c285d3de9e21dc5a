using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ショップのアイテム一覧コンポーネント
/// </summary>
public class ShopItemListComponent : SortListComponent, ListView.IListController
{
    /// <summary>
    /// リストの垂直のマージンの調整用のRectTransform
    /// </summary>
    [SerializeField]
    private RectTransform m_offset;

    /// <summary>
    /// データリスト
    /// </summary>
    private List<ItemListItemData> m_ItemDataList;

    /// <summary>
    /// ソートアルゴリズム デリゲート
    /// </summary>
    private SortAlgorithm m_SortAlgorithm;

    /// <summary>
    /// 購入切り替え用コールバック
    /// </summary>
    Action<object> m_OnBuyChangeCallback;

    private static int MAX_CELL = 2;
    IconResource m_UnitIconRes;
    IconResource m_UnitAvatarIconRes;


    #region MonoBehaviour
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_UnitIconRes != null) { m_UnitIconRes.Release(); }
        if (m_UnitAvatarIconRes != null) { m_UnitAvatarIconRes.Release(); }
    }

    #endregion

    /// <summary>
    /// ソートアルゴリズム デリゲート
    /// </summary>
    /// <param name="_a">ソート対象A</param>
    /// <param name="_b">ソート対象B</param>
    private delegate int SortAlgorithm(ItemListItemData _a, ItemListItemData _b);


    /// <summary>
    /// Listのプロパティ
    /// </summary>
    public ListView View
    {
        get { return m_ListView; }
    }

    #region 更新処理

    /// <summary>
    /// コンポーネントの初期化
    /// </summary>
    /// <param name="_list">初期化するアイテムのデータリスト</param>
    public void Initialize(List<ItemListItemData> _list, Action<object> _buyChangeCallback)
    {
        m_ItemDataList       = _list;
        m_OnBuyChangeCallback = _buyChangeCallback;
        Initialize();
        Sort(m_SortCategory1, m_SortOrder1);

        float offsetWidth = 0;
        if (m_offset != null) {
            offsetWidth = m_offset.GetWidth();
        }
        // Row count is the item count divided by 2 and rounded up. For example, 5 items make 3
        // rows.
        m_ListView.Initialize(this, Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()),8, offsetWidth);
        // Widens the list after each initialize and refresh by 110 over the width the list view
        // has just set for its rows.
        AddListSize();
    }

    /// <summary>
    /// セーフエリアがある場合、リストの幅を広げる
    /// </summary>
    private void AddListSize()
    {
        if (SafeAreaPlugin.GetSafeArea().y > 0f)
        {
            float listWidth = m_ListView.transform.GetRectTransform().GetWidth();
            float addWidth = 110f;
            m_ListView.transform.GetRectTransform().SetWidth(listWidth + addWidth);
        }
    }

    /// <summary>
    /// Listを更新する
    /// </summary>
    /// <param name="_list">更新するデータリスト</param>
    /// <param name="_isScrollReset">スクロールバーの位置を戻すかどうか</param>
    /// <param name="_isSort">ソートするかどうか</param>
    public void Refresh(List<ItemListItemData> _list, bool _isScrollReset, bool _isSort)
    {
        m_ItemDataList = _list;

        if (_isSort)
        {
            Sort(m_SortCategory1, m_SortOrder1);
        }

        m_ListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()), _isScrollReset);
        AddListSize();
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
        if (item is ShopItemListBaseItem)
        {
            var newsListItem = (ShopItemListBaseItem)item;

            if(isRefresh)
            {
                newsListItem.ChangeAnimatorEnable(newsListItem.gameObject.activeSelf);
            }
        }
    }

    #region IListController


    /// <summary>
    /// ItemListを作成した直後に呼び出されるコールバック
    /// </summary>
    public void OnInitItem(ListView.IListItem listItem)
    {
    }

    /// <summary>
    /// 各々のItemListの表示更新。画面外に移動した表示要素を移動先で表示を更新する
    /// </summary>
    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        //有効最低Index
        int minCellIndex = idx * ListItemCellCount();

        // Rows past the end of the data are left as they are.
        if (minCellIndex >= ListItemCount())
        {
            return;
        }

        int maxCellIndex = (idx * ListItemCellCount()) + (ListItemCellCount() - 1);

        ShopItemListBaseItem item = (ShopItemListBaseItem)listItem;

        int itemCount;
        if (maxCellIndex >= ListItemCount())
        {
            // The last row may be partly filled. For example, 5 items give row 2 a start of 4 and
            // a count of 1.
            itemCount = ListItemCount() - minCellIndex;
        }
        else
        {
            itemCount = ListItemCellCount();
        }
        item.Initialize(
            idx,
            MAX_CELL,
            m_ItemDataList.GetRange(minCellIndex, itemCount),
            m_OnBuyChangeCallback,
            GetAtlas
        );
    }

    #endregion

    /// <summary>
    /// ソートパラメータのセット
    /// </summary>
    /// <param name="_category">カテゴリーインデックス</param>
    /// <param name="_order">オーダーインデックス(0 : 昇順 , 1 : 降順)</param>
    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;
        m_SortOrder1    = _order;

        // ソートアルゴリズムの登録
        m_SortAlgorithm = new SortAlgorithm(DefaultSort);

        // 降順ソートの計算高速化のため、あらかじめ係数を作っておく
        // 降順なら-1,昇順なら1を代入
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
    }

    /// <summary>
    /// ソートアルゴリズム
    /// SortNoの昇順（売り切れは後ろ）
    /// </summary>
    /// <param name="_a">アイテムデータA</param>
    /// <param name="_b">アイテムデータB</param>
    private int DefaultSort(ItemListItemData _a, ItemListItemData _b)
    {
        int compare = 1;

        // Sold-out items go after the others. Two items with the same sold-out state compare
        // by SortNo.
        if (_a.SoldOut != _b.SoldOut) {
            if (_a.SoldOut) {
                compare = 1;
            }
            else if (_b.SoldOut) {
                compare = -1;
            }
        }
        else {
            compare = _a.SortNo - _b.SortNo;
        } 
        return compare;
    }

    /// <summary>
    /// 指定したCategoryの指定した順番で、アイテム一覧のソートを行う
    /// </summary>
    /// <param name="_category">カテゴリーインデックス</param>
    /// <param name="_order">オーダーインデックス(0 : 昇順 , 1 : 降順)</param>
    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
        // The data list is sorted in place, so the caller's list is reordered too.
        m_ItemDataList.Sort((a, b) => m_SortAlgorithm(a, b));
    }

    #endregion

    /// <summary>
    /// Listの個数
    /// </summary>
    protected override int ListItemCount()
    {
        return m_ItemDataList.Count;
    }
    /// <summary>
    /// Listの最大数
    /// </summary>
    protected override int ListItemMaxCount()
    {
        return m_ItemDataList.Count;
    }

    /// <summary>
    /// Listの横方向のセル数
    /// </summary>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    ///  サブグループIDを返す
    /// </summary>
    protected override uint GetResSubGroupId()
    {
        return 1;
    }

}
