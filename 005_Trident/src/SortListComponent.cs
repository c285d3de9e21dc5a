/*
 * Base for list components with a sort popup. It tracks a primary and a secondary sort category
 * and order, shows the primary choice on a label, and leaves the sorting itself to the subclass.
 * Initialize decodes the starting sort from signed params. The sort button opens SortCategoryView,
 * whose result comes back through PopupClose. When the category changes, PopupClose demotes the
 * old primary to secondary, then calls CallSort to sort and refresh the list view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 汎用ソートリストコンポーネント
/// </summary>
public abstract class SortListComponent : BaseListComponent
{
	[Header("----- SortListComponent -----------------")]

	[SerializeField]
	private GameObject m_SortCategoryButton = null;

	[SerializeField]
	private Text m_SortCategoryText = null;

	[SerializeField]
	private GameObject m_SortOrderButton = null;

	[SerializeField]
	private Text m_SortOrderText = null;

	/// <summary>
	/// Category ids 1, 3, 4 and 5 have their own label texts; any other id shows the get-time
	/// label.
	/// </summary>
	protected int m_SortCategory1 = 0;

	protected int m_SortCategory2 = 0;

	protected bool m_SortOrder1 = true;

	protected bool m_SortOrder2 = true;

	/// <summary>
	/// Subclasses set these in SetSortParam; this class only copies the primary value into the
	/// secondary slot.
	/// </summary>
	protected int m_SortOrderValue1 = 0;

	protected int m_SortOrderValue2 = 0;

	/// <summary>
	/// Created empty by Initialize and passed to the sort popup.
	/// </summary>
	protected List<int> m_SortCategoryList;

	/// <summary>
	/// ソートパラメータの設定
	/// </summary>
	/// <param name="_category">カテゴリ</param>
	/// <param name="_order">昇降順</param>
	protected abstract void SetSortParam(int _category, bool _order);

	/// <summary>
	/// ソート
	/// </summary>
	/// <param name="_category">カテゴリ</param>
	/// <param name="_order">昇降順</param>
	protected abstract void Sort(int _category, bool _order);

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(int _sortParam1, int _sortParam2 = 0, bool _isTutorial = false)
	{
		base.Initialize();
		m_SortCategoryList = new List<int>();

		// The tutorial ignores both params and uses category 1 ascending with no secondary
		// category.
		if ( _isTutorial )
		{
			m_SortCategory1 = 1;
			m_SortOrder1 = true;
			m_SortCategory2 = 0;
			m_SortOrder2 = true;
		}
		else
		{
			// A param's sign gives the order and its absolute value the category. -3 means
			// category 3 descending; 0 means category 1 ascending for the primary and category 0
			// for the secondary.
			m_SortCategory1 = (_sortParam1 == 0) ? 1 : Mathf.Abs( _sortParam1 );
			m_SortOrder1 = (_sortParam1 < 0) ? false : true;
			m_SortCategory2 = (_sortParam2 == 0) ? 0 : Mathf.Abs( _sortParam2 );
			m_SortOrder2 = (_sortParam2 < 0) ? false : true;
		}

		UpdateDispCategory();
	}

	/// <summary>
	/// ソートボタンの表示ON/OFF。拡張外要素を追加するために分けている
	/// </summary>
	/// <param name="_isExtension"></param>
	/// <param name="_isSort"></param>
	public void SetAdditionalFunc(bool _isExtension, bool _isSort)
	{

		// _isExtension has no effect; only _isSort is used.
		SetAdditionalFunc(_isSort);

	}

	public void SetAdditionalFunc( bool _isSort )
	{
		// Each sort control is optional, and a null one is skipped.
		if ( m_SortCategoryButton != null )
		{
			m_SortCategoryButton.SetActive( _isSort );
		}

		if ( m_SortOrderButton != null )
		{
			m_SortOrderButton.SetActive( _isSort );
		}

		if ( m_SortCategoryText != null )
		{
			m_SortCategoryText.gameObject.SetActive( _isSort );
		}

		if ( m_SortOrderText != null )
		{
			m_SortOrderText.gameObject.SetActive( _isSort );
		}
	}

	public void PlaySE(string se)
	{
		SoundManager.PlaySE(se, 1f, null);
	}

	/// <summary>
	/// Get CanvasSortingOrder
	/// </summary>
	/// <returns>Canvas SortingOrder</returns>
	protected virtual int GetCanvasSortingOrder()
	{
		return 0;
	}

	/// <summary>
	/// ソート
	/// </summary>
	public void OnClickCategorySort()
	{
		// The default tap guard is black at 0.8 alpha.
		Color inColor = UtilColor.Black;
		inColor.a = 0.8f;
		OnClickCategorySort(inColor);
	}

	/// <summary>
	/// ソート
	/// </summary>
	public void OnClickCategorySort(Color32 Color)
	{
		MenuManager.OpenPopup<SortCategoryView>((v) =>
		{
			// The popup opens with the current primary sort and reports the choice to PopupClose.
			v.Init(m_SortCategory1, m_SortOrder1, m_SortCategoryList, PopupClose, GetCanvasSortingOrder());
		},
		new Vector3(0.0f, 0.0f, -500.0f), Color);
	}

	/// <summary>
	/// Popupを閉じる
	/// </summary>
	protected void PopupClose(int _category, bool _asc)
	{
		MenuManager.ClosePopup<SortCategoryView>();

		bool update = false;

		// The same category with the same order changes nothing and skips the resort. A new
		// category demotes the old primary: primary 3 ascending, then choosing 4 descending, gives
		// primary 4 descending and secondary 3 ascending.
		if (m_SortCategory1 == _category)
		{
			if (m_SortOrder1 == _asc)
			{
			}
			else
			{
				m_SortOrder1 = _asc;
				update = true;
			}
		}
		else
		{
			m_SortCategory2 = m_SortCategory1;
			m_SortOrder2 = m_SortOrder1;
			m_SortOrderValue2 = m_SortOrderValue1;
			m_SortCategory1 = _category;
			m_SortOrder1 = _asc;
			update = true;
		}

		if (update)
		{
			UpdateDispCategory();
			CallSort();
		}
	}

	protected virtual void CallSort()
	{
		Sort(m_SortCategory1, m_SortOrder1);

		// After sorting, the row count is recomputed as ceil(count / cells per row).
		m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);
	}

	/// <summary>
	/// カテゴリの更新
	/// </summary>
	private void UpdateDispCategory()
	{
		// Returns without updating when the category button is missing or inactive, so the label
		// keeps its old text in that case.
		if ( m_SortCategoryButton == null || !m_SortCategoryButton.activeSelf )
		{
			return;
		}

		string categoryString = string.Empty;

		switch( m_SortCategory1 )
		{
		case 1:
			categoryString = TextGetter.Get( "Sort_CategoryGetTime" );
			break;
		case 3:
			categoryString = TextGetter.Get( "Sort_CategoryLevel" );
			break;
		case 4:
			categoryString = TextGetter.Get( "Sort_CategoryType" );
			break;
		case 5:
			categoryString = TextGetter.Get( "Sort_CategoryElement" );
			break;
		default:
			categoryString = TextGetter.Get( "Sort_CategoryGetTime" );
			break;
		}

		string orderString = ( m_SortOrder1 ) ? TextGetter.Get( "Sort_OrderAsc" ) : TextGetter.Get( "Sort_OrderDes" );
		m_SortCategoryText.text = string.Format( TextGetter.Get( "Common_Sort_Format" ), categoryString, orderString );
	}
}
