/*
 * A recycled list cell that shows one of three layouts, a rank title, a friend entry or a
 * separator line, chosen by the row data's Type. Initialize passes the tap callback to the
 * embedded friend row once. UpdateData runs each time the list binds a row: it activates exactly
 * one of the three child objects and fills it. The height constants are what the list controller
 * returns for each row type, so they decide the spacing between rows.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityUI;

public class BattleCampaignFriendBaseItem : MonoBehaviour, ListView.IListItem
{
    #region Constants

    /// <summary>
    /// Returned by BattleCampaignFriendListComponent.GetSize as the row heights for Title, ItemList
    /// and Line rows.
    /// </summary>
    public const float CONST_HEIGHT_TITLE = 55f;
    public const float CONST_HEIGHT_ITEM = 105f;
    public const float CONST_HEIGHT_LINE = 21f;

    #endregion Constants

    #region Type Declarations

    #endregion Type Declarations

    #region SerializeFields

    [SerializeField] GameObject m_objLine;

    [SerializeField] GameObject m_TitleItem;
    [SerializeField] GameObject m_FriendItem;
    [SerializeField] BattleCampaignFriendListRowItem m_DisplayItems;
    [SerializeField] AlphaSplitImage m_TitleRank;
    [SerializeField] AlphaSplitImage m_TitleIcon;
   #endregion SerializeFields

    #region Fields
    /// <summary>
    /// Holds the row most recently bound by UpdateData.
    /// </summary>
    BattleCampaignFriendListRowData m_Data;
    #endregion Fields

    #region Accessor
    #endregion Accessor

    #region Public Method  
    public void Initialize(Action<BattleCampaignFriendListRowItem> onClickItem)
    {
        m_DisplayItems.Initialize(onClickItem);
    }

    public void UpdateData(BattleCampaignFriendListRowData data)
    {
        m_Data = data;
        switch (data.Type)
        {
            case BattleCampaignFriendListRowData.eType.ItemList:
                {
                    SetItemList(data.ItemList);
                    break;
                }
            case BattleCampaignFriendListRowData.eType.Title:
                {
                    SetTitle(m_Data.TitleData);
                    break;
                }
            case BattleCampaignFriendListRowData.eType.Line:
                {
                    SetLine();
                    break;
                }
            default:
                {
                    // An unknown type only logs a message and leaves the previous layout active,
                    // so a recycled cell keeps its old contents.
                    Debug.Log("Unexpected item row type:" + data.Type.ToString());
                    break;
                }
        }
    }
    #endregion Public Method

    #region Private Method

    void SetTitle(BattleCampaignFriendListTitleData titleData)
    {
        m_objLine.SetActive(false);
        m_TitleItem.SetActive(true);
        m_FriendItem.SetActive(false);
        m_TitleRank.SetSprite(titleData.RankName, false);
        m_TitleIcon.SetSprite(titleData.SpriteName, false);
    }


    /// <summary>
    /// m_DisplayItems is a single row item, so each pass rebinds the same object and the list's
    /// last entry is the one displayed; an empty list leaves its earlier contents in place.
    /// </summary>
    void SetItemList(System.Collections.Generic.List<BattleCampaignFriendListItemData> list)
    {
        m_objLine.SetActive(false);
        m_TitleItem.SetActive(false);
        m_FriendItem.SetActive(true);
        int len = list.Count;
        for (int i = 0; i < len; i++)
        {
            m_DisplayItems.gameObject.SetActive(true);
            m_DisplayItems.UpdateData(list[i]);
        }
    }

    void SetLine()
    {
        m_objLine.SetActive(true);
        m_TitleItem.SetActive(false);
        m_FriendItem.SetActive(false);
    }
    #endregion Private Method

    #region Detail Classes
    #endregion Detail Classes
}
