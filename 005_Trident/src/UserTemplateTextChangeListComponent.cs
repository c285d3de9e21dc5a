/*
 * Shows the user's template texts one per row and routes selection and status checks to the owner
 * by list index. Initialize stores the callbacks and the list, then builds the ListView with one
 * row per text. ListRefresh redraws, and its overload first replaces the list. OnUpdateItem
 * refreshes the count display and then hands each row a one-element slice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//****************************************************************
/* < 制作内容 >
*  ユーザ定型文一覧
*/
//****************************************************************
public class UserTemplateTextChangeListComponent : SortListComponent, ListView.IListController
{
    // 1列のセル数
    private static int MAX_CELL = 1;

    /// <summary>
    /// Public and held by reference, so outside code can read or replace the list the rows are
    /// drawn from.
    /// </summary>
    public List<string> m_List;
    private SortAlgorithm m_SortAlgorithm;

    private Action<int> m_CallbackSelect;
    private Func<int, int> m_CallbackCheck;

    private bool firstFlag = true;

    // ソート処理定義
    private delegate int SortAlgorithm(string a, string b);

    /// <summary>
    /// リストの初期化
    /// </summary>
    public void Initialize(List<string> _list, Action<int> _select, Func<int, int> _check)
    {
        // 基底クラスの初期化
        this.Initialize(0, 0, false);

        this.m_CallbackSelect = _select;
        this.m_CallbackCheck = _check;

        // 追加機能の有効設定
        this.SetAdditionalFunc(false, false);

        // リスト情報の設定
        this.m_List = _list;

        // リスト表示切り替え
        this.DispSwitch(this.ListItemCount() > 0 ? true : false, null);

        // リストビュー初期化
        this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));

    }

    /// <summary>
    /// リストアイテムのリフレッシュ
    /// </summary>
    public void ListRefresh()
    {
        // With one cell per row, the row count equals the text count: 5 texts give 5 rows.
        this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));
    }

    /// <summary>
    /// リストアイテムのリフレッシュ
    /// </summary>
    public void ListRefresh(List<string> _list)
    {
        // Swaps only the reference before redrawing; which row looks selected is decided by the
        // owner's check callback.
        m_List = _list;
        this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));
    }

    /// <summary>
    /// リストの項目更新開始時コールバック
    /// </summary>
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    /// <summary>
    /// アイテム初期化時にListView側から呼ばれるコールバック
    /// </summary>
    public void OnInitItem(ListView.IListItem _listItem)
    {
    }

    /// <summary>
    /// アイテム更新時にListView側から呼ばれるコールバック
    /// </summary>
    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        // リストのカウント計算
        int index_min = idx;
        // With one cell per row, both bounds equal idx, so row 3 maps to index 3 alone; index_min
        // uses idx directly because idx*1 is idx.
        int index_max = idx * MAX_CELL + (MAX_CELL - 1);

        // リストの最大カウントを超えていたら操作しない
        if (index_min >= this.m_List.Count) { return; }

        // リストアイテムの取得
        UserTemplateTextChangeLIstBaseItem item = (UserTemplateTextChangeLIstBaseItem)listItem;

        int list_count;
        // index_max reaches the count only for rows past the end, which the earlier return already
        // skips, so every drawn row takes exactly one text.
        if (index_max >= this.m_List.Count)
        {
            list_count = this.m_List.Count - index_min;      // リストの最大数にマスクする
        }
        else
        {
            list_count = MAX_CELL;              // カウント最大
        }

        // Runs once per drawn row, passing the text count and 0 as the max.
        this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());

        // アイテムの初期化
        item.Initialize(idx, this.m_List.GetRange(index_min, list_count), this.m_CallbackSelect, this.m_CallbackCheck);
    }

    /// <summary>
    /// コンポーネントが管理するリストアイテム数取得
    /// </summary>
    protected override int ListItemCount()
    {
        return this.m_List.Count;
    }
    protected override int ListItemMaxCount()
    {
        return 0;
    }

    /// <summary>
    /// 1列のセル数取得
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// ソート情報設定
    /// </summary>
    protected override void SetSortParam(int _category, bool _order)
    {
        this.m_SortCategory1 = _category;
        this.m_SortOrder1 = _order;

        // Every category maps to DefaultSort, which rates all pairs equal.
        this.m_SortAlgorithm = this.DefaultSort;

        this.m_SortOrderValue1 = this.m_SortOrder1 ? 1 : -1;
    }

    /// <summary>
    /// リスト情報ソート
    /// </summary>
    protected override void Sort(int _category, bool _order)
    {
        this.SetSortParam(_category, _order);
        this.m_List.Sort((string a, string b) =>
        {
            return this.m_SortAlgorithm(a, b);
        });
    }

    // 念のため同条件になったときの初期ソート関数
    private int DefaultSort(string a, string b)
    {
        return 0;
    }

    /// <summary>
    /// リスト部品表示用のサブグループ取得
    /// </summary>
    protected override uint GetResSubGroupId()
    {
        return (uint)IconResource.eResSubGroup.SMALL;
    }
}
