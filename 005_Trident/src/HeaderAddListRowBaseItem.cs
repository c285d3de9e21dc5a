/*
 * Shows one list-view row that is either a title header or a run of item cells, chosen by the type
 * of a HeaderAddListRowData. Initialize hands the click callback to every cell once. UpdateData
 * then either fills the title text and optional icon, or activates one cell per item, updates it,
 * and hides the leftover cells. HeaderAddListRowData is a read-only holder, and the constructor
 * used fixes its type as Title or Cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 関係・フレンド追加リスト項目.
/// </summary>
public class HeaderAddListRowBaseItem : MonoBehaviour, ListView.IListItem
{
	/// <summary>
	/// Toggled together with m_RootItem so that only the title part or only the cell part is
	/// visible.
	/// </summary>
	[SerializeField]
	private GameObject m_RootTitle;
	[SerializeField]
	private GameObject m_RootItem;

	/// <summary>テーブルのセル.</summary>
	[SerializeField]
	protected List<HeaderAddListRowItem> m_CellList;

	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private AlphaSplitImage m_TitleIcon;

	/// <summary>
	/// 初期化を実行する.
	/// </summary>
	public virtual void Initialize(Action<HeaderAddListRowItem> onClickItem)
	{
		for (int i = 0; i < m_CellList.Count; ++i)
		{
			// テーブルセル初期化.
			m_CellList[i].Initialize(onClickItem);
		}
	}

	/// <summary>
	/// データを更新.
	/// </summary>
	public virtual void UpdateData(HeaderAddListRowData data)
	{
		// None, or any other value, leaves the row exactly as it was.
		switch (data.Type)
		{
			case HeaderAddListRowData.eType.Title:
				SetTitle(data.TitleData);
				break;
			case HeaderAddListRowData.eType.Cell:
				SetItemList(data.ItemList);
				break;
			default:
				break;
		}
	}

	private void SetTitle(HeaderAddListTitleData titleData)
	{
		m_RootTitle.SetActive(true);
		m_RootItem.SetActive(false);

		m_TitleText.text = titleData.Text;

		// The icon is optional. A missing image or an empty sprite name leaves whatever sprite was
		// already there.
		if (m_TitleIcon != null && !string.IsNullOrEmpty(titleData.SpriteName))
		{
				m_TitleIcon.SetSprite(titleData.SpriteName, true);
		}
	}

	private void SetItemList(List<HeaderAddListItemData> list)
	{
		m_RootTitle.SetActive(false);
		m_RootItem.SetActive(true);

		int i = 0;

		// The list must not have more entries than m_CellList has cells. For example, 2 items with
		// 4 cells shows cells 0 and 1, and the next loop, which continues from the same i, hides
		// cells 2 and 3.
		for (; i < list.Count; ++i)
		{
			var item = m_CellList[i];

			item.gameObject.SetActive(true);
			item.UpdateData(list[i]);

		}
		for (; i < m_CellList.Count; ++i)
		{
			m_CellList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lets a caller locate a cell with its own test against arg, such as matching the cell's Data.
	/// </summary>
	public HeaderAddListRowItem FindRow<T>(T arg, Func<HeaderAddListRowItem, T, bool> findFunc)
	{
		return UtilList.Find(m_CellList, arg, findFunc);
	}
}

public class HeaderAddListRowData
{
	public enum eType
	{
		None = 0,
		Title,
		Cell,
	}

	/// <summary>
	/// Only the field matching m_Type is set by the constructor used; the other stays null.
	/// </summary>
	private readonly HeaderAddListTitleData m_TitleData;
	private readonly List<HeaderAddListItemData> m_ListData;
	private readonly eType m_Type;

	/// <summary>
	/// タイトル文字に適用するアンカータイプ.
	/// </summary>
	private TextAnchor m_Anchor = TextAnchor.UpperCenter;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public HeaderAddListRowData(HeaderAddListTitleData data)
	{
		m_TitleData = data;
		m_Type = eType.Title;
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public HeaderAddListRowData(List<HeaderAddListItemData> data)
	{
		m_ListData = data;
		m_Type = eType.Cell;
	}

	public HeaderAddListTitleData TitleData
	{
		get { return m_TitleData; }
	}

	public List<HeaderAddListItemData> ItemList
	{
		get { return m_ListData; }
	}

	public eType Type
	{
		get { return m_Type; }
	}
}
