/*
 * Shop list controller that lays ShopData out two per row in a ListView. Initialize sets up
 * sorting, stores the list and the age callbacks, sizes the view to ceil(count/2) rows and shows a
 * "no items" text when the list is null or empty. ListRefresh swaps the list and redoes the row
 * count. When the view asks for a row, OnUpdateItem hands that row's slice of the list to a
 * ShopListBaseItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム購入一覧コンポーネント
/// </summary>
public class ShopListComponent : SortListComponent, ListView.IListController
{
	private delegate int SortAlgorithm( ShopData a, ShopData b );
	[SerializeField] private RectTransform m_Offset = null;
	private List<ShopData> m_List;

	private SortAlgorithm m_SortAlgorithm;

	readonly int MAX_CELL = 1;

	private Func<bool> m_AgeCheck;
	private Action<bool> m_AgeSet;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(List<ShopData> _list, int _sortParam = 0, Func<bool> _ageCheck = null, Action<bool> _ageSet = null)
	{
		// base.Initialize updates the sort label before SetAdditionalFunc switches the sort
		// buttons on, so the label is set only if the button was already active.
		base.Initialize(_sortParam);
		SetAdditionalFunc(true, true);

		m_List = _list;
		m_AgeCheck = _ageCheck;
		m_AgeSet = _ageSet;

		float scrollOffset = 0;
		if (m_Offset != null)
		{
			// The offset transform's width becomes the scroll offset; with no offset it stays 0.
			scrollOffset = m_Offset.GetWidth();
		}

		// The row count rounds up: 5 items at 2 per row gives ceil(2.5) = 3 rows.
		m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, scrollOffset);
		DispSwitch((m_List != null && m_List.Count > 0) ? true : false, TextGetter.Get("Shop_Popup_Item_None"));
		AddListSize();
	}

	public void ListRefresh(List<ShopData> _list)
	{
		m_List = _list;
		// Uses the same row count as Initialize, and the safe-area widening is applied again after
		// the refresh.
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()));
		AddListSize();
	}

	// Cell(アイテムのプレハブ)幅足す
	private void AddListSize()
	{
		// On devices with a safe area, the list widens by one 110-unit cell over the width the list
		// view has just set for its rows.
		Rect area = SafeAreaPlugin.GetSafeArea();
		if (area.y > 0)
		{
			float currentSize = m_ListView.transform.GetRectTransform().GetWidth();
			float cellSize = 110f;
			m_ListView.transform.GetRectTransform().SetWidth(currentSize + cellSize);
		}
	}

	/// <summary>
	/// アニメーション開始時のコールバック
	/// </summary>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
		if (item is ShopListBaseItem)
		{
			ShopListBaseItem castedItem = (ShopListBaseItem)item;
			if (isRefresh)
			{
				// On refresh, each row's animator is enabled only when that row's own GameObject
				// is active.
				castedItem.ChangeAnimatorEnable(castedItem.gameObject.activeSelf);
			}
		}
	}

	/// <summary>
	/// ItemBaseリスト要素初期化
	/// </summary>
	/// <param name="listItem">自身のインターフェィス</param>
	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// ItemBaseリスト要素更新
	/// </summary>
	/// <param name="idx">インデックス</param>
	/// <param name="listItem">自身のインターフェイス（t_ItemListItem）</param>
	public void OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// リストアイテム更新

		// シンプルなListViewのもの リストデータのインデックス開始
		int startListIndex = idx * ListItemCellCount();
		// 1行に[ListItemCellCount]固定数のアイテムリストコンポーネント。要素数確認→存在しなければスルー
		int endListIndex = (idx * ListItemCellCount() + (ListItemCellCount() - 1));
		// A row that starts past the data is left untouched; with 7 items, row 4 starts at 8.
		if (startListIndex >= ListItemCount())
		{
			return;
		}
		// 1行の要素からアイテム数とデータを作成
		ShopListBaseItem castedItem = (ShopListBaseItem)listItem;
		// With 7 items, row 3 spans 6 to 7. Index 7 is past the end, so maxCount is 7 - 6 = 1 and
		// GetRange(6,1) takes the last item; a full row takes 2.
		int maxCount;
		// マックス処理
		if (endListIndex >= ListItemCount())
		{
			maxCount = (ListItemCount() - startListIndex);
		}
		else
		{
			maxCount = ListItemCellCount();
		}
		castedItem.Initialize(idx, ListItemCellCount(), m_List.GetRange(startListIndex, maxCount), m_AgeCheck, m_AgeSet);
	}

	/// <summary>
	/// アイテム数取得
	/// </summary>
	/// <returns>リストで生成するアイテムの数</returns>
	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// Max値取得
	/// </summary>
	/// <returns></returns>
	protected override int ListItemMaxCount()
	{
		return 0;
	}

	/// <summary>
	/// アイテムリスト一列表示アイコン数
	/// </summary>
	/// <returns></returns>
	protected override int ListItemCellCount()
	{
		return 2;
	}

	/// <summary>
	/// ソートパラメータの設定
	/// </summary>
	/// <param name="_category">カテゴリ</param>
	/// <param name="_order">昇降順</param>
	protected override void SetSortParam(int _category, bool _order)
	{
		m_SortCategory1 = _category;
		m_SortOrder1 = _order;
		// Every sort uses DefaultSort, which returns 0 for every pair, so no category defines an
		// order between items.
		m_SortAlgorithm = DefaultSort;
		// The order value is 1 for ascending and -1 for descending.
		m_SortOrderValue1 = (m_SortOrder1) ? 1 : -1;
	}

	protected override void Sort(int _category, bool _order)
	{
		SetSortParam(_category, _order);
		m_List.Sort((ShopData a, ShopData b) =>
		{
			return m_SortAlgorithm(a, b);
		}
		);
	}

	// デフォルトソート
	private int DefaultSort(ShopData a, ShopData b)
	{
		return 0;
	}

	protected override uint GetResSubGroupId()
	{
		return 10;
	}
}
