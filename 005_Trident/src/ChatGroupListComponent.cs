using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ListView;

/// <summary>
/// チャットグループ一覧画面で表示するチャットグループ用ListView
/// </summary>
public class ChatGroupListComponent : SortListComponent, IListController
{
    /// <summary>
    /// チャットグループデータリスト
    /// </summary>
    private List<ChatGroupData> m_List;
    
    /// <summary>
    /// Listの要素数を表すCELL数
    /// </summary>
    private static int MAX_CELL = 1;
    
    /// <summary>
    /// ソートアルゴリズム
    /// </summary>
    /// <param name="_a">比較要素A</param>
    /// <param name="_b">比較要素B</param>
    /// <returns></returns>
    private delegate int SortAlgorithm(ChatGroupData _a, ChatGroupData _b);
    
    /// <summary>
    /// ソートアルゴリズム
    /// </summary>
    private SortAlgorithm m_SortAlgorithm;

    /// <summary>
    /// グループボタンを押した時のコールバック
    /// </summary>
    private Action<object> m_OnClickGroupBtn;
    
    /// <summary>
    /// グループボタンを長押した時のコールバック
    /// </summary>
    private Action<object> m_OnLongClickGroupBtn;

    /// <summary>
    /// 設定ボタンを押した時のコールバック
    /// </summary>
    private Action<object> m_OnClickSetting;

    /// <summary>
    /// ListViewの初期化完了フラグ
    /// </summary>
    private bool isListInit;

    /// <summary>
    /// 現在選択中のチャットグループID
    /// </summary>
    private ulong m_ulCurrentChatGroupId;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_ulCurrentChatGroupId">現在選択中のチャットグループID</param>
    /// <param name="_list">ListViewに表示する内容リスト</param>
    /// <param name="_onClickGroupBtn">グループボタンを押した時のコールバック</param>
    /// <param name="_onLongClickGroupBtn">グループボタンを長押した時のコールバック</param>
    /// <param name="_onClickSetting">設定ボタンを押した時のコールバック</param>
    /// <param name="_noneItemText">リスト要素が存在しない場合に表示する説明文</param>
    /// <param name="_prefabItemCount">リストに登録する申請者のPrefab数</param>
    public void Initialize(ulong _ulCurrentChatGroupId, List<ChatGroupData> _list, Action<object> _onClickGroupBtn, Action<object> _onLongClickGroupBtn, Action<object> _onClickSetting, string _noneItemText, int _prefabItemCount = 8) {
        Initialize();
        this.m_OnClickGroupBtn = _onClickGroupBtn;
        this.m_OnLongClickGroupBtn = _onLongClickGroupBtn;
        this.m_OnClickSetting = _onClickSetting;
        this.m_ulCurrentChatGroupId = _ulCurrentChatGroupId;

        this.m_List = _list;
        // The list is sorted in place before the ListView is built or refreshed, so row indices
        // refer to the sorted order.
        Sort(m_SortCategory1, m_SortOrder1);        // 要素のソート

        // The ListView is built only once; later calls reuse it and only refresh it.
        if (isListInit == false)
        {
            m_ListView.Initialize(this, ListItemCount(), _prefabItemCount);        // リスト要素数に応じて、ListViewの要素数はソート後に初期化する
            isListInit = true;
        }
        // Refresh runs on every call, including the first one, so the row count always matches the
        // new list.
        m_ListView.Refresh(ListItemCount(), true);


        DispSwitch((ListItemCount() > 0) ? true : false, _noneItemText);
    }
    
    /// <summary>
    /// NGUIのアニメーション開始時のコールバック関数(現在未使用)
    /// </summary>
    /// <param name="item">アニメーションを開始するアイテム</param>
    /// <param name="enable">固定バンドを有効にする場合はtrue</param>
    /// <param name="isRefresh">ListViewを更新するかどうかのフラグ</param>
    public void OnAnimationStart(IListItem item, bool enable, bool isRefresh) { }

    /// <summary>
    /// NGUIのアイテム生成時のコールバック関数(現在未使用)
    /// </summary>
    /// <param name="_listItem">参照アイテム</param>
    public void OnInitItem(IListItem _listItem) { }
    
    /// <summary>
    /// NGUIのアイテム初期化時のコールバック関数
    /// </summary>
    /// <param name="_idx">インデックス</param>
    /// <param name="_listItem">参照アイテム</param>
    public void OnUpdateItem(int _idx, IListItem _listItem)
    {
        // Indices outside the current list are ignored, since the list can shrink between
        // refreshes.
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }
        
        ChatGroupListItem item = (ChatGroupListItem)_listItem;
        // The currently selected group id is passed to every row, so each row can compare it with
        // its own group.
        item.Initialize(_idx, m_ulCurrentChatGroupId, m_List[_idx], m_OnClickGroupBtn, m_OnLongClickGroupBtn, m_OnClickSetting);
    }
    
    /// <summary>
    /// リスト要素数を取得
    /// </summary>
    /// <returns>リスト要素数</returns>
    protected override int ListItemCount()
    {
        return m_List.Count;
    }
    
    /// <summary>
    /// リストの要素数上限を取得(無効化)
    /// </summary>
    /// <returns>リストの要素数上限</returns>
    protected override int ListItemMaxCount()
    {
        return m_List.Count;
    }
    
    /// <summary>
    /// リストのセル数を取得
    /// </summary>
    /// <returns>リストのセル数</returns>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// ソートパラメータをセットする
    /// </summary>
    /// <param name="_category">ソート種別</param>
    /// <param name="_order">ソートカテゴリー内の順序</param>
    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;
        m_SortAlgorithm = DefaultSort;
        // DefaultSort does not read this sign, so ascending and descending give the same order.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;      // 昇順:True 降順:False
    }
    
    /// <summary>
    /// ソートを実行する
    /// </summary>
    /// <param name="_category">ソート種別</param>
    /// <param name="_order">ソートカテゴリー内の順序</param>
    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
        // The lambda reads m_SortAlgorithm when called, so SetSortParam must come first.
        m_List.Sort((ChatGroupData a, ChatGroupData b) => m_SortAlgorithm(a, b));
    }
    
    /// <summary>
    /// ソーティングをデフォルトの順番にする
    /// </summary>
    /// <param name="a">比較要素A</param>
    /// <param name="b">比較要素B</param>
    /// <returns>int ソート要素(0:同じ 1以上:AがBより後 -1以下:AがBより前)</returns>
    private int DefaultSort(ChatGroupData a, ChatGroupData b)
    {
        int ret = (int)a.kind - (int)b.kind;
        if (ret == 0)
        {
            // Within a kind, newest chat first; the time difference is truncated to whole seconds.
            ret = Math.Sign(Math.Truncate((b.lastChatTime - a.lastChatTime).TotalSeconds));
            if (ret == 0)
            {
                // Last tie-break by chatGroupId after casting the ulong ids to int.
                ret = (int)a.chatGroupId - (int)b.chatGroupId;
            }else
            {
                return ret;
            }
        }
    
        return ret;
    }

    /// <summary>
    /// GetResSubGroupId
    /// </summary>
    /// <returns>サブグループID</returns>	
    protected override uint GetResSubGroupId()
    {	
        return 1;	
    }
}
