/*
 * Scrolling stamp grid. Initialize sizes a GridLayoutGroup to the scroll view's width, works out
 * how many stamps each list row holds, then builds a ListView whose rows are StampButtonBaseItem.
 * OnUpdateItem hands each row its slice of the list. Sort orders stamps by stampNo in place;
 * Initialize itself does not sort.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ChatStampListComponent : SortListComponent, ListView.IListController {
	//スタンプソートの定義
	private delegate int	SortAlgorithm(StampButton.StampData a, StampButton.StampData b);

	[SerializeField]
	private GridLayoutGroup	m_layoutItemGrid;

	//ソートしない場合の数字
	private static int	MAX_CELL			= 14;		//リストの最大数

	private List<StampButton.StampData>	m_List;	//オブジェクト忘備用リスト
	private SortAlgorithm				m_SortAlgorithm;

	/// <summary>
	/// Cell width in pixels, used to fit cells across the scroll width.
	/// </summary>
	private	const int	ONE_CELL_WIDTH	= 252;
	/// <summary>
	/// Replaced in Initialize; the value 4 applies only before Initialize runs.
	/// </summary>
	private int			m_CellCount		= 4;

	/********************************
	* 初期化
	********************************/
	public void Initialize(List<StampButton.StampData> _list)
	{
		Initialize( 0, 0, false );		//階層や場所は別リストを特に元にする必要がない

		SetAdditionalFunc(true,true);	//フィルター・ソートは使用しない

		m_List = _list;

		// The same width also sets the gaps. At 1100, the remainder 1100 % 252 = 92 is split over
		// 8 / 2 = 4 gaps, giving 23 px spacing and 11 px left padding after integer truncation.
		float _width = m_ScrollRect.rect.width;
		m_layoutItemGrid.GetRectTransform().SetWidth(_width);

		// Whole cells of 252 that fit, times two: width 1100 gives 4*2 = 8 per list line, so one
		// line looks like two grid rows. Width under 252 still gives one cell, 1*2.
		m_CellCount				= Mathf.Max(1, (int)(_width / ONE_CELL_WIDTH)) * 2;
		//余りを間隔を足して上下の隙間調整関数を調整
		m_layoutItemGrid.spacing	= new Vector2((int)( (_width % ONE_CELL_WIDTH) / (m_CellCount / 2) ), 0);
		//スペース分を足してやるためにパディングを追加
		m_layoutItemGrid.padding.left	= (int)(m_layoutItemGrid.spacing.x / 2);

		//リストの初期化
		m_ListView.Initialize(this, Mathf.CeilToInt( ListItemCount() / (float)ListItemCellCount() ), 8, 0.0f, false );
	}


	/********************************
	* リスト制御基本関数
	********************************/
	/// <summary>
	/// スクロールアニメ
	/// </summary>
	/// <param name="item"></param>
	/// <param name="enable"></param>
	/// <param name="isRefresh"></param>
	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{
	}

	/// <summary>
	/// インスタンスのイニシャライズ
	/// </summary>
	/// <param name="_listItem">List item.</param>
	public void	OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// リスト更新された際の各リストの該当座標更新用のコールバック
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="_listItem"></param>
	public void	OnUpdateItem(int idx, ListView.IListItem listItem)
	{
		// Row idx covers items idx × cells through that start plus cells − 1; with 8 per row, row
		// 1 covers items 8 to 15.
		int idxStart = idx * ListItemCellCount();
		int idxEnd = idx * ListItemCellCount() + (ListItemCellCount() - 1);

		if(idxStart >= ListItemCount()) {
			return;
		}

		StampButtonBaseItem item = (StampButtonBaseItem)listItem;

		int _CellCount;
		// A short last row takes only what is left: 13 stamps at 8 per row give row 1 a start of 8
		// and a length of 5.
		if(idxEnd >= ListItemCount()) {
			_CellCount = ListItemCount() - idxStart;
		}
		else {
			_CellCount = ListItemCellCount();
		}
		item.Initialize( idx, m_List.GetRange(idxStart, _CellCount), GetAtlas );
	}

	/********************************
	* リスト制御基本関数
	********************************/
	protected override	int	ListItemCount()
	{
		return m_List.Count;
	}

	protected override	int	ListItemMaxCount()
	{
		return m_List.Count;
	}

	protected override int	ListItemCellCount()
	{
		// Caps the cells per row at 14: a width of 2300 gives 9 × 2 = 18, which is capped to 14.
		return m_CellCount < MAX_CELL ? m_CellCount : MAX_CELL;
	}


	/********************************
	* ソート関数
	********************************/
	protected override void SetSortParam(int _category, bool _order)
	{
		m_SortCategory1			= _category;
		m_SortOrder1			= _order;
		m_SortAlgorithm			= DefaultSort;
		// DefaultSort does not read this value, so the result is ascending stampNo whichever order
		// is passed.
		m_SortOrderValue1 		= m_SortOrder1 ? 1 : -1;
	}

	protected override void Sort(int _category, bool _order)
	{
		SetSortParam(_category, _order);
		
		m_List.Sort((StampButton.StampData a, StampButton.StampData b) =>
		{
			return m_SortAlgorithm(a, b);
		});
	}

	private int DefaultSort(StampButton.StampData a, StampButton.StampData b)
	{
		// Stamp numbers are subtracted: a 3 and b 7 give −4, so a comes first.
		return a.stampNo - b.stampNo;
	}

	/********************************
	* アセット関数
	********************************/
	protected override uint GetResSubGroupId()
	{
		return (uint)eTorokkoAssets_SubGroup.Stamp;
	}
}
