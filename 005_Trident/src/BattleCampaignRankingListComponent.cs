/*
 * Shows a campaign ranking as a one-column scroll list and, for the list type IN, scrolls it so
 * the current player's row sits near the middle of the view. Initialize or ListUpdate store the
 * data list, type and tap callback, size the list view to one row per entry and toggle the
 * empty-list text. The list view then calls OnUpdateItem to fill each visible row from m_List.
 * Once the list view reports it is built, OnListInitialized hides it and starts
 * InitStartPosChange, which works out a target offset and shows the list again; Update then eases
 * the content to that offset over one second along m_AnimCurve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ランキングデータのリスト
/// </summary>
public class BattleCampaignRankingListComponent : BaseListComponent, ListView.IListController
{
	protected static readonly float READONLY_AUTO_SCROLL_TIME = 1.0f;			// 自動スクロールにかかる時間
	/// <summary>
	/// With one cell per row, the row count passed to the list view equals the number of entries,
	/// e.g. 7 entries give CeilToInt(7 / 1f) = 7 rows.
	/// </summary>
	protected static readonly int MAX_CELL = 1;							// 1アイテムあたりの最大セル数
	public bool IsInit { get; private set; }

	/// <summary>
	/// Fixed row height used only to add up the offset of the rows above the player's row; it is
	/// not taken from the list view.
	/// </summary>
	private const int CONST_MAX_CELL_SIZE						= 110;		// 自動スクロールの計算用の要素サイズ

	//============================================================================
	// オブジェクトとして紐付けているもの
	//============================================================================
	[SerializeField] GameObject											m_objIndicator;
	[SerializeField] UnityEngine.UI.Image								m_AutoScrollMask;				// 自動スクロール中にスクロールさせないための盾
	[SerializeField] AnimationCurve										m_AnimCurve;					// 戦闘記録表示時のカーブ

	//============================================================================
	// Setで引っ張ってくるパラメータ
	//============================================================================
	protected List<BattleCampaignRankingData>							m_List						= null;
	private System.Action<object>										m_tapCallback				= null;
	private BattleCampaignRankingMenu.eBattleCampaignRankingListType	m_Type;

	//============================================================================
	// 自動スクロールのためのパラメーター
	//============================================================================
	private float														m_ScrollTimer;				// 自動スクロールで経過させるための計測
	private bool														m_IsAutoScroll;				// 自動スクロール認識
	private float														m_AutoScrollPos;			// 自動スクロールするpositionY
	private RectTransform												m_ScrollTrans;				// スクロールするためのTransform

	//=================================================================================
	// ここから関数郡
	//=================================================================================
	/// <summary>
	/// 初期処理
	/// </summary>
	private void Awake()
	{
		IsInit			= false;
	}

	/// <summary>
	/// The eased scroll runs only while m_IsAutoScroll is set and the type is IN. On the last step
	/// the timer is clamped to READONLY_AUTO_SCROLL_TIME, so the final position is m_AutoScrollPos
	/// times the curve's value at 1, and the flag is cleared. Example: a target of 305 and a curve
	/// value of 0.5 at 0.5 s put the content at y = 152.5.
	/// </summary>
	private void Update()
	{
		if( m_IsAutoScroll && m_Type == BattleCampaignRankingMenu.eBattleCampaignRankingListType.IN)
		{
			// 計測始める
			m_ScrollTimer			+= Time.deltaTime;
	
			// 設定された時間までぴったりにするため
			if( m_ScrollTimer >= READONLY_AUTO_SCROLL_TIME )
			{
				m_ScrollTimer		= READONLY_AUTO_SCROLL_TIME;
				m_IsAutoScroll		= false;
			}

			// カーブの割合を取得する
			float animRatio			= m_AnimCurve.Evaluate( m_ScrollTimer / READONLY_AUTO_SCROLL_TIME );

			Vector2 nextAutoScrollPos = new Vector2( 0, m_AutoScrollPos * animRatio );
			m_ScrollTrans.anchoredPosition = nextAutoScrollPos;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( List<BattleCampaignRankingData> _list, BattleCampaignRankingMenu.eBattleCampaignRankingListType _type, System.Action<object> _callback )
	{
		Initialize();
		m_List					= _list;
		m_Type					= _type;
		m_tapCallback			= _callback;

		// Removing before adding keeps a single subscription when Initialize runs more than once
		// on the same component.
		m_ListView.OnInitialized -= OnListInitialized;
		m_ListView.OnInitialized += OnListInitialized;

		string noneText					= TextGetter.Get( "BattleCampaign_Ranking_NoneList" );
		DispSwitch( true, noneText );

		// IsInit is set at the end of this method and again in OnListInitialized.
		m_ListView.Initialize( this, Mathf.CeilToInt( ListItemCount() / (float)ListItemCellCount() ), 8, 30f, false );
		m_objIndicator.gameObject.SetActive( false );

		bool isDispCenteringObject	= ListItemCount() > 0;
		DispSwitch( isDispCenteringObject, noneText );

		IsInit						= true;
	}

	/// <summary>
	/// リストの最初の処理
	/// </summary>
	/// <param name="listView">List view.</param>
	private void OnListInitialized( ListView listView )
	{
		// The content RectTransform is cached before the coroutine starts, because
		// InitStartPosChange reads its height and Update moves it.
		m_ScrollTrans			= m_ListView.GetRectTransform();

		// The list is hidden while the start position is worked out; every exit path of
		// InitStartPosChange turns it back on.
		if( ListItemCount() > 0 && m_Type == BattleCampaignRankingMenu.eBattleCampaignRankingListType.IN )
		{
			m_ListView.gameObject.SetActive( false );
			StartCoroutine( InitStartPosChange() );
		}

		IsInit					= true;
	}
	/// <summary>
	/// インジケーターを出す
	/// </summary>
	public void ShowIndicator()
	{
		// インディケータ表示
		m_objIndicator.SetActive( true );
		// データ無し表示
		DispSwitch( false, string.Empty );
	}

	/// <summary>
	/// リストのアップデート
	/// </summary>
	/// <param name="_list"></param>
	/// <param name="_type"></param>
	public void ListUpdate( List<BattleCampaignRankingData> _list, BattleCampaignRankingMenu.eBattleCampaignRankingListType _type )
	{
		m_Type					= _type;
		m_List					= _list;

		// ItemCountが0になるとVIewで消えるので非表示設定
		string noneText			= TextGetter.Get( "BattleCampaign_Ranking_NoneList" );
		DispSwitch( true, noneText );

		// リフレッシュ
		m_ListView.Refresh( Mathf.CeilToInt( ListItemCount() / (float)ListItemCellCount() ), true );

		// 明暗切り替え
		bool isDispCenteringObject	= ListItemCount() > 0;
		DispSwitch( isDispCenteringObject, noneText );

		// インジケータ非表示
		m_objIndicator.gameObject.SetActive( false );

		// Unlike OnListInitialized, this starts the coroutine without hiding the list first, and
		// also for an empty list, which InitStartPosChange leaves through its count check.
		if( m_Type == BattleCampaignRankingMenu.eBattleCampaignRankingListType.IN )
		{
			StartCoroutine( InitStartPosChange() );
		}
	}

	/// <summary>
	/// リストのアニメーション設定
	/// </summary>
	/// <param name="item"></param>
	/// <param name="enable"></param>
	/// <param name="isRefresh"></param>
	public void OnAnimationStart( ListView.IListItem item, bool enable, bool isRefresh ){}

	public void OnInitItem( ListView.IListItem _listItem ){}

	/// <summary>
	/// 内容の作成
	/// </summary>
	/// <param name="_idx"></param>
	/// <param name="_listItem"></param>
	public void OnUpdateItem( int _idx , ListView.IListItem _listItem )
	{
		// Rows whose index falls outside m_List are left as they are.
		if( _idx < 0 || _idx >= m_List.Count ){ return; }

		BattleCampaignRankingListItem listItem			= (_listItem as BattleCampaignRankingListItem);
		// The base class's GetAtlas is passed as a delegate for the row's icon lookups.
		listItem.Initialize( _idx, m_List[_idx], m_tapCallback, GetAtlas );
	}

	/// <summary>
	/// リストのItem数を取得
	/// </summary>
	/// <returns></returns>
	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	/// <summary>
	/// リストの最大描画数を取得
	/// </summary>
	/// <returns></returns>
	protected override int ListItemMaxCount()
	{
		return 0;
	}

	/// <summary>
	/// Itemを横に何個並べるか
	/// </summary>
	/// <returns></returns>
	protected override int ListItemCellCount()
	{
		return MAX_CELL;
	}

	/// <summary>
	/// Finds the first row whose UserId equals PlayerManager.UserId, adding CONST_MAX_CELL_SIZE for
	/// each row above it. If no row matches, index stays 0 and the list is shown without scrolling.
	/// </summary>
	private IEnumerator InitStartPosChange()
	{
		// 1個以下は何もしない
		if( m_List.Count <= 1 )
		{
			m_ListView.gameObject.SetActive( true );
			yield break;
		}

		// 位置を元に戻す
		int					index			= 0;
		float				positionY		= 0;
		float				cellSize		= 0;

		// 対象の番号を取得する
		for( int i = 0; i < m_List.Count; i++ )
		{
			BattleCampaignRankingData	temp	= m_List[i];	
			cellSize = CONST_MAX_CELL_SIZE;

			// 対象のプレイヤーならば位置を設定
			if( temp.UserId == PlayerManager.UserId )
			{
				index				= i;
				break;
			}

			positionY				+= cellSize;
		}

		// 対象のプレイヤーがトップにいるならば何もしない
		if( index <= 2 )
		{
			m_ListView.gameObject.SetActive( true );
			yield break;
		}

		// スクロールすべき位置を決定する
		m_AutoScrollPos			= positionY - ( m_ScrollRect.rect.height - 40 ) / 2f + cellSize / 2f;
		m_ScrollTimer			= 0f;

		// スクロールすべき位置がViewの高さ以下になったならViewの高さまでスクロールする
		if( m_AutoScrollPos + m_ScrollRect.rect.height / 2f > m_ScrollTrans.GetHeight() )
		{
			m_AutoScrollPos		= m_ScrollTrans.GetHeight() - m_ScrollRect.rect.height;
		}

		m_ListView.gameObject.SetActive( true );
		// One frame passes after the list is shown before Update starts moving it.
		yield return null;

		m_IsAutoScroll			= true;
	}

	/// <summary>
	/// 読み込む画像のサブグループIDの取得
	/// </summary>
	/// <returns></returns>
	protected override uint GetResSubGroupId()
	{
		return 14;
	}
}
