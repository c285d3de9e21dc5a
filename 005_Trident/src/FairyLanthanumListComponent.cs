/*
 * Feeds a ListView whose rows each hold two cells. Initialize stores the data list and callbacks,
 * builds the ListView on the first call only, refreshes it with the item count divided by two and
 * rounded up, and switches to the empty display when there are no items. OnUpdateItem takes the
 * slice of data for each visible row and passes it, with the stored callbacks, to a
 * FairyLanthanumListBaseItem. Sorting is a no-op here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUI;
using static ListView;

// 妖精リストの制御(コントロールクラス)
public class FairyLanthanumListComponent : SortListComponent, ListView.IListController {
	// シリアライズ項目
	[SerializeField]
	private RectTransform	m_OffsetItem;

	// 内部変数
	private static int		MAX_CELL = 2;				// リストアイテム1つの最大表示可能件数
	private List<FairyLanthanumUserData>	m_List;		// リストする対象配列全て
	private eMemberKind										m_MemberKind;
	private System.Action<object>					m_CallbackItemTap;
	private System.Action<object>					m_CallbackItemLongTap;
	private System.Func<ulong, bool>			m_CallbackActiveCheck;
	private bool											isListInit = false;

	// リストの初期化
	public void Initialize(List<FairyLanthanumUserData> _list, eMemberKind _memberKind, System.Action<object> _onItemTapCallback,System.Action<object> _onItemLongTapCallback, System.Func<ulong, bool> _activeCheck, string _noneItemText) {
		base.Initialize(0, 0, false);
		m_CallbackItemTap = _onItemTapCallback;
		m_CallbackItemLongTap = _onItemLongTapCallback;
		m_CallbackActiveCheck = _activeCheck;
		m_List = _list;
		m_MemberKind = _memberKind;

		// Later calls skip construction and only refresh. For example, 5 items give CeilToInt(5 /
		// 2f) = 3 rows.
		if (!isListInit) {
			// リスト生成
			m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, m_OffsetItem.GetHeight(), false);
			isListInit = true;
		}
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);

		// 一件もない場合はスプライト切り替わる
		DispSwitch(ListItemCount() > 0 ? true : false, _noneItemText);
	}

	// リスト更新
	public void ListRefresh() {
		// updateを呼ぶ
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
	}

	public void OnAnimationStart(IListItem item, bool enable, bool isRefresh) {
	}

	// リストのイニットをすると呼ばれます
	public void OnInitItem(IListItem _listItem) {
	}

	// リストのUpdateをすると呼ばれます
	public void OnUpdateItem(int _idx, IListItem _listItem) {
		// リストが動いて位置情報が更新されたときに呼ばれます

		int minElement = _idx * ListItemCellCount();
		// Row _idx covers elements _idx*2 through _idx*2+1. With 5 items, row 2 has min 4 and max
		// 5, so setCount is 5 - 4 = 1.
		int maxElement = _idx * ListItemCellCount() + (ListItemCellCount() - 1);

		// Rows at or past the end of the data are left untouched.
		if (minElement >= ListItemCount()) {
			// リスト数の最大数以上の時は何もしない
			return;
		}
		FairyLanthanumUserData tmpData = m_List[_idx];
		FairyLanthanumListBaseItem tmpList = (FairyLanthanumListBaseItem)_listItem;
		int setCount = (maxElement >= ListItemCount()) ? ListItemCount() - minElement : ListItemCellCount();

		tmpList.Initialize(	_idx,
							m_List.GetRange(minElement, setCount),
							m_MemberKind,
							tmpData,
							m_CallbackItemTap,
							m_CallbackItemLongTap,
							m_CallbackActiveCheck,
							GetAtlas);
	}

	protected override int ListItemCount() {
		return m_List.Count;
	}

	protected override int ListItemMaxCount() {
		return m_List.Count;
	}

	protected override int ListItemCellCount() {
		return MAX_CELL;
	}

	// ソートパラメータ設定する(無し)
	protected override void SetSortParam(int _category, bool _order) {
	}

	// ソートする(無し)
	protected override void Sort(int _category, bool _order) {
	}

	protected override uint GetResSubGroupId() {
		return 14;
	}
}
