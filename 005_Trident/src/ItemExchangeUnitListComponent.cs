/*
 * Lists exchangeable monsters in a grid whose column count follows the scroll area's width. Each
 * list-view row shows a slice of a UserUnitData list. Initialize stores the list and the select
 * and active-check callbacks, computes the columns from the width, and sorts by unitId ascending.
 * It then reports the first unit to the init callback and sets up the list view. A width change
 * recomputes the columns and refreshes. OnUpdateItem passes each row its slice, the atlas getter
 * and both callbacks. ListPosChange scrolls to the row holding a given unit. NextUnitData and
 * PrevUnitData step through the sorted list and wrap around at either end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;
using System.Collections.Generic;

/// <summary>
/// 交換先モンスターをスクロール一覧で表示するコンポーネント.
/// </summary>
public class ItemExchangeUnitListComponent : SortListComponent, ListView.IListController {
	/// <summary>メインコンテンツの数.</summary>
	private List<UserUnitData> m_List;

	/// <summary>アイテムのCellのWidth.</summary>
	private const int ONE_CELL_WIDTH = 156;

	/// <summary>1行に表示できるリストアイテム数の最大値.</summary>
	private const int MAX_CELL_COUNT = 8;

	/// <summary>1行に表示できるリストアイテム数.</summary>
	private int m_CellCount = 3;

	/// <summary>背景用のポップアップ</summary>
	private static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

	/// <summary>タッチ時のコールバック関数.</summary>
	private Action<ulong> m_CallbackSelect;

	/// <summary>タッチが有効かをチェックするコールバック関数.</summary>
	private Func<ulong, bool> m_CallbackActiveCheck;

	//---------------------------------------------
	// プロパティ.
	//---------------------------------------------
	protected virtual string ListNoneText { get { return TextGetter.Get("List_UnitNone"); } }

	//-----------------------------------------
	// デリゲート.
	//-----------------------------------------
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public void Initialize(List<UserUnitData> _list, int _sortParam, Action<ulong> _select, Func<ulong, bool> _activeCheck, Action<ulong> _init)
	{
		// 下層クラス初期化.
		Initialize(_sortParam, 0);

		// 追加機能初期化.
		SetAdditionalFunc(true, true);

		// ローカル変数にセット.
		m_List = _list;
		m_CallbackSelect = _select;
		// Both callbacks are passed unchanged to every row in OnUpdateItem.
		m_CallbackActiveCheck = _activeCheck;

		// リストのCell数を設定.
		m_ScrollWitdh = m_ScrollRect.rect.width;
		// Cells per row come from the scroll width; 500 / 156 truncates to 3, and
		// ListItemCellCount keeps it between 1 and 8.
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);

		// ソート.
		Sort(m_SortCategory1, m_SortOrder1);

		// 最初のユニットをセットする.
		if(_init != null && m_List.Count > 0) { _init(m_List[0].unitId); }

		// リストの初期化.
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()));

		// 所持数を設定.
		UpdateDispCount(ListItemCount(), ListItemMaxCount());
	}

	/// <summary>
	/// リストをリフレッシュする.
	/// </summary>
	public void ListRefresh()
	{
		// リストのリフレッシュ.
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
	}

	/// <summary>
	/// リストの場所を変更する.
	/// </summary>
	public void ListPosChange(ulong _initSelected)
	{
		// 初期状態で選択しているキャラクターを表示していく.
		int fakeDataCount = 0;

		// If the unit is not found, the row stays 0. Dividing the list index by the column count
		// gives the row, so index 7 with 3 columns is row 2.
		for (int i = 0; i < m_List.Count; i++)
		{
			// 選択状態とユーザーIDが一致したら.
			if (m_List[i].unitId == _initSelected)
			{
				fakeDataCount = i / ListItemCellCount();
				break;
			}
		}

		// 何件目までスクロールさせるか.
		m_ListView.ScrollListView(fakeDataCount, true, false);
	}

	/// <summary>
	/// 件数を更新.
	/// </summary>
	public override void UpdateDispCount(int now, int max)
	{
	}

	/// <summary>
	/// リストのサイズ変更時に行う処理.
	/// </summary>
	protected override void ListRectChangedAction()
	{
		// リストのCell数を設定.
		m_ScrollWitdh = m_ScrollRect.rect.width;
		// Same calculation as in Initialize; a width of 800 gives 5 columns. ListRefresh then
		// rebuilds the row count for the new column count.
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);

		// リストのリフレッシュ.
		ListRefresh();
	}

	/// <summary>
	/// アニメーション開始イベントハンドラ.
	/// </summary>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{

	}

	/// <summary>
	/// 初期化イベントハンドラ.
	/// </summary>
	public void OnInitItem(ListView.IListItem _listItem)
	{

	}

	/// <summary>
	/// リスト１セルの上部分設定.
	/// </summary>
	public virtual void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// 仮のデータ数情報を算出.
		int fakeDataCount = idx * ListItemCellCount();
		// This is the last slot of row idx. With 3 columns, row 1 spans list indexes 3 to 5.
		int fakeDataMaxCount = (idx * ListItemCellCount()) + (ListItemCellCount() - 1);

		// 仮のデータが全体数を超えていたら何もしない.
		if (fakeDataCount >= ListItemCount())
		{
			return;
		}

		// アイテム情報の取得.
		UnitMenuUnitListBaseItem work = (UnitMenuUnitListBaseItem)listItem;

		// 表示数を決める.
		int count = 0;

		// 最大値を超えたら残り数を表示数にする.
		if (fakeDataMaxCount >= ListItemCount())
		{
			// The final row takes only what is left. With 10 units and 3 columns, row 3 starts at
			// 9 and gets count 1.
			count = ListItemCount() - fakeDataCount;
		}
		else
		{
			count = ListItemCellCount();
		}

		// 表示数の分のデータをRangeで切り抜く.
		work.Initialize(idx, ListItemCellCount(), m_List.GetRange(fakeDataCount, count), GetAtlas, m_CallbackSelect, m_CallbackActiveCheck);
	}

	/// <summary>
	/// メインコンテンツの数を返す.
	/// </summary>
	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary> 
	/// 最大メインコンテンツの数を返す.
	/// </summary>
	protected override int ListItemMaxCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// 1行あたりのメインコンテンツ数を返す.
	/// </summary>
	protected override int ListItemCellCount() {
		// Clamping keeps the column count, which is also the divisor for the row count, at least 1
		// when the width is under 156 (100 / 156 gives 0, raised to 1). It also caps the count at
		// 8.
		return Mathf.Clamp(m_CellCount, 1, MAX_CELL_COUNT);
	}

	/// <summary>
	/// ソート関数.
	/// </summary>
	protected override void SetSortParam(int _category, bool _order)
	{
	}

	/// <summary>
	/// ソート関数.
	/// </summary>
	protected override void Sort(int _category, bool _order)
	{
		// ユニットID順にソート.
		m_List.Sort(new Comparison<UserUnitData>((UserUnitData a, UserUnitData b) => { return a.unitId.CompareTo(b.unitId); }));
	}

	/// <summary>
	/// リソース読み込みするサブグループIDを返す.
	/// </summary>
	protected override uint GetResSubGroupId()
	{
		return 1u;
	}

	/// <summary>
	/// キャンバスのソート順を返す.
	/// </summary>
	protected override int GetCanvasSortingOrder() {
		return 1;
	}

	/// <summary>
	/// 次のユニットのデータを返す.
	/// </summary>
	public UserUnitData NextUnitData(ulong _userUnitId)
	{
		// 該当IDのデータが現在リストの何番目になるか.
		int index = m_List.FindIndex(data => data.unitId == _userUnitId);

		// A missing id is only logged, so index stays -1. In a non-empty list, -1 + 1 = 0, and the
		// first unit is returned.
		if (index == -1)
		{
			Debug.LogError("想定外");
		}

		// indexが最大数に達したら最初の値を取得,最大数以下ならIDに1足して次の値を取得する.
		int nextDataId = index + 1 == m_List.Count ? 0 : index + 1;

		// 次のデータを返す.
		return m_List[nextDataId];
	}

	/// <summary>
	/// 前のユニットのデータを返す.
	/// </summary>
	public UserUnitData PrevUnitData(ulong _userUnitId)
	{
		// 該当IDのデータが現在リストの何番目になるか.
		int index = m_List.FindIndex(data => data.unitId == _userUnitId);

		// A missing id leaves index at -1, and -2 < 0 wraps it to the last unit. Index 0 also
		// wraps, so with 5 units it gives 4.
		if (index == -1)
		{
			Debug.LogError("想定外");
		}

		// indexが最小数に達したら最大値を取得,最小数以下ならIDから1引いた値を取得する.
		int prevDataId = index - 1 < 0 ? m_List.Count - 1 : index - 1;

		// 前のデータを返す.
		return m_List[prevDataId];
	}
}
