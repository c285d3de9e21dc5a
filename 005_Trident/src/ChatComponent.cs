/*
 * Shows a chat log as a variable-height list sorted by ascending ChatId, hiding it behind an
 * indicator until the user-icon, stamp and dungeon atlases are loaded. Initialize must run first:
 * it stores the tap callbacks, creates the three icon resources, sorts the data and builds the
 * list view. When the list view reports it is built, a coroutine loads each atlas in turn, using a
 * shared counter that load callbacks decrement. It then refreshes the list and scrolls to the
 * bottom. RecreateList and UpdateList later replace or extend the data, and the list view reads
 * items and sizes back through OnUpdateItem and GetSize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// チャット専用
/// </summary>
public class ChatComponent : SortListComponent, MultiSizeListView.IMultiSizeListController
{
	[SerializeField] private ScrollRect m_ChatLogRect;
	[SerializeField] private SizeListView m_SizeListView;
	[SerializeField] private ChatIconListItem m_PrevChatIconItem;
	[SerializeField] private GameObject m_Indicator;
	[SerializeField] private CanvasGroup m_ListCanvasGroup;
	/// <summary>
	/// Scratch item that GetSize fills with a message only to read back its size.
	/// </summary>
	[SerializeField] ChatIconListItem m_ItemForCalculating;

	/// <summary>
	/// ソートアルゴリズム定義
	/// </summary>
	private delegate int SortAlgorithm(ChatData a, ChatData b);
	private SortAlgorithm m_SortAlgorithm;

	private Action<object> m_BattleLogLookTapCallback;
	private Action<object> m_CooperationTapCallback;
	private Action<object> m_SettingTapCallBack;

	private List<ChatData> m_List = new List<ChatData>();

	private IconResource m_StampRes;
	private IconResource m_UserIconRes;
	private IconResource m_DungeonRes;
	/// <summary>
	/// Count of pending loads, which AtlasPreLoad waits on; OnInitializedChatList and OnLoaded each
	/// subtract one from it.
	/// </summary>
	private int m_nListOpenCnt = 4;

	private bool m_IsLoadComp = false;
	private Coroutine m_CorAtlasLoads;

	/// <summary>
	/// Items per row; with 1, the row count Mathf.CeilToInt(count / 1f) equals the message count.
	/// </summary>
	static int MAX_CELL = 1;

	private bool m_IsEndInitCreateChatList = false;
	public bool IsEndInitCreateList
	{
		// True only after the list view has reported creation and loading has been marked complete
		// by AtlasPreLoad or RecreateList.
		get { return m_IsEndInitCreateChatList && m_IsLoadComp; }
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		// These null checks cover destruction before Initialize has run.
		if (m_CorAtlasLoads != null)
			StopCoroutine(m_CorAtlasLoads);
		
		if(m_UserIconRes != null)
			m_UserIconRes.Release();

		if(m_StampRes != null)
			m_StampRes.Release();

		if (m_DungeonRes != null)
			m_DungeonRes.Release();
	}

	public void Initialize(List<ChatData> _list, Action<object> _battleLogLookTapCallback, Action<object> _cooperationTapCallback, Action<object> _settingTapCallback)
	{
		// Caps m_PrevChatIconItem.ReturnMessage at the list width less 121, e.g. a width of 600
		// allows at most 479.
		if (m_SizeListView.GetRectTransform().rect.width - 121f < m_PrevChatIconItem.ReturnMessage)
		{
			m_PrevChatIconItem.ReturnMessage = m_SizeListView.GetRectTransform().rect.width - 121f;
		}

		// Removing before adding keeps a single subscription when Initialize runs again.
		m_SizeListView.OnInitialized -= OnInitializedChatList;
		m_SizeListView.OnInitialized += OnInitializedChatList;

		m_IsEndInitCreateChatList = false;

		m_BattleLogLookTapCallback = _battleLogLookTapCallback;
		m_CooperationTapCallback = _cooperationTapCallback;
		m_SettingTapCallBack = _settingTapCallback;
		// One slot for list creation plus one per atlas or symbol, e.g. 2 user-icon atlases, 1
		// stamp atlas and 5 dungeon symbols give 9.
		m_nListOpenCnt = 1 + MasterUserIcons.GetAtlasNum() + MasterChatStamp.GetAtlasNum() + MasterDungeonSymbol.GetCount();

		m_Indicator.gameObject.SetActive(true);
		SetChatLogAlpha( 0 );

		// Each resource reports finished loads through OnLoaded, which lowers the counter.
		m_UserIconRes = new IconResource(eAssetType.UserIcon, this, OnLoaded, null, this.gameObject);
		m_StampRes = new IconResource(eAssetType.ChatStamp, this, OnLoaded, null, this.gameObject);
		m_DungeonRes = new IconResource(eAssetType.DungeonAtlas, this, OnLoaded, null, this.gameObject);

		m_List = _list;
		Sort(0, true);
		m_SizeListView.Initialize(this, ListItemCount(), 12);
	}

	/// <summary>
	/// リスト生成完了時にアトラスの先読みを開始する。
	/// </summary>
	private void OnInitializedChatList( ListView listView )
	{
		m_IsEndInitCreateChatList = true;

		// An empty list has nothing to wait for, so it is revealed at once.
		if (m_List.Count <= 0)
		{
			// 何もリストがなければインジケータを消して表示する。
			m_Indicator.gameObject.SetActive(false);
			SetChatLogAlpha( 1 );
		}

		m_CorAtlasLoads = StartCoroutine(AtlasPreLoad());
		// Releases the slot reserved for list creation.
		m_nListOpenCnt--;
		
	}

	/// <summary>
	/// AtlasPreLoad
	/// </summary>
	IEnumerator AtlasPreLoad()
	{
		m_IsLoadComp = false;
		var keys = MasterDungeonSymbol.ToArrayKey();
		int nowCount = m_nListOpenCnt;

		for (int i = 0; i < keys.Length; i++)
		{
			// Each step records the counter and counts an atlas returned at once. It then waits
			// until the counter changes, either from that decrement or from an OnLoaded callback.
			nowCount = m_nListOpenCnt;
			var atlas = GetDungeonSprite(MasterDungeonSymbol.Get(keys[i]).atlasName);
			if (atlas != null)
			{
				m_nListOpenCnt -= 1;
			}
			while (nowCount == m_nListOpenCnt)
			{
				yield return null;
			}
		}

		nowCount = m_nListOpenCnt;
		var usericonatlas = GetUserIconSprite( MasterUserIcons.GetAtlasName() );
		if (usericonatlas != null)
		{
			m_nListOpenCnt -= 1;
		}
		while (nowCount == m_nListOpenCnt)
		{
			yield return null;
		}

		nowCount = m_nListOpenCnt;
		var stampAtlas = GetStampSprite(MasterChatStamp.GetAtlasName());
		if (stampAtlas != null)
		{
			m_nListOpenCnt -= 1;
		}
		while (nowCount == m_nListOpenCnt)
		{
			yield return null;
		}

		//アトラスを読み込んだあと、リストをリフレッシュ
		m_SizeListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()));

		m_IsLoadComp = true;
		StartCoroutine(AutoScroll());
	}
	
	/// <summary>
	/// リストを最新にする。作り直し
	/// </summary>
	/// <param name="_list"></param>
	public void RecreateList(List<ChatData> _list)
	{
		m_List = _list;
		m_IsEndInitCreateChatList = false;
		Sort(0, true);
		m_SizeListView.Initialize( this, ListItemCount(), 12 );
		m_Indicator.gameObject.SetActive( true );
		SetChatLogAlpha( 0 );
		
		if (_list.Count <= 0)
		{
			m_Indicator.gameObject.SetActive( false );
		}
		// Atlases are treated as already loaded, so AutoScroll can reveal the list once the
		// rebuilt view reports creation.
		m_IsLoadComp = true;
		StartCoroutine(AutoScroll());

	}

	public void UpdateList(bool _isAutoScroll)
	{
		Sort(0, true);
		// AddList receives the total count after sorting, not the number of new messages.
		m_SizeListView.AddList(m_List.Count);
		if( _isAutoScroll )
		{
			StartCoroutine(AutoScroll());
		}
	}

	/// <summary>
	/// チャットRectの透明度を設定する
	/// </summary>
	private void SetChatLogAlpha( float alpha )
	{
		if( m_ListCanvasGroup != null )
		{
			m_ListCanvasGroup.alpha = alpha;
		}
	}

	/// <summary>
	/// 一番下に自動スクロールする
	/// </summary>
	IEnumerator AutoScroll()
	{
		// The height is captured before waiting so that growth during list creation can be
		// detected.
		float old_size = m_SizeListView.GetRectTransform().sizeDelta.y;

		while( !m_IsEndInitCreateChatList )
		{
			yield return null;
		}

		// The tolerance ignores float noise. If the content grew, a fresh pass re-measures instead
		// of scrolling, and a normalized position of 0 is the bottom.
		if (old_size + 0.0001 > m_SizeListView.GetRectTransform().sizeDelta.y)
		{
			m_ChatLogRect.verticalNormalizedPosition = 0f;
			if (m_IsLoadComp)
			{
				SetChatLogAlpha(1);

				m_Indicator.gameObject.SetActive(false);
			}
		}
		else
		{
			StartCoroutine(AutoScroll());
		}
	}

	/// <summary>
	/// 指定の位置までスクロールする
	/// </summary>
	public void pointScroll( float _posY, bool _isMoveEnd = true )
	{
		
		// Dragging stays disabled until a call passes _isMoveEnd as true.
		m_ChatLogRect.enabled = false;
		// Clamps to the range from 0 to content height minus viewport height, e.g. content 1000
		// and viewport 400 turn 750 into 600 and -20 into 0.
		if ( _posY > m_ListView.GetRectTransform().GetHeight() - m_ScrollRect.rect.height )
		{
			_posY = m_ListView.GetRectTransform().GetHeight() - m_ScrollRect.rect.height;
		}
		if (_posY < 0)
		{
			_posY = 0;
		}
		m_SizeListView.GetRectTransform().SetAnchoredPositionY( _posY );
		if( _isMoveEnd )
		{
			m_SizeListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()));
			m_ChatLogRect.enabled = true;
			m_SizeListView.CancelDragIfFits();
		}
		
	}

	public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
	{

	}

	public void OnInitItem(ListView.IListItem _listItem)
	{
	}

	/// <summary>
	/// 各Itemに情報を持たせてあげる
	/// </summary>
	public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
	{
		// Out-of-range indexes leave the item unchanged.
		if(_idx < 0 || _idx >= m_List.Count)
		{
			return;
		}
		ChatIconListItem listItem = (ChatIconListItem)_listItem;
		// The item receives the three atlas loaders rather than sprites, so it fetches icons
		// through the shared resources.
		listItem.SetData(m_List[_idx],
						 GetUserIconSprite,
						 GetStampSprite,
						 GetDungeonSprite,
						 m_BattleLogLookTapCallback,
						 m_CooperationTapCallback,
						 m_SettingTapCallBack);
	}

	public Vector2 GetSize(int index)
    {
		ChatData data = m_List[index];

		// Measuring uses the scratch item, so displayed items are not touched.
		m_ItemForCalculating.SetData(data, GetUserIconSprite);
		return m_ItemForCalculating.GetSize();
	}

	protected override int ListItemCount()
	{
		return GetListItemCount();
	}

	protected override int ListItemMaxCount()
	{
		return (int)PlayerManager.Instance.mMaxMapCount;
	}

	protected override int ListItemCellCount()
	{
		return MAX_CELL;
	}

	public int GetListItemCount()
	{
		return m_List.Count;
	}

	public ulong GetLastChatId()
	{
		// After the ascending sort this is the highest ChatId; on an empty list the index is -1
		// and this throws ArgumentOutOfRangeException.
		return m_List[m_List.Count - 1].ChatId;
	}

	protected override void SetSortParam(int _category, bool _order)
	{
		// ソートアルゴリズムをセット
		m_SortAlgorithm = DefaultSort;
	}

	protected override void Sort(int _category, bool _order)
	{
		SetSortParam(_category, _order);

		// ソート
		m_List.Sort((a, b) => 
		{
			return m_SortAlgorithm(a, b);
		});
	}

	private int DefaultSort(ChatData a, ChatData b)
	{
		int result = 0;

		// Equal ChatIds compare as 0, and List.Sort is unstable, so their relative order may
		// change.
		result = a.ChatId.CompareTo(b.ChatId);
		
		return result;
	}

	protected override uint GetResSubGroupId()
	{
		return 14u;
	}

	private void OnLoaded()
	{
		// Each IconResource calls this when a load finishes, and AtlasPreLoad waits on this
		// change.
		m_nListOpenCnt--;
	}

	private void OnDungeonLoaded()
	{
		m_SizeListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()));
	}

	protected UnityUI.AlphaSplitAtlas GetUserIconSprite(string _atlasName)
	{
		// Needs the resource that Initialize creates; list items call these loaders after
		// receiving them through SetData.
		return m_UserIconRes.LoadAtlas(_atlasName);
	}

	protected UnityUI.AlphaSplitAtlas GetStampSprite(string _atlasName)
	{
		return m_StampRes.LoadAtlas(_atlasName);
	}

	protected UnityUI.AlphaSplitAtlas GetDungeonSprite(string _atlasName)
	{
		return m_DungeonRes.LoadAtlas(_atlasName);
	}
}
