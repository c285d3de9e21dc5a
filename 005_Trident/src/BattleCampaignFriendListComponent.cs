/*
 * Drives a virtualized list of friend ranking rows: it owns the row data, gives the row count to a
 * ListView, and answers the view's callbacks. Initialize stores the rows and callbacks and then
 * sets up the view with a fixed number of prefab cells. The view calls OnInitItem for each cell it
 * creates, and this forwards the cell to the caller's setup action. It calls OnUpdateItem to bind
 * a row index to a cell and GetSize to get each row's height by type. Refresh swaps in a new row
 * list, and a one-shot action runs on the first size change while the object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using System;
using UnityUI;

/// <summary>
/// フレンドランキング情報リストコンポーネント
/// </summary>
public class BattleCampaignFriendListComponent : UIBehaviour, MultiSizeListView.IMultiSizeListController
{
    #region Constants

    readonly int MAX_CELL = 1;
    
    /// <summary>
    /// Passed to ListView.Initialize as the number of prefab cells to create.
    /// </summary>
    const int PREFAB_ITEM_COUNT = 12;

    #endregion Constants

    #region Type Declarations
    delegate int SortAlgorithm(FriendBattleCampaignData a, FriendBattleCampaignData b);
    #endregion Type Declarations

    #region SerializeFields
    /// <summary>
    /// 読み込み中インジゲータ
    /// </summary>
    [SerializeField]
    GameObject m_objIndicator;

    /// <summary>
    /// リスト本体
    /// スクロールビュー、スクロールリスト相当
    /// </summary>
    [SerializeField]
    ListView m_ListView;

    /// <summary>
    /// リスト表示領域
    /// </summary>
    [SerializeField]
    RectTransform m_DisplayRectTransform;

    #endregion SerializeFields

    #region Fields

    /// <summary>
    /// リスト本体
    /// </summary>
    List<FriendBattleCampaignData> m_List = new List<FriendBattleCampaignData>();

    /// <summary>
    /// The rows read by OnUpdateItem and GetSize; Initialize and Refresh replace the reference
    /// rather than copying, so a later change to the caller's list shows on the next Refresh.
    /// </summary>
    List<BattleCampaignFriendListRowData> m_FriendRowDataList = new List<BattleCampaignFriendListRowData>();

    /// <summary>
    /// ソート中のアルゴリズム
    /// </summary>
    SortAlgorithm m_SortAlgorithm;

    /// <summary>
    /// タップ時のコールバック
    /// </summary>
    Action<object> m_tapCallback;
    
    /// <summary>
    /// 前回のフレンドリストのランク位置
    /// </summary>
    int m_PrevFriendRank;

    /// <summary>
    /// 初期化時に各リストアイテムを生成したときに呼ばれるコールバック。
    /// </summary>
    Action<BattleCampaignFriendBaseItem> m_OnInitializeFriendListRowBaseItem;

    /// <summary>
    /// 画面サイズ変更処理
    /// </summary>
    Action m_OnChangeRectTransformDimension;

    #endregion Fields

    #region Accessor
    public ListView View { get { return m_ListView; } }

    #endregion Accessor

    #region Public Method

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="list"></param>
    /// <param name="onInitialize"></param>
    public void Initialize(List<BattleCampaignFriendListRowData> list, Action<BattleCampaignFriendBaseItem> onInitialize, Action onChangeRectTransformDimension)
    {
        m_FriendRowDataList = list;
        m_OnInitializeFriendListRowBaseItem = onInitialize;
        m_OnChangeRectTransformDimension = onChangeRectTransformDimension;
        // The fields are assigned before the view is initialized, so any callback the view makes
        // reads the new rows and setup action.
        m_ListView.Initialize(this, m_FriendRowDataList.Count, PREFAB_ITEM_COUNT);
    }

    /// <summary>
    /// 通信中表示
    /// </summary>
    public void ShowIndicator()
    {
        // Only turns the indicator on; nothing in this component hides it again.
        m_objIndicator.SetActive(true);
    }

    /// <summary>
    /// リストを更新する
    /// </summary>
    /// <param name="list"></param>
    public void Refresh(List<BattleCampaignFriendListRowData> list)
    {
        m_FriendRowDataList = list;
        // Only the count is passed; the view gets row contents through OnUpdateItem, and the setup
        // action from Initialize stays in use.
        m_ListView.Refresh(m_FriendRowDataList.Count);
    }

    public Rect GetCurrentDisplayRect()
    {
        // The display area in the local space of m_DisplayRectTransform.
        return m_DisplayRectTransform.rect;
    }

    #endregion Public Method

    #region Event Handling
    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        // Unity can report size changes while the object is inactive; the activeInHierarchy check
        // delays the action until the list is shown, and clearing it afterwards makes it run once
        // per Initialize.
        if (m_OnChangeRectTransformDimension != null && gameObject.activeInHierarchy)
        {
            var temp = m_OnChangeRectTransformDimension;
            temp();
            m_OnChangeRectTransformDimension = null;
        }
    }


    /// <summary>
    /// Rows have no enter or refresh animation.
    /// </summary>
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) { }

    /// <summary>
    /// アイテム初期化処理
    /// </summary>
    /// <param name="item"></param>
    public void OnInitItem(ListView.IListItem listItem)
    {
        // A cell that is not a BattleCampaignFriendBaseItem casts to null; the assert reports this
        // in development builds.
        var item = listItem as BattleCampaignFriendBaseItem;
        Assert.IsNotNull(item);
        // Throws if Initialize was given a null setup action.
        m_OnInitializeFriendListRowBaseItem(item);
    }

    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        var item = listItem as BattleCampaignFriendBaseItem;
        Assert.IsNotNull(item);
        // idx is used directly, with no range check like the one in GetSize.
        item.UpdateData(m_FriendRowDataList[idx]);
    }
    #endregion Event Handling
    #region MultiSizeListView.IMultiSizeListController

    /// <summary>
    /// An index out of range, or a null row, gives a zero size; otherwise width is 0 and height
    /// comes from the row type, for example a Title row gives (0, 55).
    /// </summary>
    public UnityEngine.Vector2 GetSize(int index)
    {
        BattleCampaignFriendListRowData data = null;
        if (0 <= index && index < m_FriendRowDataList.Count)
        {
            data = m_FriendRowDataList[index];
        }

        if (data == null)
        {
            return Vector2.zero;
        }

        float height;
        switch (data.Type)
        {
            case BattleCampaignFriendListRowData.eType.ItemList:
                {
                    height = BattleCampaignFriendBaseItem.CONST_HEIGHT_ITEM;
                    break;
                }
            case BattleCampaignFriendListRowData.eType.Title:
                {
                    height = BattleCampaignFriendBaseItem.CONST_HEIGHT_TITLE;
                    break;
                }
            case BattleCampaignFriendListRowData.eType.Line:
                {
                    height = BattleCampaignFriendBaseItem.CONST_HEIGHT_LINE;
                    break;
                }
            default:
                {
                    // An unknown type logs an error and gets height 0, which collapses the row.
                    Debug.LogError("Unexpected row data type: " + data.Type);
                    height = 0;
                    break;
                }
        }

        return new Vector2(0, height);
    }
    #endregion MultiSizeListView.IMultiSizeListController
}
