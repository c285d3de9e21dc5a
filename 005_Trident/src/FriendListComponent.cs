/*
 * Shows a list of FriendListData in a ListView as rows of two entries, and passes a none text for
 * when the list is empty. Initialize and ListRefresh set the row count to the entry count divided
 * by two, rounded up. The ListView then calls OnUpdateItem for each row; it cuts that row's slice
 * out of the shared list and hands it, with the stored callbacks, to the row item. The list is
 * held by reference and sorted in place by Sort.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//! フレンド一覧・承認待ち一覧・申請中一覧共用コンポーネント
public class FriendListComponent : SortListComponent, ListView.IListController {
    
    private List<FriendListData> m_List;

    private SortAlgorithm m_SortAlgorithm;
    private string m_NoneText;//!空白表示文言
    private Action<object> m_Callback;
    private Action<object, bool> m_BtnTapCallback;

    private delegate int SortAlgorithm(FriendListData a, FriendListData b);

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(List<FriendListData> _list, string noneText, Action<object> _callback, Action<object, bool> _btnTapCallback = null) {

        Initialize(0, 0, false);
        
        m_List = _list;
        m_Callback = _callback;
        m_BtnTapCallback = _btnTapCallback;

        SetAdditionalFunc(false, false);
        
        m_NoneText = noneText;
        // Rows = ceil(entries / 2). For example, 5 friends give ceil(2.5) = 3 rows, while 0
        // friends give 0 rows and DispSwitch receives false.
        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 10f, false);
        DispSwitch(ListItemCount() > 0 ? true : false, m_NoneText);
    }
    
    //! 情報リフレッシュ
    public void ListRefresh(bool _isListTop = true) {
        // The ListView's flag is the inverse of _isListTop, so the default true passes false.
        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), !_isListTop);
        DispSwitch(ListItemCount() > 0 ? true : false, m_NoneText);
    }
    //! 情報リフレッシュ
    public void ListRefresh(List<FriendListData> _list, bool _isListTop = true) {
        m_List = _list;
        ListRefresh(_isListTop);
    }

    /// <summary>
    /// Entries per row; every row count and slice calculation reaches it through ListItemCellCount.
    /// </summary>
    static int MAX_CELL = 2;
    
    //! アニメ開始時
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) {
    }

    //! ■ListView.IListController
    //----------------------------------------------------------------------------

    //! 項目初期化
    public void OnInitItem(ListView.IListItem _listItem) {
        
    }

    //! 項目更新
    public void OnUpdateItem(int idx, ListView.IListItem listItem) {
        // Row idx covers entries idx×2 to idx×2+1. With 5 entries, row 1 spans 2–3 and takes 2
        // entries. Row 2 starts at 4 and its end of 5 is past the list, so cnt = 5 − 4 = 1. A row
        // starting at 5 or beyond returns without touching the item.
        int startPos = idx * ListItemCellCount();
        int endPos = (idx * ListItemCellCount()) + (ListItemCellCount() - 1);

        if(startPos >= ListItemCount()) {
            // なし
            return;
        }

        // Row items must derive from FriendListBaseItem, or this cast throws.
        FriendListBaseItem item = (FriendListBaseItem)listItem;

        int cnt = 0;
        if(endPos >= ListItemCount()) {
            cnt = ListItemCount() - (startPos);
        } else {
            cnt = ListItemCellCount();
        }
        
        item.Initialize(idx, m_List.GetRange(startPos, cnt), m_Callback, m_BtnTapCallback);
    }
    
    //----------------------------------------------------------------------------

    //アイテム数
    protected override int ListItemCount() {
        return m_List.Count;
    }
    
    //アイテム数
    protected override int ListItemMaxCount() {
        return TorokkoConst.FRIEND_MAX_COUNT;
    }
    //１セルに入るアイテム数
    protected override int ListItemCellCount() {
        return MAX_CELL;
    }
    protected override void SetSortParam(int _category, bool _order) {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;
        m_SortAlgorithm = new SortAlgorithm( DefaultSort );
        // 1 when _order is true and -1 when it is false, stored in the base field.
        m_SortOrderValue1 = m_SortOrder1 == true ? 1 : -1;
    }
    protected override void Sort(int _category, bool _order) {

        SetSortParam(_category, _order);

        //ユニットをソートする
        m_List.Sort((FriendListData a, FriendListData b) => {
            return m_SortAlgorithm(a, b);
        });

    }

    private int DefaultSort(FriendListData a, FriendListData b) {
        return 0;
    }

    protected override uint GetResSubGroupId() {
        return 0u;
    }
}
