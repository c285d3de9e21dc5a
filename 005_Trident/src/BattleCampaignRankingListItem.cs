/*
 * Fills one row of the campaign ranking list from a BattleCampaignRankingData and forwards taps on
 * it. Initialize stores the data and callback and resets the out-of-ranking marker. It then calls
 * SetParam for icon, borders, background, names, points and badge, SetRankingIcon for the rank
 * sprite and text colour, and SetFontSize for the rank text and its size. SetFontSize runs last
 * because it may hide the rank text and show the out-of-ranking marker, overriding the reset at
 * the start of Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// ランキングのアイテム
/// </summary>
public class BattleCampaignRankingListItem : MonoBehaviour, ListView.IListItem
{
	//============================================================================
	// 定数定義
	//============================================================================
	protected const	int CONST_TEXT_SIZE					= 28;
	private const  int	CONST_POINT_TEXT_LENGTH				= 5;
	private const int	CONST_TEXT_SIZE_ADJUST				= 4;
	private const int	CONST_TEXT_SIZE_L					= 30;
	private const int	CONST_TEXT_SIZE_M					= 22;
	private const int	CONST_TEXT_SIZE_S					= 18;
	private const int	CONST_TEXT_SIZE_NO_RANKING			= 20;

	private const string	CONST_BORDER_TOP_COLOR_MYSELF	= "dot_AEF440";
	private const string	CONST_BORDER_UNDER_COLOR_MYSELF	= "dot_6DD835";
	private const string	CONST_BORDER_TOP_COLOR_OTHER_PLAYER	= "dot_FFE8C7";
	private const string	CONST_BORDER_UNDER_COLOR_OTHER_PLAYER	= "dot_D8B288";

	private const string	CONST_FRAME_MYSELF				= "ranking_listFrame_player";
	private const string	CONST_FRAME_OTHER_PLAYER		= "ranking_listFrame";

	// 順位アイコン
	private const string	CONST_RANKING_ICON_FIRST		= "rankingIcon_1st_single";
	private const string	CONST_RANKING_ICON_SECOND		= "rankingIcon_2nd_single";
	private const string	CONST_RANKING_ICON_THIRD		= "rankingIcon_3rd_single";
	private const string	CONST_RANKING_ICON_OTHER		= "rankingIcon_frame_single";
	private const string	CONST_RANKING_ICON_NORANKING	= "icon_lantern";

	// 順位の文字色
	private static readonly Color	CONST_RANKING_COLOR_FIRST	= new Color( 0.98f, 0.89f, 0.37f );
	private static readonly Color	CONST_RANKING_COLOR_SECOND	= new Color( 0.87f, 0.83f, 0.83f );
	private static readonly Color	CONST_RANKING_COLOR_THIRD	= new Color( 0.88f, 0.52f, 0.27f );
	private static readonly Color	CONST_RANKING_COLOR_OTHER	= new Color( 1.0f, 0.9f, 0.78f );

	//============================================================================
	// アイテムが紐付けているオブジェクト
	//============================================================================
	[SerializeField]	IconComponent																	m_Icon;						// ユーザーアイコン
	[SerializeField]	Text																			m_txtUserName;				// ユーザー名前
	[SerializeField]	Text																			m_txtPoint;					// 獲得ポイント
	[SerializeField]	Text																			m_GuildName;				// ギルド名
	[SerializeField]	UnityUI.AlphaSplitImage															m_RankingIcon;				// 順位アイコン
	[SerializeField]	Text																			m_Ranking;					// レーティング
	[SerializeField]	GameObject																		m_NoRanking;				// ランキング外
	[SerializeField]	UnityUI.AlphaSplitImage															m_BorderTop;				// 上部分のボーダーランク
	[SerializeField]	UnityUI.AlphaSplitImage															m_BorderUnder;				// 下部分のボーダーランク
	[SerializeField]	UnityUI.AlphaSplitImage															m_BG;						// 背景
	[SerializeField] ClassBadgeComponent														m_ClassBadge;				// クラスバッジ


	//============================================================================
	// 外部から取得して保持するパラメータ
	//============================================================================
	protected	BattleCampaignRankingData			m_RankingData	= null;
	private		System.Action<object>				m_TapCallback	= null;


	//-------------------------------------------------------------------------------
	// エラーが出るので上部でプロパティを定義
	//-------------------------------------------------------------------------------
	#region Property

	public ulong UserId { get{ return m_RankingData.UserId; } }

	#endregion // Property

	public void Initialize( int _index, BattleCampaignRankingData _data, System.Action<object> _callback, System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas )
	{
		m_RankingData		= _data;
		m_TapCallback		= _callback;

		// Both are reset on every call because SetFontSize can switch them the other way for data
		// from an earlier call.
		m_NoRanking.SetActive( false );
		m_Ranking.gameObject.SetActive( true );
		SetParam(  _getAtlas );
		SetRankingIcon();
		SetFontSize();
	}

	/// <summary>
	/// 表示するパラメータの変更
	/// </summary>
	private void SetParam( System.Func<string, UnityUI.AlphaSplitAtlas> _getAtlas )
	{
		// The icon's atlas is resolved through the delegate supplied by the list component.
		m_Icon.Initialize( MasterUserIcons.GetIconName( m_RankingData.IconId ), MasterUserIcons.GetAtlasName(), false, _getAtlas );
		m_BorderTop.SetSprite( m_RankingData.MemberKind.GetUserTopColorImage( true ), false );
		m_BorderUnder.SetSprite( m_RankingData.MemberKind.GetUserBottomColorImage( true ), false );
		// The frame is chosen by comparing the row's UserId with the id held in PlayerManager's
		// myData.
		m_BG.SetSprite( m_RankingData.UserId == SingletonMonoBehaviour< PlayerManager >.Instance.myData.userId ? CONST_FRAME_MYSELF : CONST_FRAME_OTHER_PLAYER, false );
		m_txtUserName.text = m_RankingData.Name;
		m_GuildName.text	= m_RankingData.GuildName;

		m_txtPoint.text		= m_RankingData.Point.ToString();

		// The badge field may be unassigned, and rows without one skip this step.
		if( m_ClassBadge != null )
		{
			m_ClassBadge.Initialize( m_RankingData.ClassKind );
		}
	}

	/// <summary>
	/// フォントサイズを変更する
	/// </summary>
	private void SetFontSize()
	{
		// Sizes the rank text by the digit count of Ranking: 1 digit uses 30, 2 digits 22, and 3
		// to 5 digits 18. Example: rank 123 gives the string "123" of length 3, so size 18. A rank
		// of 0, or a string of 6 or more characters, hides the rank text and shows m_NoRanking
		// instead.
		int		length	= 0;

		// 文字の桁数で文字サイズを変更する
		m_Ranking.text	= m_RankingData.Ranking.ToString();
		length			= m_RankingData.Ranking.ToString().Length;

		switch( length )
		{
			case 1:
				// A single-digit 0 means no rank, so the row shows the out-of-ranking marker and
				// text instead of a number.
				if( m_RankingData.Ranking != 0 )
				{

					m_Ranking.fontSize					= CONST_TEXT_SIZE_L;

				}else
				{
						m_NoRanking.SetActive( true );
						m_Ranking.gameObject.SetActive( false );
						m_Ranking.fontSize					= CONST_TEXT_SIZE_NO_RANKING;
						m_Ranking.text						= TextGetter.Get( "BattleCampaign_Ranking_Outside_Rank" );
				}
				break;
			case 2:
				m_Ranking.fontSize					= CONST_TEXT_SIZE_M;
				break;
			case 3:
				m_Ranking.fontSize					= CONST_TEXT_SIZE_S;
				break;
			case 4:
				m_Ranking.fontSize					= CONST_TEXT_SIZE_S;
				break;
			case 5:
				m_Ranking.fontSize					= CONST_TEXT_SIZE_S;
				break;
			// Unlike the rank 0 case, this keeps the numeric text and only hides it.
			default:
				m_NoRanking.SetActive( true );
				m_Ranking.gameObject.SetActive( false );
				m_Ranking.fontSize					= CONST_TEXT_SIZE_NO_RANKING;
				break;
		}
	}

	/// <summary>
	/// Ranks 1 to 3 get their own sprite, drawn at native size as a Simple image. Any other value,
	/// including 0, uses the frame sprite as a Sliced image and keeps the image's current size.
	/// </summary>
	private void SetRankingIcon()
	{
		switch( m_RankingData.Ranking )
		{
			case 1:
				m_RankingIcon.SetSprite( CONST_RANKING_ICON_FIRST, false );
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				m_RankingIcon.ShowingImage.SetNativeSize();
				m_Ranking.color = CONST_RANKING_COLOR_FIRST;
				break;
			case 2:
				m_RankingIcon.SetSprite( CONST_RANKING_ICON_SECOND, false );
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				m_RankingIcon.ShowingImage.SetNativeSize();
				m_Ranking.color = CONST_RANKING_COLOR_SECOND;
				break;
			case 3:
				m_RankingIcon.SetSprite( CONST_RANKING_ICON_THIRD, false );
				m_RankingIcon.ShowingImage.type = Image.Type.Simple;
				m_RankingIcon.ShowingImage.SetNativeSize();
				m_Ranking.color = CONST_RANKING_COLOR_THIRD;
				break;
			default:
				m_RankingIcon.SetSprite( CONST_RANKING_ICON_OTHER, false );
				m_RankingIcon.ShowingImage.type = Image.Type.Sliced;
				m_Ranking.color = CONST_RANKING_COLOR_OTHER;
				break;
		}
	}

	// 行動処理
	public void OnTapItem()
	{
		// The row passes itself, so the receiver can read UserId from it.
		if( m_TapCallback != null )
		{
			m_TapCallback( this );
		}
	}
}
