/*
 * Builds a sectioned list of the units released at each player level, up to the maximum level: a
 * title row for each level that has units, followed by cell rows of that level's units. Rows are
 * kept in m_List and passed one per list slot to ScoutListBaseItem, and GetSize gives title rows
 * and cell rows different heights. m_DetailDispList holds the same units in display order, without
 * titles or padding, for NextUnitData and PrevUnitData. Row padding depends on the cells per row,
 * so a width change rebuilds the rows before refreshing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoutListComponent : HeaderAddListComponent, MultiSizeListView.IMultiSizeListController, ListView.IListController
{
	private delegate int SortAlgorithm(UserUnitData a, UserUnitData b);

	private const int ONE_CELL_WIDTH = 156;

	private const int MAX_CELL_COUNT = 8;

	[Header("----- ScoutListComponent -----------------")]
	[SerializeField]
	protected SizeListView m_SizeListView;

	[SerializeField]
	private GameObject m_Indicator;

	private List<ScoutListRowData> m_List;

	private List<UserUnitData> m_DetailDispList;

	private SortAlgorithm m_SortAlgorithm;

	private Action<ulong> m_CallbackSelect;

	private Func<ulong, bool> m_CallbackActiveCheck;

	private int m_CellCount = 3;

	protected virtual string ListNoneText
	{
		get
		{
			return TextGetter.Get("List_UnitNone");
		}
	}

	public void Initialize(Action<ulong> _select, Func<ulong, bool> _activeCheck, Action<ulong> _init = null)
	{
		Initialize();
		m_CallbackSelect = _select;
		m_CallbackActiveCheck = _activeCheck;
		m_ScrollWitdh = m_ScrollRect.rect.width;
		// Cells per row must be set before CreateScoutList, which splits each level's units by it.
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);
		m_List = new List<ScoutListRowData>();
		m_DetailDispList = new List<UserUnitData>();
		CreateScoutList();
		// Removing the handler before adding it keeps a single handler when Initialize is called
		// again.
		m_ListView.OnInitialized -= OnListInitialized;
		m_ListView.OnInitialized += OnListInitialized;
		m_Indicator.SetActive(false);
		// The slot count is the row count itself, because each row record fills one slot.
		m_ListView.Initialize(this, m_List.Count, 8, 0f, false);
	}

	private void CreateScoutList()
	{
		m_List.Clear();
		m_DetailDispList.Clear();
		for (int i = 1; i <= (long)((ulong)SingletonMonoBehaviour<PlayerManager>.Instance.myData.MaxPlayerLevel()); i++)
		{
			List<UserUnitData> releaseUnitDatas = SingletonMonoBehaviour<PlayerManager>.Instance.GetReleaseUnitDatas((uint)i);
			if (releaseUnitDatas != null && releaseUnitDatas.Count > 0)
			{
				// Example: 7 units at 5 per row give 2 rows; the second holds 2 units and 3 empty
				// entries, so every row has exactly the row width.
				int rowCount = Mathf.CeilToInt(releaseUnitDatas.Count / (float)ListItemCellCount());
				m_List.Add(new ScoutListRowData(new ScoutListTitleData(string.Empty, string.Format(TextGetter.Get("Bar_Scout_PlayerLv"), i))));
				for (int j = 0; j < rowCount; j++)
				{
					List<HeaderAddListItemData> rowItems = new List<HeaderAddListItemData>();
					for (int k = 0; k < ListItemCellCount(); k++)
					{
						int unitIndex = j * ListItemCellCount() + k;
						if (unitIndex < releaseUnitDatas.Count)
						{
							// Units of levels above the player's current level are marked locked;
							// at player level 2, units of level 3 and above are locked.
							rowItems.Add(new ScoutListItemData(releaseUnitDatas[unitIndex], i > (long)((ulong)SingletonMonoBehaviour<PlayerManager>.Instance.myData.level)));
							// Only real units go into the detail list, so navigation skips the
							// padding.
							m_DetailDispList.Add(releaseUnitDatas[unitIndex]);
						}
						else
						{
							rowItems.Add(new ScoutListItemData());
						}
					}
					m_List.Add(new ScoutListRowData(rowItems));
				}
			}
		}
	}

	public override void ListViewRefresh()
	{
		m_ListView.Refresh(m_List.Count, false);
	}

	public void ListViewPartRefresh()
	{
		// Refreshes through the size-aware list view rather than the base list view.
		m_SizeListView.PartRefresh(m_List.Count, false);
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

	private void OnListInitialized(ListView view)
	{
		m_Indicator.SetActive(false);
	}

	protected override void ListRectChangedAction()
	{
		m_ScrollWitdh = m_ScrollRect.rect.width;
		m_CellCount = (int)(m_ScrollWitdh / ONE_CELL_WIDTH);
		CreateScoutList();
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
		ScoutListBaseItem scoutListBaseItem = (ScoutListBaseItem)_listItem;
		scoutListBaseItem.Initialize(idx, m_List[idx], GetAtlas, m_CallbackSelect, m_CallbackActiveCheck);
	}

	protected override void OnIconLoaded()
	{
		// After icons load, each row already on screen redraws its visible cells.
		m_ListView.ProcessItem(delegate(ListView.IListItem item)
		{
			ScoutListBaseItem scoutListBaseItem = item as ScoutListBaseItem;
			scoutListBaseItem.UpdateDisplay();
		});
	}

	public Vector2 GetSize(int index)
	{
		ScoutListRowData scoutListRowData = m_List[index];
		if (scoutListRowData == null)
		{
			return Vector2.zero;
		}
        Vector2 vector;
		switch (scoutListRowData.Type)
		{
		case HeaderAddListRowData.eType.Cell:
			// Only the height differs: cell rows are 150, title rows are 45, and None rows take no
			// space.
			vector = new Vector2(0f, 150f);
			break;
		case HeaderAddListRowData.eType.Title:
			vector = new Vector2(0f, 45f);
			break;
		case HeaderAddListRowData.eType.None:
			vector = Vector2.zero;
			break;
		default:
			vector = Vector2.zero;
			Debug.LogError("Unexpected type: " + scoutListRowData.Type);
			break;
		}
		return vector;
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

	public UserUnitData NextUnitData(ulong _unitId)
	{
		int currentIndex = m_DetailDispList.FindIndex((UserUnitData data) => {
            return (data.unitId == _unitId);
        } );
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// Wraps to the first unit after the last; a missing id logs an error and, starting from
		// index -1, also returns the first unit.
		int index = (currentIndex + 1 != m_DetailDispList.Count) ? (currentIndex + 1) : 0;
		return m_DetailDispList[index];
	}

	public UserUnitData PrevUnitData(ulong _unitId)
	{
		int currentIndex = m_DetailDispList.FindIndex((UserUnitData data)=> {
            return ( data.unitId == _unitId );
            });
		if (currentIndex == -1)
		{
			Debug.LogError("想定外");
		}
		// Wraps to the last unit before the first; a missing id gives -2 and returns the last
		// unit.
		int index = (currentIndex - 1 >= 0) ? (currentIndex - 1) : (m_DetailDispList.Count - 1);
		return m_DetailDispList[index];
	}
}
