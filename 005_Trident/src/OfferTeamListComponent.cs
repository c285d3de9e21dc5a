/*
 * Backs a list screen of team entries in which each list row shows two entries, so the row count
 * is half the data count, rounded up. Initialize copies the data and callbacks and sets up the
 * ListView. The ListView then calls OnInitItem and OnUpdateItem for each row. When an entry is
 * clicked, the caller's callback is given a completion action. Running that action removes the
 * team from the shared m_TeamList and calls Refresh, which pads the list back with Empty entries.
 */
using UnityEngine;

// メンバーオファー＞チームを選び直す、または フレンド/ギルドからメンバーを探す 画面のリストに適用するコンポーネント.

public class OfferTeamListComponent : MonoBehaviour, ListView.IListController
{
	// 定数:

	////////////////////////////////////////////////////////////////////////////

	// 内部フィールド:
	private const int MAX_ITEM_COUNT = 2;

	// シリアライズフィールド:

	////////////////////////////////////////////////////////////////////////////

	// リストビュー.
	[SerializeField]
	private ListView m_ListView;

	// スクロールビュー.
	[SerializeField]
	private UnityEngine.UI.ScrollRect m_ScrollRect; 

	// スクロール可能な大きさにするためにマージンを確保する領域
	[SerializeField]
	private RectTransform m_OffsetRect;

	// メソッド:

	////////////////////////////////////////////////////////////////////////////

	private System.Action m_OnClickNewTeam;
	/// <summary>
	/// Receives the clicked entry plus a completion action; the team is removed only if the handler
	/// invokes that action.
	/// </summary>
	private System.Action<OfferTeamListData, System.Action> m_OnClickFriendsOrGuild;

	// マップ情報.
	private uint	m_MapId;
	/// <summary>
	/// Minimum entry count: Refresh pads up to it, and Initialize compares against it to decide
	/// whether to scroll.
	/// </summary>
	private int		m_FirstViewingCount;

	// チーム情報リスト.
	private System.Collections.Generic.List<OfferTeamListData> m_TeamList = new System.Collections.Generic.List<OfferTeamListData>();

	public void Refresh()
	{
		// 空きを追加して、後続の処理でアサートしないようにする.
		while( m_TeamList.Count < m_FirstViewingCount )
		{
			// Example: with a first viewing count of 4 and one team, three Empty entries are
			// added, giving 4 entries and 2 rows.
			m_TeamList.Add( new OfferTeamListData( OfferTeamListData.eDisplayKind.Empty, false ) );
		}
		// 1アイテムで２人分のデータを持つので、データ数/2 のアイテムを生成する.
		m_ListView.Refresh( Mathf.CeilToInt( m_TeamList.Count / 2.0f ) );
	}

	public void Refresh( System.Collections.Generic.List<OfferTeamListData> list )
	{
		// Unlike Initialize, which copies into its own list, this adopts the caller's list object,
		// so later padding and removals act on that list.
		m_TeamList = list;
		Refresh();
	}
	
	public void Initialize( System.Collections.Generic.List<OfferTeamListData> teamList, System.Action onClickNewTeam, System.Action<OfferTeamListData, System.Action> onClickFriendsOrGuild, uint mapId, int firstViewingCount )
	{
		m_TeamList.Clear();
		m_TeamList.AddRange( teamList );
		m_OnClickNewTeam = onClickNewTeam;
		m_OnClickFriendsOrGuild = onClickFriendsOrGuild;
		m_MapId = mapId;
		m_FirstViewingCount = firstViewingCount;

		// Vertical scrolling is decided only here, not in Refresh. Example: 3 entries with a first
		// viewing count of 4 leave it off.
		m_ScrollRect.vertical = m_TeamList.Count > m_FirstViewingCount;

		var offsetHeight = 0f;
		if( m_OffsetRect != null )
		{
			// The offset height stays 0 when no offset rect is assigned.
			offsetHeight = m_OffsetRect.GetHeight();
		}
		// 1アイテムで２人分のデータを持つので、データ数/2 のアイテムを生成する.
		m_ListView.Initialize( this, Mathf.CeilToInt( m_TeamList.Count / 2.0f ), 8, offsetHeight );
	}
	
	public void OnAnimationStart( ListView.IListItem item, bool enable, bool isRefresh )
	{
		// 何もしない.
	}

	public void OnInitItem( ListView.IListItem listItem )
	{
		// Each row object must be an OfferTeamListBaseItem; otherwise item is null and the next
		// call throws.
		var item = listItem as OfferTeamListBaseItem;
		
		// Passes the private wrappers rather than the stored delegates, so null callbacks given to
		// Initialize are tolerated.
		item.Initialize( OnClickNewTeam, OnClickFriendsOrGuild, m_MapId );
	}
	
	public void OnUpdateItem( int idx, ListView.IListItem listItem )
	{
		// Row idx covers entries idx*2 and idx*2+1. Example: with 5 entries, row 2 starts at 4,
		// and its end index 5 is past the last entry, so only 1 entry is taken.
		var startIndex = idx * MAX_ITEM_COUNT;
		var endIndex = idx * MAX_ITEM_COUNT + ( MAX_ITEM_COUNT - 1 );

		// データインデックスがリストを超えてしまったら.
		if( startIndex >= m_TeamList.Count )
		{
			// A row beyond the data is left as it was, with no update.
			return;
		}

		var item = listItem as OfferTeamListBaseItem;
		int addIndex;
		// 取得範囲が配列の境界を超える場合.
		if( endIndex >= m_TeamList.Count )
		{
			// 取得個数を減らす.
			addIndex = m_TeamList.Count - startIndex;
		}
		else
		{
			// 通常範囲のMAX値を設定.
			addIndex = MAX_ITEM_COUNT;
		}
		
		item.UpdateData( m_TeamList.GetRange( startIndex, addIndex ) );
	}

	private void OnClickNewTeam()
	{
		if( m_OnClickNewTeam != null )
		{
			m_OnClickNewTeam();
		}
	}

	private void OnClickFriendsOrGuild( OfferTeamListData teamData )
	{
		if( m_OnClickFriendsOrGuild != null )
		{
			// 削除対象のチームを渡しておく.
			m_OnClickFriendsOrGuild( teamData, () =>
				{
					// オファーリクエストの結果が成功したら.
					// リストの中から対象のチームの要素を削除する.
					var targetTeamId = teamData.TeamId;
					// Runs only on completion, and removes every entry sharing the captured
					// TeamId, including duplicates.
					m_TeamList.RemoveAll( ( obj ) => ( obj.TeamId == targetTeamId ) );

					// 現在生成しているアイテムをリフレッシュ.
					Refresh();
				} );
		}
	}
}
