/*
 * Shows a sortable, scrolling list of the player's units in rows of three, from which limit-break
 * material is picked. Initialize or ParamUpdate stores the list, sorts it in place by the saved
 * category and order, tells the ListView how many rows exist, and toggles the empty-list message.
 * The ListView then calls OnUpdateItem for each visible row. That method slices out the row's
 * units and passes them, with the select and check callbacks, to a UnitLimitBreakListBaseItem.
 * Whatever category is passed, SetSortParam picks user unit id order and writes the choice back to
 * PlayerManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class UnitLimitBreakListComponent : SortListComponent, ListView.IListController
{
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	private List<UserUnitData> m_List;

	private UnitLimitBreakListComponent.SortAlgorithm m_SortAlgorithm;

	private Action<ulong> m_CallbackSelect;

	private Func<ulong, bool> m_CallbackCheck;

	/// <summary>
	/// Fixed number of units per row; the row count is ceil(count / 3), so 7 units make 3 rows.
	/// </summary>
	private static int MAX_CELL = 3;

	public void Initialize(List<UserUnitData> _list, int _sortParam, Action<ulong> _select, Func<ulong, bool> _check)
	{
		base.Initialize(_sortParam, 0, false);
		base.SetAdditionalFunc(true, true);
		this.m_List = _list;
		this.m_CallbackSelect = _select;
		this.m_CallbackCheck = _check;
		// Only category 1 is offered in the sort menu, and it is also the only case SetSortParam
		// names.
		this.m_SortCategoryList.Add(1);
		// Sorting runs before the ListView is set up, so the first rows are built from the ordered
		// list.
		this.Sort(this.m_SortCategory1, this.m_SortOrder1);
		this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), 8, 0f, false);
		base.DispSwitch((this.ListItemCount() <= 0) ? false : true, TextGetter.Get("List_LimitBreakMaterialNone"));
		this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());
	}

	public void ParamUpdate(List<UserUnitData> _list)
	{
		this.m_List = _list;
		this.Sort(this.m_SortCategory1, this.m_SortOrder1);
		this.ListRefresh();
		base.DispSwitch((this.ListItemCount() <= 0) ? false : true, TextGetter.Get("List_LimitBreakMaterialNone"));
		this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());
	}

	public void ListRefresh()
	{
		this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), false);
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	public void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// Row idx covers list indices idx*3 through idx*3+2. With 7 units, row 2 starts at 6 and
		// its endIndex 8 is past the end, so count becomes 1.
		int startIndex = idx * this.ListItemCellCount();
		int endIndex = idx * this.ListItemCellCount() + (this.ListItemCellCount() - 1);
		// A row past the data is left as it is.
		if (startIndex >= this.ListItemCount())
		{
			return;
		}
		UnitLimitBreakListBaseItem component = (UnitLimitBreakListBaseItem)listItem;
		int count;
		if (endIndex >= this.ListItemCount())
		{
			count = this.ListItemCount() - startIndex;
		}
		else
		{
			count = this.ListItemCellCount();
		}
		component.Initialize(idx, this.m_List.GetRange(startIndex, count), this.m_CallbackSelect, this.m_CallbackCheck, new Func<string, AlphaSplitAtlas>(this.GetAtlas));
	}

	protected override int ListItemCount()
	{
		return this.m_List.Count;
	}

	protected override int ListItemMaxCount()
	{
		return (int)SingletonMonoBehaviour<PlayerManager>.Instance.mMaxUnitCount;
	}

	protected override int ListItemCellCount()
	{
		return UnitLimitBreakListComponent.MAX_CELL;
	}

	protected override void SetSortParam(int _category, bool _order)
	{
		this.m_SortCategory1 = _category;
		this.m_SortOrder1 = _order;
		switch (this.m_SortCategory1)
		{
		case 1:
			this.m_SortAlgorithm = new UnitLimitBreakListComponent.SortAlgorithm(this.GetTimeSort);
			break;
		default:
			this.m_SortAlgorithm = new UnitLimitBreakListComponent.SortAlgorithm(this.GetTimeSort);
			break;
		}
		// Ascending gives +1 and descending -1; each comparison is multiplied by this value to
		// flip the direction.
		this.m_SortOrderValue1 = ((!this.m_SortOrder1) ? -1 : 1);
		// The category is saved with its sign, so category 1 descending is stored as -1.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(UserConfigData.eSortScene.Unit1, Mathf.Abs(this.m_SortCategory1) * this.m_SortOrderValue1);
	}

	protected override void Sort(int _category, bool _order)
	{
		this.SetSortParam(_category, _order);
		this.m_List.Sort(delegate(UserUnitData a, UserUnitData b)
		{
			return this.m_SortAlgorithm(a, b);
		});
	}

	private int DefaultSort(UserUnitData a, UserUnitData b)
	{
		return (int)(a.unitId - b.unitId);
	}

	private int GetTimeSort(UserUnitData a, UserUnitData b)
	{
		// Ties fall back to master unitId order, which the sort direction does not flip.
		int diff = (int)a.UserUnitId - (int)b.UserUnitId;
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	private int LvSort(UserUnitData a, UserUnitData b)
	{
		int diff = a.level - b.level;
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	protected override uint GetResSubGroupId()
	{
		return 1u;
	}
}
