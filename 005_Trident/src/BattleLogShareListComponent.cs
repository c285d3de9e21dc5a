using System;
using System.Collections.Generic;
using static ListView;
using UnityEngine;

/// <summary>
/// バトルログの共有時に表示する ListView
/// </summary>
public class BattleLogShareListComponent : SortListComponent, IListController
{
    /// <summary>
    /// バトルログ共有グループデータリスト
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
    /// 現在の共有対象のチャットグループID
    /// </summary>
    private ulong m_ulCurrentChatGroupId;

    /// <summary>
    /// GetResSubGroupId
    /// </summary>
    /// <returns>サブグループID</returns>
    protected override uint GetResSubGroupId()
    {
        return 0;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_ulCurrentChatGroupId">現在のグループID</param>
    /// <param name="_list">ListViewに表示する内容リスト</param>
    /// <param name="_onClickGroupBtn">グループボタンを押した時のコールバック</param>
    /// <param name="_noneItemText">リスト要素が存在しない場合に表示する説明文</param>
    /// <param name="_prefabItemCount">リストに登録する申請者のPrefab数</param>
    public void Initialize(ulong _ulCurrentChatGroupId, List<ChatGroupData> _list, Action<object> _onClickGroupBtn, string _noneItemText, int _prefabItemCount = 8) {
        Initialize();
        this.m_OnClickGroupBtn = _onClickGroupBtn;
        this.m_List = _list;
        
        // The list is sorted in place before the ListView is built, so row indices passed to
        // OnUpdateItem refer to the sorted order and the caller's list is reordered too.
        Sort(m_SortCategory1, m_SortOrder1);        // 要素のソート
        // The ListView is sized from the count after sorting; with one cell per row the row count
        // equals the item count.
        m_ListView.Initialize(this, ListItemCount(), _prefabItemCount);        // リスト要素数に応じて、ListViewの要素数はソート後に初期化する

        // When the list is empty the none-item text is shown instead of rows.
        DispSwitch((ListItemCount() > 0) ? true : false, _noneItemText);
    }
    
    /// <summary>
    /// NGUIのアニメーション開始時のコールバック関数(現在未使用)
    /// </summary>
    /// <param name="item">アニメーションを開始するアイテム</param>
    /// <param name="enable">固定バンドを有効にする場合はtrue</param>
    /// <param name="isRefresh"></param>
    public void OnAnimationStart(IListItem item, bool enable, bool isRefresh) { }

    /// <summary>
    /// NGUIのアイテム生成時のコールバック関数
    /// </summary>
    /// <param name="listItem">参照アイテム</param>
    public void OnInitItem(IListItem _listItem) { }
    
    /// <summary>
    /// NGUIのアイテム初期化時のコールバック関数
    /// </summary>
    /// <param name="_idx">インデックス</param>
    /// <param name="_listItem">参照アイテム</param>
    public void OnUpdateItem(int _idx, IListItem _listItem)
    {
        // リストのインデックス番号チェック
        if (_idx < 0 || _idx >= m_List.Count)
        {
            // Indices outside the current list are ignored, since the ListView may ask for rows
            // beyond a shorter list.
            return;
        }
        
        BattleLogShareListItem item = (BattleLogShareListItem)_listItem;
        item.Initialize(_idx, m_List[_idx], m_OnClickGroupBtn);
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
        // The upper limit follows the current count, so it never caps the list.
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
    /// 要素のソートパラメータをセットする
    /// </summary>
    /// <param name="_category">ソート種別</param>
    /// <param name="_order">ソートカテゴリー内の順序</param>
    protected override void SetSortParam(int _category, bool _order)
    {
        m_SortCategory1 = _category;
        m_SortOrder1 = _order;
        m_SortAlgorithm = DefaultSort;
        // 1 means ascending and -1 descending; DefaultSort does not read this value, so the order
        // is the same either way.
        m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;      // 昇順:True 降順:False
    }
    
    /// <summary>
    /// 要素をソートする
    /// </summary>
    /// <param name="_category">ソート種別</param>
    /// <param name="_order">ソートカテゴリー内の順序</param>
    protected override void Sort(int _category, bool _order)
    {
        SetSortParam(_category, _order);
        // The lambda reads m_SortAlgorithm at call time, so it must be set by SetSortParam before
        // sorting.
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
        // Sort by kind first, lower kind values first.
        int ret = (int)a.kind - (int)b.kind;
        if (ret == 0)
        {
            // Within a kind, the most recent lastChatTime comes first; the difference is truncated
            // to whole seconds, so chats less than a second apart compare as equal here.
            ret = Math.Sign(Math.Truncate((b.lastChatTime - a.lastChatTime).TotalSeconds));
            if (ret == 0)
            {
                // Final tie-break by ascending chatGroupId; the ulong ids are cast to int before
                // subtracting, so only their low bits take part.
                ret = (int)a.chatGroupId - (int)b.chatGroupId;
            }else
            {
                return ret;
            }
        }
    
        return ret;
    }
}
