/*
 * Drives a scrolling list of rows of varying height from a list of ItemListRowData. Initialize
 * stores the rows and two callbacks, then registers this object with the ListView as its
 * controller, passing the row count. The ListView then calls back into this object. OnInitItem
 * passes each new ItemListRowBaseItem to the caller's init callback. OnUpdateItem pushes the row
 * at an index into a reused item. GetSize returns a height chosen by the row's type. Refresh swaps
 * in a new list and row count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// アイテムリストを出すコンポーネント
/// </summary>
public class ItemListComponent : UIBehaviour, MultiSizeListView.IMultiSizeListController, ListView.IListController
{
    #region 変数

    /// <summary>
    /// スクロールリスト
    /// </summary>
    [SerializeField] private ListView m_ListView;

    /// <summary>
    /// 現在の表示範囲用の入れ物
    /// </summary>
    [SerializeField] private RectTransform m_DisplayRectTransform;

    /// <summary>
    /// 表示するリスト
    /// </summary>
    private List<ItemListRowData> m_ItemRowDataList;

    /// <summary>
    /// アイテムの初期化コールバック
    /// </summary>
    private Action<ItemListRowBaseItem> m_OnInitializeItemListRowBaseItem;

    /// <summary>
    /// サイズ変更時のコールバック
    /// </summary>
    private Action m_OnChangeRectTransformDimension;

    #endregion 変数

    #region プロパティ

    public ListView View { get { return m_ListView; } }

    #endregion プロパティ

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="list"></param>
    /// <param name="onInitialize"></param>
    public void Initialize(List<ItemListRowData> list, Action<ItemListRowBaseItem> onInitialize, Action onChangeRectTransformDimension)
    {
        m_ItemRowDataList = list;

        m_OnInitializeItemListRowBaseItem = onInitialize;

        m_OnChangeRectTransformDimension = onChangeRectTransformDimension;

        // The callbacks below read m_ItemRowDataList, so the list is assigned before the view is
        // set up with its count.
        m_ListView.Initialize(this, m_ItemRowDataList.Count, 8, 0f, false);
    }

    /// <summary>
    /// リストのリフレッシュ
    /// </summary>
    /// <param name="list"></param>
    public void Refresh(List<ItemListRowData> list)
    {
        // Only the reference is stored, so later changes the caller makes to this list are seen by
        // OnUpdateItem and GetSize.
        m_ItemRowDataList = list;
        m_ListView.Refresh(m_ItemRowDataList.Count, false);
    }

    /// <summary>
    /// 現在の表示範囲を出力
    /// </summary>
    /// <returns></returns>
    public Rect GetCurrentDisplayRect()
    {
        return m_DisplayRectTransform.rect;
    }

    #endregion メソッド

    #region イベント

    /// <summary>
    /// RectTransformのサイズが変わったとき
    /// </summary>
    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        // The callback fires only while the object is active in the hierarchy, and only once: it
        // is cleared after the call, so later size changes do nothing until Initialize supplies a
        // new one.
        if (m_OnChangeRectTransformDimension != null && gameObject.activeInHierarchy)
        {
            m_OnChangeRectTransformDimension.Invoke();
            m_OnChangeRectTransformDimension = null;
        }
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem listItem)
    {
        ItemListRowBaseItem item = listItem as ItemListRowBaseItem;
        // The as cast yields null for an item of another type, and that null is handed to the
        // callback; the callback itself must be non-null, having been set by Initialize.
        m_OnInitializeItemListRowBaseItem(item);
    }

    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        ItemListRowBaseItem item = listItem as ItemListRowBaseItem;
        // The index is used directly, with no range check.
        item.UpdateData(m_ItemRowDataList[idx]);
    }

    public Vector2 GetSize(int index)
    {
        ItemListRowData data = null;
        // An index out of range, or a null entry, gives a zero size rather than throwing.
        if (0 <= index && index < m_ItemRowDataList.Count)
        {
            data = m_ItemRowDataList[index];
        };

        if (data == null)
        {
            return Vector2.zero;
        }

        // タイプによってサイズ切り替え
        float height;
        switch (data.Type)
        {
            // アイテムに使用
            case ItemListRowData.eType.ItemList:
                height = ItemListRowBaseItem.ITEM_CELL_HEIGHT;
                break;

            // タイトルに使用
            case ItemListRowData.eType.Title:
                height = ItemListRowBaseItem.TITLE_CELL_HEIGHT;
                break;

            default:
                height = 0f;
                break;
        }

        // Width is always 0; only the height varies. For example, a Title row gets 45 and an
        // ItemList row gets 125, while a None row falls to the default of 0.
        return new Vector2(0f, height);
    }

    #endregion イベント
}
