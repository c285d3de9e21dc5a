/*
 * Drives a scrolling list of help titles with one title per row. Initialize sets up the sort base,
 * keeps the title list and two callbacks, sizes the ListView by row count and switches the list
 * display on or off by whether any titles exist. OnUpdateItem maps a row to a list index and
 * passes the title, the click callback and the selection check to a HelpLeftListItem. Sorting goes
 * through DefaultSort, which returns 0 for every pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpLeftListComponent : SortListComponent, ListView.IListController {

    private delegate int SortAlgorithm(MasterHelpTitle.MasterHelpTitleData a, MasterHelpTitle.MasterHelpTitleData b);

	#region Attribute
	private List<MasterHelpTitle.MasterHelpTitleData> 	m_List;
	private SortAlgorithm								m_SortAlgorithm;
    private Action<uint,int>							m_Callback;
	private Func<int,int>								m_SelectCheck;
	private readonly int 								MAX_CELL = 1;	// 1セルあたりの表示項目数
	#endregion

	/**
	 * @brief 	初期化
	 */
	public void Initialize(List<MasterHelpTitle.MasterHelpTitleData> _list,int _sortParam,Action<uint,int> _callback,Func<int,int> _selectCheck){
		Initialize(_sortParam, 0, false);
		m_List = _list;
        m_Callback = _callback;
		m_SelectCheck = _selectCheck;

		// Listの初期化
		m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), 8, 0, false);
		SetAdditionalFunc(ListItemCount() >0 ? true : false,true);
		DispSwitch(ListItemCount() > 0 ? true : false);
	}

	/**
	 * @brief	リストをリフレッシュ用関数
	 */
	public void ListRefresh() {
		DispSwitch(ListItemCount() > 0 ? true : false);
		// Recomputes the row count the same way, so refresh after changing m_List.
		m_ListView.Refresh( Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()) );
	}	
	
	/**
	 * @brief ヘルプタイトル一覧リストのアイテムのアニメーション開始時の処理
	 */
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) {
	}

	/**
	 * @brief ヘルプタイトル一覧リストのアイテム初期化時の処理
	 */
	public void OnInitItem(ListView.IListItem _listItem) {
	}
	
	/**
	 * @brief ヘルプタイトル一覧リストのアイテム更新時の処理
	 */
	public void OnUpdateItem(int idx, ListView.IListItem listItem){
		// With one item per row the list index equals the row index. Rows past the end of m_List
		// are left untouched.
		int listIndex = idx * this.ListItemCellCount();
		if(listIndex >= m_List.Count){
			return;
		}
		HelpLeftListItem info = (HelpLeftListItem)listItem;
		info.Initialize(listIndex,m_List[listIndex],m_Callback,m_SelectCheck);
	}
	
	/**
	 * @brief ヘルプタイトル一覧の表示数取得
	 */
	override protected int 	ListItemCount () {
		return m_List.Count;
	}
	
	/**
	 * @brief ヘルプタイトル一覧の表示最大数取得
	 */
	override protected int 	ListItemMaxCount () {
		return 0;
	}
	
	/**
	 * @brief ヘルプタイトル一覧の1行の表示数取得
	 */
	override protected int ListItemCellCount() {
		return MAX_CELL;
	}
	
	/**
	 * @brief ソートのパラメータ初期化
	 */
	override protected void SetSortParam(int _category, bool _order) {
		m_SortCategory1 = _category;
		m_SortOrder1 = _order;
		m_SortAlgorithm = DefaultSort;
		// Maps the order flag to +1 for true and -1 for false. DefaultSort does not read this
		// value.
		m_SortOrderValue1 = m_SortOrder1 ? 1 : -1;
	}

	/**
	 * @brief ソート
	 */
	override protected void Sort(int _category, bool _order) {
		SetSortParam(_category, _order);
        // Every comparison treats the two titles as equal.
        m_List.Sort((a, b) => { return m_SortAlgorithm.Invoke(a, b); });
	}

	/**
	 * @brief 標準ソート
	 */
	private int DefaultSort(MasterHelpTitle.MasterHelpTitleData a, MasterHelpTitle.MasterHelpTitleData b) {
		return 0;
	}

	//=============================================
	//Overrideメソッド
	//=============================================
	/**
	 * @brief	リソースのサブグループ番号取得
	 */
	protected override uint GetResSubGroupId() {
		return 11;
	}
}
