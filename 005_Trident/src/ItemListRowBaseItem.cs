/*
 * Shows one pooled row of the item list, either as a title band or as a set of ItemListRowItem
 * slots. Initialize gives every slot the same click callback once. The list calls UpdateData each
 * time the row is reused, and it switches between the two roots by row type. FindRow searches the
 * slots and returns a match only while that slot is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ItemListComponentに使うコンポーネント
/// </summary>
public class ItemListRowBaseItem : MonoBehaviour, ListView.IListItem
{
    #region 定数

    /// <summary>
    /// ItemListComponent.GetSize reads these two heights to size rows by type.
    /// </summary>
    public const float ITEM_CELL_HEIGHT = 125f;

    public const float TITLE_CELL_HEIGHT = 45f;

    #endregion

    #region 変数


    /// <summary>
    /// タイトル表示
    /// </summary>
    [SerializeField]
    private GameObject m_RootTitle;

    /// <summary>
    /// アイテムの表示
    /// </summary>
    [SerializeField]
    private GameObject m_RootItem;


    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private AlphaSplitImage m_TitleIcon;

    /// <summary>
    /// リストのデータ
    /// </summary>
    private ItemListRowData m_Data;

    /// <summary>
    /// アイテムを表示する子
    /// </summary>
    [SerializeField]
    private ItemListRowItem[] m_DisplayItems = new ItemListRowItem[0];


    #endregion 変数

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="onClickItem"></param>
    public void Initialize(Action<ItemListRowItem> onClickItem)
    {
        // アイテムタイプのは振り分けて初期化
        for (int i = 0; i < m_DisplayItems.Length; i++)
        {
            // Each slot keeps this callback across every later UpdateData.
            m_DisplayItems[i].Initialize(onClickItem);
        }
    }

    /// <summary>
    /// データの更新
    /// </summary>
    public void UpdateData(ItemListRowData data)
    {
        m_Data = data;

        // A None row changes nothing, so whatever the row last showed stays on screen.
        switch (data.Type)
        {
            case ItemListRowData.eType.ItemList:
                SetItemList(data.ItemList);
                break;

            case ItemListRowData.eType.Title:
                SetTitle(m_Data.TitleData);
                break;
        }
    }

    /// <summary>
    /// アイテムを検索
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="arg"></param>
    /// <param name="findFunc"></param>
    /// <returns></returns>
    public ItemListRowItem FindRow<T>(T arg, Func<ItemListRowItem, T, bool> findFunc)
    {
        // An inactive match counts as not found, so surplus slots hidden by SetItemList are never
        // returned.
        ItemListRowItem item = UtilList.Find(m_DisplayItems, arg, findFunc);
        if (item != null
            && item.gameObject.activeInHierarchy)
        {
            return item;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// タイトル項目の設定
    /// </summary>
    /// <param name="titleData"></param>
    private void SetTitle(ItemListTitleData titleData)
    {
        m_RootTitle.SetActive(true);

        m_RootItem.SetActive(false);

        // The title text and icon come straight from the row's ItemListTitleData.
        m_TitleText.text = titleData.Text;

        m_TitleIcon.SetSprite(titleData.SpriteName, true);
    }

    /// <summary>
    /// アイテム項目の設定
    /// </summary>
    /// <param name="list"></param>
    private void SetItemList(List<ItemListItemData> list)
    {
        m_RootTitle.SetActive(false);

        m_RootItem.SetActive(true);

        int i = 0;
        // The index i carries on into the second loop. For example, with 3 entries and 5 slots,
        // slots 0 to 2 are shown and filled, and slots 3 and 4 are hidden. The list must not hold
        // more entries than there are slots.
        for (int count = list.Count; i < count; i++)
        {
            ItemListRowItem rowItem = m_DisplayItems[i];

            rowItem.gameObject.SetActive(true);

            rowItem.UpdateData(list[i]);
        }

        // 余りは不要でオフにします
        for (int count = m_DisplayItems.Length; i < count; i++)
        {
            m_DisplayItems[i].gameObject.SetActive(false);
        }
    }

    #endregion 
}
