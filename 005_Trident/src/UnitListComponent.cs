/*
 * Displays the player's units as a scrolling, sortable grid whose column count comes from the
 * scroll content width. Initialize and ListRectChangedAction measure that width and work out how
 * many fixed-width cells fit. They spread the leftover pixels as spacing and size the ListView to
 * ceil(count / cells) rows. OnUpdateItem then hands each visible row its slice of the sorted list.
 * SetSortParam chooses a comparison per category and Sort applies it in place; the choice is
 * stored in PlayerManager under the scene from GetSortScene, which subclasses can override along
 * with the empty-list text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitListComponent : SortListComponent, ListView.IListController
{
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	[SerializeField]
	private ToggleComponent m_BtnSwitchList;

	[SerializeField]
	private ToggleComponent m_BtnSwitchSell;

	[SerializeField]
	private Button m_SellExecButton;

	[SerializeField]
	private RectTransform m_ScrollContent;

	[SerializeField]
	private GridLayoutGroup m_layoutItemGrid;

	[SerializeField]
	private int m_One_Cell_Width;

	[SerializeField]
	private int m_max_cell_count;

	private List<UserUnitData> m_List;

	private UnitListComponent.SortAlgorithm m_SortAlgorithm;

	/// <summary>
	/// Categories offered in the sort menu; each one has its own case in SetSortParam.
	/// </summary>
	private eSortCategory[] m_EnableSortCategories = new eSortCategory[]
	{
		eSortCategory.GetTime,
		eSortCategory.Level,
		eSortCategory.Type,
		eSortCategory.Element
	};

	/// <summary>
	/// Columns that fit the current width; Initialize and ListRectChangedAction recompute it from
	/// the scroll content.
	/// </summary>
	private int m_CellCount = 3;

	protected virtual string ListNoneText
	{
		get
		{
			return TextGetter.Get("List_UnitNone");
		}
	}

	public void Initialize(List<UserUnitData> _list, int _sortParam)
	{
		base.Initialize(_sortParam, 0, false);
		base.SetAdditionalFunc(true, true);
		this.m_List = _list;
		this.m_ScrollWitdh = this.m_ScrollContent.rect.width;
		// For example, a width of 700 and a cell width of 156 fit 4 cells, leaving 76 pixels.
		this.m_CellCount = (int)(this.m_ScrollWitdh / this.m_One_Cell_Width);
		// The leftover width is shared among the cells: 76 / 4 gives a spacing of 19, and half of
		// that, 9, becomes the left padding.
		this.m_layoutItemGrid.spacing = new Vector2(((int)(this.m_ScrollWitdh % this.m_One_Cell_Width / this.m_CellCount)), 0f);
		this.m_layoutItemGrid.padding.left = (int)(this.m_layoutItemGrid.spacing.x / 2f);
		for (int i = 0; i < this.m_EnableSortCategories.Length; i++)
		{
			this.m_SortCategoryList.Add((int)this.m_EnableSortCategories[i]);
		}
		this.Sort(this.m_SortCategory1, this.m_SortOrder1);
		this.m_ListView.Initialize(this, Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), 8, 0f, false);
		base.DispSwitch((this.ListItemCount() <= 0) ? false : true, this.ListNoneText);
		this.UpdateDispCount(this.ListItemCount(), this.ListItemMaxCount());
	}

	public void ListRefresh()
	{
		this.m_ListView.Refresh(Mathf.CeilToInt(this.ListItemCount() / (float)this.ListItemCellCount()), false);
	}

	/// <summary>
	/// Runs when the list rect changes size and repeats the layout math from Initialize, so the
	/// rows match the new width.
	/// </summary>
	protected override void ListRectChangedAction()
	{
		this.m_ScrollWitdh = this.m_ScrollContent.rect.width;
		this.m_CellCount = (int)(this.m_ScrollWitdh / this.m_One_Cell_Width);
		this.m_layoutItemGrid.spacing = new Vector2(((int)(this.m_ScrollWitdh % this.m_One_Cell_Width / this.m_CellCount)), 0f);
		this.m_layoutItemGrid.padding.left = (int)(this.m_layoutItemGrid.spacing.x / 2f);
		this.ListRefresh();
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// A short last row gets only the remaining units, and a row beyond the data is left untouched.
	/// </summary>
	public virtual void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		int startIndex = idx * this.ListItemCellCount();
		int endIndex = idx * this.ListItemCellCount() + (this.ListItemCellCount() - 1);
		if (startIndex >= this.ListItemCount())
		{
			return;
		}
		UnitListBaseItem component = (UnitListBaseItem)listItem;
		int count;
		if (endIndex >= this.ListItemCount())
		{
			count = this.ListItemCount() - startIndex;
		}
		else
		{
			count = this.ListItemCellCount();
		}
		component.Initialize(idx, this.m_List.GetRange(startIndex, count), new Func<string, AlphaSplitAtlas>(this.GetAtlas));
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
		// Cells per row are capped at m_max_cell_count even when more would fit the width.
		return (this.m_CellCount < this.m_max_cell_count) ? this.m_CellCount : this.m_max_cell_count;
	}

	protected override void SetSortParam(int _category, bool _order)
	{
		this.m_SortCategory1 = _category;
		this.m_SortOrder1 = _order;
		switch (this.m_SortCategory1)
		{
		case 1:
			this.m_SortAlgorithm = new UnitListComponent.SortAlgorithm(this.GetTimeSort);
			break;
		case 3:
			this.m_SortAlgorithm = new UnitListComponent.SortAlgorithm(this.LvSort);
			break;
		case 4:
			this.m_SortAlgorithm = new UnitListComponent.SortAlgorithm(this.TypeSort);
			break;
		case 5:
			this.m_SortAlgorithm = new UnitListComponent.SortAlgorithm(this.ElementSort);
			break;
		// Any other category falls back to get-time order.
		default:
			this.m_SortAlgorithm = new UnitListComponent.SortAlgorithm(this.GetTimeSort);
			break;
		}
		// The direction multiplier is 1 when the order flag is true and -1 when it is false.
		this.m_SortOrderValue1 = ((!this.m_SortOrder1) ? -1 : 1);
		// The category is saved with its sign, so category 3 descending is stored as -3.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetSortParam(this.GetSortScene(), Mathf.Abs(this.m_SortCategory1) * this.m_SortOrderValue1);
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
		// Every comparison falls back to unitId on ties, and that tie-break stays ascending in
		// both directions.
		int diff = (int)a.UserUnitId - (int)b.UserUnitId;
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	private int LvSort(UserUnitData a, UserUnitData b)
	{
		int diff = a.level - b.level;
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	private int TypeSort(UserUnitData a, UserUnitData b)
	{
		int diff = (int)(a.unitType - b.unitType);
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	private int ElementSort(UserUnitData a, UserUnitData b)
	{
		int diff = (int)(a.unitElement - b.unitElement);
		return (diff != 0) ? (diff * this.m_SortOrderValue1) : this.DefaultSort(a, b);
	}

	protected virtual UserConfigData.eSortScene GetSortScene()
	{
		return UserConfigData.eSortScene.Unit1;
	}

	protected override uint GetResSubGroupId()
	{
		return 1u;
	}

	protected override int GetCanvasSortingOrder()
	{
		return 1;
	}
}
