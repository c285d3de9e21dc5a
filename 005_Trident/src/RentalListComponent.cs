/*
 * Shows rental units in a scrolling grid whose row width follows the scroll area's width, capped
 * at eight cells per row. The list view asks for rows by index, and OnUpdateItem cuts the matching
 * slice from m_List and hands it to a RentalListBaseItem, which fills its cells. NextUnitData and
 * PrevUnitData step through the same list and wrap around at both ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RentalListComponent : HeaderAddListComponent, ListView.IListController
{
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	private const int ONE_CELL_WIDTH = 156;

	private const int MAX_CELL_COUNT = 8;

	private List<RentalUnitData> m_List;

	private SortAlgorithm m_SortAlgorithm;

	private Action<RentalUnitData> m_CallbackSelect;

	private Func<ulong, bool> m_CallbackActiveCheck;

	private int m_CellCount = 3;

	protected virtual string ListNoneText
	{
		get
		{
			return TextGetter.Get("List_UnitNone");
		}
	}

	public void Initialize(List<RentalUnitData> _list, Action<RentalUnitData> _select, Func<ulong, bool> _activeCheck, Action<ulong> _init = null)
	{
		Initialize();
		m_List = _list;
		m_CallbackSelect = _select;
		m_CallbackActiveCheck = _activeCheck;
		m_ScrollWitdh = m_ScrollRect.rect.width;
		// Cells per row is the width divided by 156, truncated, so a 500-wide area gives 3.
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);
		// The row count rounds up so that a partial last row still appears: 10 units at 3 per row
		// give 4 rows.
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 0f, true);
	}

	public override void ListViewRefresh()
	{
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), false);
	}

	public void ListPosChange(ulong _initSelected)
	{
	}

	public override void UpdateDispCount(int now, int max)
	{
		if (m_CountText != null)
		{
			m_CountText.text = max.ToString();
		}
	}

	protected override void ListRectChangedAction()
	{
		// Recomputed on resize so that row width and row count follow the new width.
		m_ScrollWitdh = m_ScrollRect.rect.width;
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);
		ListViewRefresh();
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	public virtual void OnUpdateItem(int idx, ListView.IListItem _listItem)
	{
		// Row idx covers units idx*cells through idx*cells+cells-1. With 3 per row and 10 units,
		// row 3 covers 9 to 11; since the end passes the last unit, count becomes 1 and
		// GetRange(9, 1) is passed.
		int startIndex = idx * ListItemCellCount();
		int endIndex = idx * ListItemCellCount() + (ListItemCellCount() - 1);
		if (startIndex >= ListItemCount())
		{
			return;
		}

		RentalListBaseItem rentalListBaseItem = (RentalListBaseItem)_listItem;
		int count;
		if (endIndex >= ListItemCount())
		{
			count = ListItemCount() - startIndex;
		}
		else
		{
			count = ListItemCellCount();
		}
		rentalListBaseItem.Initialize(idx, ListItemCellCount(), m_List.GetRange(startIndex, count), GetAtlas, m_CallbackSelect, m_CallbackActiveCheck);
	}

	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	protected override int ListItemMaxCount()
	{
		return m_List.Count;
	}

	protected override int ListItemCellCount()
	{
		return (m_CellCount >= MAX_CELL_COUNT) ? MAX_CELL_COUNT : m_CellCount;
	}

	protected virtual UserConfigData.eSortScene GetSortScene()
	{
		return UserConfigData.eSortScene.Unit1;
	}

	protected override uint GetResSubGroupId()
	{
		return 1u;
	}

	public RentalUnitData NextUnitData(ulong _unitId)
	{
		int currentIndex = m_List.FindIndex((RentalUnitData data)=> {
            return ( data.unitId == _unitId );
            });
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// Wraps past the end to the first unit; a missing id gives index -1, and -1 plus one also
		// returns the first unit.
		int index = (currentIndex + 1 != m_List.Count) ? (currentIndex + 1) : 0;
		return m_List[index];
	}

	public RentalUnitData PrevUnitData(ulong _unitId)
	{
		int currentIndex = m_List.FindIndex((RentalUnitData data)=> { 
            return ( data.unitId == _unitId );
            });
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// Wraps before the start to the last unit; a missing id gives -2, which also returns the
		// last unit.
		int index = (currentIndex - 1 >= 0) ? (currentIndex - 1) : (m_List.Count - 1);
		return m_List[index];
	}
}
