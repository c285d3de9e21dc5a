/*
 * Shows the unit menu's scrolling grid with a two-level sort and lets callers step to the next or
 * previous unit in sorted order. Initialize sorts by a primary and a secondary category and can
 * report the first unit through _init. It sizes rows from the scroll width in 156-pixel cells,
 * capped at 8. The comparer tries the primary algorithm, then the secondary, then master unitId,
 * and both choices are saved to PlayerManager. The single-category overrides of SetSortParam and
 * Sort are empty, so sorting here goes through the four-argument versions, which CallSort also
 * uses before refreshing the ListView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUI;

public class UnitMenuUnitListComponent : SortListComponent, ListView.IListController
{
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b, int order);

	private const int ONE_CELL_WIDTH = 156;

	private const int MAX_CELL_COUNT = 8;

	private List<UserUnitData> m_List;

	private UnitMenuUnitListComponent.SortAlgorithm m_SortAlgorithm1;

	private UnitMenuUnitListComponent.SortAlgorithm m_SortAlgorithm2;

	private Action<ulong> m_CallbackSelect;

	private Func<ulong, bool> m_CallbackActiveCheck;

	/// <summary>
	/// Tap-guard color passed to the sort popup by OnClickCategorySortRedBack.
	/// </summary>
	private static readonly Color32 POPUP_TAPGUARD_COLOR = new Color32(35, 11, 2, 242);

	private eSortCategory[] m_EnableSortCategories = new eSortCategory[]
	{
		eSortCategory.GetTime,
		eSortCategory.Level,
		eSortCategory.Type,
		eSortCategory.Element
	};

	private int m_CellCount = 3;

	protected virtual string ListNoneText
	{
		get
		{
			return TextGetter.Get("List_UnitNone");
		}
	}

	public void Initialize(List<UserUnitData> _list, int _sortParam, int _sortParam2, Action<ulong> _select, Func<ulong, bool> _activeCheck, Action<ulong> _init)
	{
		base.Initialize(_sortParam, _sortParam2, false);
		base.SetAdditionalFunc(true, true);
		this.m_List = _list;
		this.m_CallbackSelect = _select;
		this.m_CallbackActiveCheck = _activeCheck;
		this.m_ScrollWitdh = this.m_ScrollRect.rect.width;
		// A 700-pixel width gives 4 columns; ListItemCellCount caps the value at 8.
		this.m_CellCount = (int)(this.m_ScrollWitdh / ONE_CELL_WIDTH);
		for (int i = 0; i < this.m_EnableSortCategories.Length; i++)
		{
			this.m_SortCategoryList.Add((int)this.m_EnableSortCategories[i]);
		}
		this.Sort(this.m_SortCategory1, this.m_SortOrder1, this.m_SortCategory2, this.m_SortOrder2);
		// Runs after sorting, so the caller is given the unit now at the top of the list.
		if (_init != null && this.m_List.Count > 0)
		{
			_init(this.m_List[0].UserUnitId);
		}
		this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), 8, 0f, false);
		this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());
	}

	public void ListRefresh()
	{
		this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), false);
	}

	public void ListPosChange(ulong _initSelected)
	{
		int row = 0;
		for (int i = 0; i < this.m_List.Count; i++)
		{
			if (this.m_List[i].UserUnitId == _initSelected)
			{
				// Gives the unit's row, so index 9 with 4 columns is row 2; an id that is not
				// found leaves row 0.
				row = i / this.ListItemCellCount();
				break;
			}
		}
		this.m_ListView.ScrollListView(row, true, false);
	}

	/// <summary>
	/// Shows only the total, which ListItemMaxCount makes equal to the list size.
	/// </summary>
	public override void UpdateDispCount(int now, int max)
	{
		if (this.m_CountText != null)
		{
			this.m_CountText.text = max.ToString();
		}
	}

	protected override void ListRectChangedAction()
	{
		this.m_ScrollWitdh = this.m_ScrollRect.rect.width;
		this.m_CellCount = (int)(this.m_ScrollWitdh / ONE_CELL_WIDTH);
		this.ListRefresh();
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
		if (item is UnitMenuUnitListBaseItem)
		{
			UnitMenuUnitListBaseItem unitMenuUnitListBaseItem = (UnitMenuUnitListBaseItem)item;
			// When the start comes from a refresh, the row's animator is left as it is.
			if (!isRefresh)
			{
				unitMenuUnitListBaseItem.OnAnimationStart(enable);
			}
		}
	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	public virtual void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		int startIndex = idx * this.ListItemCellCount();
		int endIndex = idx * this.ListItemCellCount() + (this.ListItemCellCount() - 1);
		if (startIndex >= this.ListItemCount())
		{
			return;
		}
		UnitMenuUnitListBaseItem component = (UnitMenuUnitListBaseItem)listItem;
		int count;
		if (endIndex >= this.ListItemCount())
		{
			count = this.ListItemCount() - startIndex;
		}
		else
		{
			count = this.ListItemCellCount();
		}
		// _max is the full column count, so a short last row can still show empty frames.
		component.Initialize(idx, this.ListItemCellCount(), this.m_List.GetRange(startIndex, count), new Func<string, AlphaSplitAtlas>(this.GetAtlas), this.m_CallbackSelect, this.m_CallbackActiveCheck);
	}

	protected override int ListItemCount()
	{
		return this.m_List.Count;
	}

	protected override int ListItemMaxCount()
	{
		return this.m_List.Count;
	}

	protected override int ListItemCellCount()
	{
		return (this.m_CellCount < MAX_CELL_COUNT) ? this.m_CellCount : MAX_CELL_COUNT;
	}

	protected override void SetSortParam(int _category, bool _order)
	{
	}

	/// <summary>
	/// Each level is set separately, and each is saved to its own sort scene as a signed category.
	/// </summary>
	private void SetSortParam(int _category1, bool _order1, int _category2, bool _order2)
	{
		this.SetSortParam(_category1, _order1, true, ref this.m_SortAlgorithm1, ref this.m_SortCategory1, ref this.m_SortOrder1, ref this.m_SortOrderValue1);
		this.SetSortParam(_category2, _order2, false, ref this.m_SortAlgorithm2, ref this.m_SortCategory2, ref this.m_SortOrder2, ref this.m_SortOrderValue2);
		SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(this.GetSortScene(), Mathf.Abs(this.m_SortCategory1) * this.m_SortOrderValue1);
		SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(this.GetSortScene2(), Mathf.Abs(this.m_SortCategory2) * this.m_SortOrderValue2);
	}

	private void SetSortParam(int _inCategory, bool _inOrder, bool _isFirst, ref UnitMenuUnitListComponent.SortAlgorithm _algorithm, ref int _sortCategory, ref bool _sortOrder, ref int _sortOrderValue)
	{
		_sortCategory = _inCategory;
		_sortOrder = _inOrder;
		switch (_sortCategory)
		{
		case 1:
			_algorithm = new UnitMenuUnitListComponent.SortAlgorithm(this.GetTimeSort);
			break;
		case 3:
			_algorithm = new UnitMenuUnitListComponent.SortAlgorithm(this.LvSort);
			break;
		case 4:
			_algorithm = new UnitMenuUnitListComponent.SortAlgorithm(this.TypeSort);
			break;
		case 5:
			_algorithm = new UnitMenuUnitListComponent.SortAlgorithm(this.ElementSort);
			break;
		default:
			// An unknown category means get-time order only for the primary level. For the
			// secondary level the previous algorithm is kept; it starts null, and the comparer
			// skips it while null.
			if (_isFirst)
			{
				_algorithm = new UnitMenuUnitListComponent.SortAlgorithm(this.GetTimeSort);
			}
			break;
		}
		_sortOrderValue = ((!_sortOrder) ? -1 : 1);
	}

	protected override void CallSort()
	{
		this.Sort(this.m_SortCategory1, this.m_SortOrder1, this.m_SortCategory2, this.m_SortOrder2);
		this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), true);
	}

	public void OnClickCategorySortRedBack()
	{
		base.OnClickCategorySort(UnitMenuUnitListComponent.POPUP_TAPGUARD_COLOR);
	}

	protected override void Sort(int _category, bool _order)
	{
	}

	private void Sort(int _category1, bool _order1, int _category2, bool _order2)
	{
		this.SetSortParam(_category1, _order1, _category2, _order2);
		this.m_List.Sort(delegate(UserUnitData a, UserUnitData b)
		{
			// The primary and secondary results already include their direction, but the unitId
			// fallback ignores direction.
			int primaryResult = this.m_SortAlgorithm1(a, b, this.m_SortOrderValue1);
			if (primaryResult != 0)
			{
				return primaryResult;
			}
			if (this.m_SortAlgorithm2 != null)
			{
				int secondaryResult = this.m_SortAlgorithm2(a, b, this.m_SortOrderValue2);
				if (secondaryResult != 0)
				{
					return secondaryResult;
				}
			}
			return this.DefaultSort(a, b, 0);
		});
	}

	private int DefaultSort(UserUnitData a, UserUnitData b, int order)
	{
		return (int)(a.unitId - b.unitId);
	}

	/// <summary>
	/// order is +1 or -1 and flips the difference; equal values return 0, so the next level
	/// decides.
	/// </summary>
	private int GetTimeSort(UserUnitData a, UserUnitData b, int order)
	{
		int diff = (int)a.UserUnitId - (int)b.UserUnitId;
		return diff * order;
	}

	private int LvSort(UserUnitData a, UserUnitData b, int order)
	{
		int diff = a.level - b.level;
		return diff * order;
	}

	private int TypeSort(UserUnitData a, UserUnitData b, int order)
	{
		int diff = (int)(a.unitType - b.unitType);
		return diff * order;
	}

	private int ElementSort(UserUnitData a, UserUnitData b, int order)
	{
		int diff = (int)(a.unitElement - b.unitElement);
		return diff * order;
	}

	protected virtual UserConfigData.eSortScene GetSortScene()
	{
		return UserConfigData.eSortScene.Unit1;
	}

	protected virtual UserConfigData.eSortScene GetSortScene2()
	{
		return UserConfigData.eSortScene.Unit2;
	}

	protected override uint GetResSubGroupId()
	{
		return 1u;
	}

	protected override int GetCanvasSortingOrder()
	{
		return 1;
	}

	public UserUnitData NextUnitData(ulong _userUnitId)
	{
		// Finds where the given unit sits in the current sorted order.
		int currentIndex = this.m_List.FindIndex((UserUnitData data) => data.UserUnitId == _userUnitId);
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// After the last unit this wraps to the first; an id that is not found gives -1 + 1, which
		// is index 0.
		int index = (currentIndex + 1 != this.m_List.Count) ? (currentIndex + 1) : 0;
		return this.m_List[index];
	}

	public UserUnitData PrevUnitData(ulong _userUnitId)
	{
		int currentIndex = this.m_List.FindIndex((UserUnitData data) => data.UserUnitId == _userUnitId);
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// If the id is not found, currentIndex is -1 and this yields the last unit.
		int index = (currentIndex - 1 >= 0) ? (currentIndex - 1) : (this.m_List.Count - 1);
		return this.m_List[index];
	}
}
