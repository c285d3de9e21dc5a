/*
 * Shows battle log entries in a list of variable-height rows and, on first display, scrolls to the
 * entry whose BattleId was passed to Initialize. Initialize stores that id, the data and the show
 * and share callbacks, creates three IconResource loaders, and builds the list view with one row
 * per entry plus a trailing row. The list view calls GetSize for row heights and OnUpdateItem to
 * fill rows with the atlas getters; OnLoaded redraws rows when a loader finishes.
 * OnListInitialized then runs InitStartPosChange, and Update eases the content to the computed
 * offset over one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;

public class BattleLogComponent : BaseListComponent, MultiSizeListView.IMultiSizeListController
{

	//=============================================================================================
	// =プロパティ
	//=============================================================================================
	protected static readonly float	AUTO_SCROLL_TIME	= 1.0f;				// 自動スクロールにかかる時間
	/// <summary>
	/// One cell per row, so the row count is the entry count plus the trailing row.
	/// </summary>
	protected const int				MAX_CELL			= 1;				// 1アイテムあたりの最大セル数
	public bool IsInit { get; private set; }								// 初期化完了しているかどうか

	//=============================================================================================
	// 関数ポインタ
	//=============================================================================================
	private delegate int SortAlgorithm(BattleLogData _a, BattleLogData _b);

	//=============================================================================================
	// オブジェクトとしてひもづけているもの
	//=============================================================================================
	[Header("----- BattleLogComponent -----------------")]
	[SerializeField] GameObject m_objIndicator = null;
	[SerializeField] UnityEngine.UI.Image											m_AutoScrollMask				= null;				// 自動スクロール中にスクロールさせないための盾
	[SerializeField] AnimationCurve													m_AnimCurve						= null;				// 戦闘記録表示時のカーブ

	//=============================================================================================
	// Setで引っ張ってくるパラメータ
	//=============================================================================================
	private List<BattleLogData> m_List						= null;
	private SortAlgorithm m_SortAlgorithm					= null;
	private System.Action<object> m_TapShowCallback			= null;
	private System.Action<object> m_TapShareCallback		= null;

	private IconResource										m_DungeonRes						= null;
	private IconResource										m_UnitIconRes						= null;
	private IconResource										m_EnemyIconRes						= null;

	//=============================================================================================
	// 自動スクロール関連のパラメータ
	//=============================================================================================
	// 初期表示のスクロールさせるための成約
	private ulong m_SelectBattleId;

	private float										m_ScrollTimer						= 0;						// 自動スクロールで経過させるための計測
	private bool										m_IsAutoScroll						= false;					// 自動スクロール認識
	private float										m_AutoScrollPos						= 0;						// 自動スクロールするpositionY
	private RectTransform								m_ScrollTrans						= null;						// スクロールするためのTransform

	//=============================================================================================
	// ここから処理
	//=============================================================================================
	private void Awake()
	{
		IsInit				= false;
	}

	/// <summary>
	/// Same easing as the ranking list: the timer is clamped to AUTO_SCROLL_TIME on the last frame,
	/// and the content's y is m_AutoScrollPos scaled by m_AnimCurve at the elapsed fraction, e.g.
	/// 175 × 0.5 = 87.5 when the curve gives 0.5.
	/// </summary>
	private void Update()
	{
		if( m_IsAutoScroll )
		{
			// 計測始める
			m_ScrollTimer	+= Time.deltaTime;
	
			// 設定された時間までぴったりにするため
			if( m_ScrollTimer >= AUTO_SCROLL_TIME )
			{
				m_ScrollTimer			= AUTO_SCROLL_TIME;
				m_IsAutoScroll			= false;
			}

			// カーブの割合を取得する
			float animRatio				= m_AnimCurve.Evaluate( m_ScrollTimer / AUTO_SCROLL_TIME );
			Vector2 nextAutoScrollPos	= new Vector2( 0, m_AutoScrollPos * animRatio );
			m_ScrollTrans.anchoredPosition = nextAutoScrollPos;
		}
	}

	/// <summary>
	/// Each loader is released only if Initialize created it; the base cleanup runs first.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if( m_DungeonRes != null )
		{
			m_DungeonRes.Release();
		}

		if( m_UnitIconRes != null )
		{
			m_UnitIconRes.Release();
		}

		if( m_EnemyIconRes != null )
		{
			m_EnemyIconRes.Release();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( List<BattleLogData> _battleLogList, System.Action<object> _tapShowCallback, System.Action<object> _tapShareCallback, string _noneItemText, ulong _selectBattleId )
	{
		// Stored before the list view is built, so it is in place when OnListInitialized passes it
		// to InitStartPosChange.
		m_SelectBattleId		= _selectBattleId;
		Initialize();
		// Unsubscribing first keeps a single handler if Initialize is called again.
		m_ListView.OnInitialized -= OnListInitialized;
		m_ListView.OnInitialized += OnListInitialized;

		// Each loader reports completion through OnLoaded; rows reach the loaders only through
		// GetDungeonAtlas, GetUnitIconAtlas and GetEnemyIconAtlas.
		m_DungeonRes			= new IconResource( 19u, this, OnLoaded, gameObject );
		m_UnitIconRes			= new IconResource( 1u, this, OnLoaded, gameObject );
		m_EnemyIconRes			= new IconResource( 20u, this, OnLoaded, gameObject );

		m_List					= _battleLogList;
		m_TapShowCallback		= _tapShowCallback;
		m_TapShareCallback		= _tapShareCallback;

		int listItemCellNum		= ListItemCount();
		DispSwitch( true, _noneItemText );
		m_objIndicator.SetActive( false );

		// The + 1 adds a trailing row with no data: 7 entries give CeilToInt(7 / 1f) + 1 = 8 rows,
		// and OnUpdateItem and GetSize pass null for row 7.
		m_ListView.Initialize( this, Mathf.CeilToInt( listItemCellNum / (float)ListItemCellCount() ) + 1, 8, 0f, false );
		bool isDispCenteringObject			= listItemCellNum > 0 ? true : false;
		DispSwitch( isDispCenteringObject, _noneItemText );
	}

	/// <summary>
	/// リストの最初の処理
	/// </summary>
	/// <param name="listView">List view.</param>
	private void OnListInitialized( ListView listView )
	{
		m_ScrollTrans			= m_ListView.GetRectTransform();

		// The list stays hidden until InitStartPosChange decides the start offset; every path out
		// of it shows the list again.
		if( ListItemCount() > 0 )
		{
			m_ListView.gameObject.SetActive( false );
			StartCoroutine( InitStartPosChange( m_SelectBattleId ) );
		}

		// IsInit is set only here, so it stays false until the list view has reported it is built.
		IsInit					= true;
	}

	/// <summary>
	/// リストのアップデート
	/// </summary>
	/// <param name="_list"></param>
	/// <param name="_noneItemText"></param>
	public void ListUpdate( List<BattleLogData> _list, string _noneItemText )
	{
		// Rebuilds the rows for new data with the same trailing extra row as Initialize; it does
		// not rerun the start scroll.
		m_List = _list;

		// ItemCountが0になるとVIewで消えるので非表示設定
		int listItemCellNum		= ListItemCount();
		DispSwitch( true, _noneItemText );

		// リフレッシュ
		m_ListView.Refresh( Mathf.CeilToInt( listItemCellNum / (float)ListItemCellCount() ) + 1, false );

		// 明暗切り替え
		bool isDispCenteringObject = listItemCellNum > 0 ? true : false;
		DispSwitch( isDispCenteringObject, _noneItemText );

		// インジケータ非表示
		m_objIndicator.gameObject.SetActive( false );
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
	/// スクロール売れない用の盾を
	/// </summary>
	public void OnClickTouch()
	{
		// After a touch, the mask stops catching raycasts, so input reaches the list under it.
		m_AutoScrollMask.raycastTarget = false;
	}

	/// <summary>
	/// リストのアニメーション設定
	/// </summary>
	/// <param name="item"></param>
	/// <param name="enable"></param>
	/// <param name="isRefresh"></param>
	public void OnAnimationStart( ListView.IListItem item, bool enable, bool isRefresh ){}

	/// <summary>
	/// Listの行動処理
	/// </summary>
	public void OnInitItem( ListView.IListItem _listItem ){}

	/// <summary>
	/// リストの子要素の変更処理
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="listItem"></param>
	public void OnUpdateItem( int idx , ListView.IListItem listItem )
	{
		BattleLogListItem battleLogListItem	= (listItem as BattleLogListItem);
		// Rows past the data, such as the trailing row, get null data and true as the last
		// argument.
		BattleLogData data					= (idx < m_List.Count) ? m_List[idx] : null;

		battleLogListItem.Initialize( idx, data, m_TapShowCallback, m_TapShareCallback, GetDungeonAtlas, GetUnitIconAtlas, GetEnemyIconAtlas, data == null );
	}

	/// <summary>
	/// Width is left at 0. Height comes from BattleLogListItem.GetCellSize, which receives null for
	/// the trailing row or any out-of-range index.
	/// </summary>
	public  Vector2 GetSize( int index )
	{
		BattleLogData data	= null;

		if( 0 <= index && index < m_List.Count )
		{
			data			= m_List[ index ];
		}

		return new Vector2( 0, BattleLogListItem.GetCellSize( data ) );
	}

	/// <summary>
	/// リストのItem数を取得
	/// </summary>
	/// <returns></returns>
	protected override int ListItemCount()
	{
		return m_List.Count;
	}

	protected override int ListItemMaxCount()
	{
		return m_List.Count;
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
	/// Adds up GetCellSize for each entry above the one whose BattleId matches _selectBattleId;
	/// cellSize ends as the matched row's height. No scroll is set up when no id was selected, when
	/// there is one entry or fewer, or when the match is the first row. It is also skipped when no
	/// row matches, since index then stays 0.
	/// </summary>
	private IEnumerator InitStartPosChange( ulong _selectBattleId )
	{
		// 選択されていない場合はスクロールしない
		if( m_SelectBattleId == 0 )
		{
			m_ListView.gameObject.SetActive( true );
			yield break;
		}

		// 一個以下ならスクロールさせない
		if( m_List.Count <= 1 )
		{
			m_ListView.gameObject.SetActive( true );
			yield break;
		}

		// 位置を元に戻す
		int						index		= 0;
		float					positionY	= 0;
		float					cellSize	= 0;

		// 対象の番号を取得する
		for( int i = 0; i < m_List.Count; i++ )
		{
			BattleLogData		temp		= m_List[ i ];
			cellSize						= BattleLogListItem.GetCellSize( temp );

			if( temp.BattleId == _selectBattleId )
			{
				index						= i;
				break;
			}

			positionY						+= cellSize;
		}

		// 最初を選んでいた場合はスクロールしない
		if( index == 0 )
		{
			m_ListView.gameObject.SetActive( true );
			yield break;
		}
		
		// 初期表示のスクロール位置を調整する
		m_AutoScrollPos					= positionY - m_ScrollRect.rect.height / 2f + cellSize / 2f;
		m_ScrollTimer					= 0;

		// スクロールすべき位置が超えたならViewの高さまでスクロールする
		if( m_AutoScrollPos + m_ScrollRect.rect.height / 2f > m_ScrollTrans.GetHeight() )
		{
			m_AutoScrollPos				= m_ScrollTrans.GetHeight() - m_ScrollRect.rect.height;
		}

		m_ListView.gameObject.SetActive( true );
		// One frame passes after the list is shown before Update starts the eased scroll.
		yield return null;

		m_IsAutoScroll					= true;
	}

	/// <summary>
	/// 読み込む画像のサブグループIDの取得
	/// </summary>
	/// <returns></returns>
	protected override uint GetResSubGroupId()
	{
		return 14;
	}

	/// <summary>
	/// ダンジョン画像のアトラスの取得
	/// </summary>
	/// <param name="_atlasName"></param>
	/// <returns></returns>
	protected AlphaSplitAtlas GetDungeonAtlas( string _atlasName )
	{
		// The three getters differ only in loader and asset type; rows receive them as delegates
		// in OnUpdateItem.
		return m_DungeonRes.LoadAtlas( _atlasName, eAssetType.DungeonAtlas );
	}

	/// <summary>
	/// 自分のユニット画像のアトラスの取得
	/// </summary>
	/// <param name="_atlasName"></param>
	/// <returns></returns>
	protected AlphaSplitAtlas GetUnitIconAtlas( string _atlasName )
	{
		return m_UnitIconRes.LoadAtlas( _atlasName, eAssetType.CharaIcon );
	}

	/// <summary>
	/// エネミー画像のアトラスの取得
	/// </summary>
	/// <param name="_atlasName"></param>
	/// <returns></returns>
	protected AlphaSplitAtlas GetEnemyIconAtlas( string _atlasName )
	{
		return m_EnemyIconRes.LoadAtlas( _atlasName, eAssetType.EnemyIcon );
	}

	/// <summary>
	/// 画像が読み込み終わった際の更新処理
	/// </summary>
	private void OnLoaded()
	{
		// When any loader finishes, each item the list view hands to this callback is told to
		// redraw.
		m_ListView.ProcessItem( ( item ) =>
		{
			var battleListItem		= item as BattleLogListItem;
			battleListItem.UpdateDisplay();
		});
	}
}
