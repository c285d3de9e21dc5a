/*
 * Feeds a guild member list to a ListView as a one-cell-per-row sort list with sorting left empty,
 * so the caller's order is kept. The first Initialize builds the view for the current count, and
 * later calls and ListRefresh only swap the list and refresh it. OnUpdateItem fills a row from the
 * member at that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドチャット横のメンバー一覧. 1行に1人, 呼び出し側で並べた順(ログイン順)のまま出す
/// </summary>
public class GuildChatMemberListComponent : SortListComponent, ListView.IListController
{
	private List<GuildMemberData> m_List;
	private bool m_IsListInit = false;

	public void Initialize(List<GuildMemberData> _list, List<GuildSortMemberData> _sortUserList, Action<object> _onItemTapCallback)
	{
		Initialize(0, 0, false);
		m_List = _list;

		if (m_IsListInit == false)
		{
			m_ListView.Initialize(this, ListItemCount(), 8, 0f, false);
			m_IsListInit = true;
		}
		else
		{
			m_ListView.Refresh(ListItemCount(), false);
		}
	}

	public void ListRefresh(List<GuildMemberData> _list, List<GuildSortMemberData> _sortUserList)
	{
		m_List = _list;
		m_ListView.Refresh(ListItemCount(), false);
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
		((GuildMemberListItem)_listItem).InitItem();
	}

	public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
	{
		// Indexes at or past the current count are ignored instead of indexing out of range.
		if (_idx >= ListItemCount())
		{
			return;
		}
		((GuildMemberListItem)_listItem).UpdateItem(m_List[_idx]);
	}

	protected override int ListItemCount()
	{
		// A null list counts as empty.
		return m_List == null ? 0 : m_List.Count;
	}

	protected override int ListItemMaxCount()
	{
		return ListItemCount();
	}

	protected override int ListItemCellCount()
	{
		return 1;
	}

	protected override void SetSortParam(int _category, bool _order)
	{
	}

	protected override void Sort(int _category, bool _order)
	{
	}

	protected override uint GetResSubGroupId()
	{
		return (uint)eTorokkoAssets_SubGroup.Decorations;
	}
}
