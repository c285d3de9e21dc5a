/*
 * Lays out user icon ids as a grid of six cells per row for picking an icon. Initialize stores the
 * ids and three callbacks: one told of a pick, one asked whether an icon is selected, and one
 * asked whether it is equipped. DispSwitch receives whether any ids exist along with the
 * empty-list text. The ListView is built only when the list has entries. OnUpdateItem then slices
 * each row's ids and passes them, with the callbacks, to the row item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//****************************************************************
/* < 制作内容 >
 *  ユーザアイコン定型文一覧
*/
//****************************************************************
public class UserIconChangeListComponent : SortListComponent, ListView.IListController
{
    // 1列のセル数
    private static int MAX_CELL = 6;

    /// <summary>
    /// The caller's id list, kept by reference.
    /// </summary>
    private List<uint> m_List;
    private SortAlgorithm m_SortAlgorithm;

    private Action<uint> m_CallbackSelect;
    private Func<uint, int> m_CallbackSelectCheck;
    private Func<uint, int> m_CallbackEquipCheck;

    // ソート処理定義
    private delegate int SortAlgorithm(uint a, uint b);

    /// <summary>
    /// リストの初期化
    /// </summary>
    public void Initialize(List<uint> _list, Action<uint> _select, Func<uint, int> _selectcheck, Func<uint, int> _equipcheck)
    {
        // 基底クラスの初期化
        this.Initialize(0, 0, false);

        // 追加機能の有効設定
        this.SetAdditionalFunc(false, false);

        // リスト情報の設定
        this.m_List = _list;

        // コールバックの設定
        this.m_CallbackSelect = _select;
        this.m_CallbackSelectCheck = _selectcheck;
        this.m_CallbackEquipCheck = _equipcheck;
        
        // リスト表示切り替え
        this.DispSwitch(this.ListItemCount() > 0 ? true : false, TextGetter.Get("User_Icon_Change_None_List"));

        // An empty list skips ListView setup entirely, leaving only the DispSwitch state.
        if (m_List.Count != 0)
        { 
            // リストビュー初期化
            this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()));
        }
    }

    /// <summary>
    /// リストアイテムのリフレッシュ
    /// </summary>
    public void ListRefresh()
    {
        // Rows are the id count over six, rounded up: 7 ids give 2 rows.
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
        int index_min = idx * MAX_CELL;
        // Row idx spans ids idx*6 to idx*6+5. With 7 ids, row 1 spans 6 to 11, so only 7-6 = 1 id
        // is passed.
        int index_max = idx * MAX_CELL + (MAX_CELL - 1);

        // リストの最大カウントを超えていたら操作しない
        if (index_min >= this.m_List.Count) { return; }

        // リストアイテムの取得
        UserIconChangeLIstBaseItem item = (UserIconChangeLIstBaseItem)listItem;

        int list_count;
        if (index_max >= this.m_List.Count)
        {
            list_count = this.m_List.Count - index_min;      // リストの最大数にマスクする
        }
        else
        {
            list_count = MAX_CELL;              // カウント最大
        }

        // アイテムの初期化
        item.Initialize(idx, this.m_List.GetRange(index_min, list_count), this.m_CallbackSelect, this.m_CallbackSelectCheck, this.m_CallbackEquipCheck, this.GetAtlas);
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

        // All categories use DefaultSort, which rates every pair equal, so no key orders the ids.
        this.m_SortAlgorithm = this.DefaultSort;

        this.m_SortOrderValue1 = this.m_SortOrder1 ? 1 : -1;
    }

    /// <summary>
    /// リスト情報ソート
    /// </summary>
    protected override void Sort(int _category, bool _order)
    {
        this.SetSortParam(_category, _order);
        this.m_List.Sort((uint a, uint b) =>
        {
            return this.m_SortAlgorithm(a, b);
        });
    }

    // 念のため同条件になったときの初期ソート関数
    private int DefaultSort(uint a, uint b)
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
