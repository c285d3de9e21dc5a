/*
 * Renders one team entry in the list and routes its click. Initialize stores the callbacks and
 * must run before UpdateData, because it sets the tutorial flag that UpdateData and ShowNewTeam
 * read. UpdateData first stores the data through ShowInternal, which activates one of three roots
 * by display kind. For Friends, Guild or LineFriends outside the tutorial map, it then applies
 * styling chosen by member kind and fills in the leader's details. OnClick reads the stored data,
 * so it needs an earlier UpdateData.
 */
using UnityEngine;
using UnityUI;

// メンバーオファー＞チームを選び直す、または フレンド/ギルドからメンバーを探す 画面のリストに表示するアイテム.

public class OfferTeamListItem : MonoBehaviour
{
	// 定数:
	private const string FRIENDS_TITLE_KEY = "TeamSelect_Friend_Item_Title";
	/// <summary>
	/// Sprite names passed to AlphaSplitImage.SetSprite for the friend icon and its two outline
	/// layers.
	/// </summary>
	private const string FRIENDS_ICON_SPRITE_NAME = "icon_friend_FFDC48";
	private const string FRIENDS_ICON_OUTLINE1_SPRITE_NAME = "icon_friend_line_1";
	private const string FRIENDS_ICON_OUTLINE2_SPRITE_NAME = "icon_friend_line_2";

	private const string GUILD_TITLE_KEY = "TeamSelect_Guild_Item_Title";
	private const string GUILD_ICON_SPRITE_NAME = "icon_guild_3EDBFF";
	private const string GUILD_ICON_OUTLINE1_SPRITE_NAME = "icon_guild_line_1";
	private const string GUILD_ICON_OUTLINE2_SPRITE_NAME = "icon_guild_line_2";

	private const string LINE_FRIENDS_TITLE_KEY = "TeamSelect_LineFriend_Item_Title";
	private const string LINE_FRIENDS_ICON_SPRITE_NAME = "icon_LINE";
	private const string LINE_FRIENDS_ICON_OUTLINE1_SPRITE_NAME = "icon_LINE_line_1";
	private const string LINE_FRIENDS_ICON_OUTLINE2_SPRITE_NAME = "icon_LINE_line_2";
	
	/// <summary>
	/// Title text colours in RGBA byte order, all fully opaque.
	/// </summary>
	private static readonly Color32 FRIENDS_TITLE_COLOR		= new Color32( 255, 220, 72, 255 );
	private static readonly Color32 GUILD_TITLE_COLOR		= new Color32( 62, 219, 255, 255 );
	private static readonly Color32 LINE_FRIENDS_TITLE_COLOR	= new Color32( 255, 255, 255, 255 );
	
	// シリアライズフィールド:

	////////////////////////////////////////////////////////////////////////////

	// 未選択ルート.

	[SerializeField]
	private GameObject m_RootEmpty;

	// 各機能からのチームオファールート.

	[SerializeField]
	private GameObject m_RootFriendsOrGuild;

	// チームを選び直すからのルート.
	[SerializeField]
	private GameObject m_RootNewTeam;

	//「メンバーが足りないので仲間に加わって欲しい」のボタン.

	[SerializeField]
	private TorokkoButton m_Button;	

	// チュートリアルの場合、オファーのボタンにはロックのついたアイコンを表示する
	[SerializeField]
	private GameObject m_TutorialLockIcon;

	// チームの各情報用テキスト

	[SerializeField]
	private UnityEngine.UI.Text m_ItemKindText;
	
	[SerializeField]
	private UnityEngine.UI.Text m_UserNameText;
	
	[SerializeField]
	private UnityEngine.UI.Text m_UserLevelText;
	
	// 各情報のイメージ

	[SerializeField]
	private ClassBadgeComponent m_UserBadge;
	
	[SerializeField]
	private UserIconComponent m_UserIcon;
	
	[SerializeField]
	private UnityUI.AlphaSplitImage m_ItemKindIcon;

	[SerializeField]
	private UnityUI.AlphaSplitImage m_ItemKindOutline1; 

	[SerializeField]
	private UnityUI.AlphaSplitImage m_ItemKindOutline2; 

	// リーダー以外の空欄アイコン.
	[SerializeField]
	private UnityUI.AlphaSplitImage[] m_BackgroundArray = new UnityUI.AlphaSplitImage[ 0 ];

	// 「メンバーが足りないので仲間に加わって欲しい」のアクティブ、非アクティブ.
	[SerializeField]
	private GameObject m_ObjActiveNewTeamRoot;
	
	[SerializeField]
	private GameObject m_ObjNoneActiveNewTeamRoot;

	// メソッド:

	////////////////////////////////////////////////////////////////////////////

	// 入力されたデータ.
	private OfferTeamListData.eDisplayKind DisplayKind{ get{ return m_TeamData.Kind; } }

	// チーム画面破棄の通知.
	private System.Action<OfferTeamListData> m_OnClickFriendsOrGuild;
	private System.Action m_OnClickNewTeam;

	// 現在表示しているデータ.
	private OfferTeamListData m_TeamData;

	// 現在のマップがチュートリアルかどうか
	private bool m_IsTutorial;
	
	/// <summary>
	/// Does nothing; all setup happens in Initialize and UpdateData.
	/// </summary>
	private void Awake()
	{
	}

	//////////////////////////

	public void Initialize( System.Action onClickNewTeam, System.Action<OfferTeamListData> onClickFriendsOrGuild, uint mapId )
	{
		m_OnClickNewTeam = onClickNewTeam;
		m_OnClickFriendsOrGuild = onClickFriendsOrGuild;

		var controller = TutorialController.Instance;

		// チュートリアルのマップかどうか
		if( mapId == TorokkoConst.TUTORIAL_5_MAP_ID )
		{
			// オファーを押せなくしておく
			m_IsTutorial = true;
			// On the tutorial map the button cannot be pressed and the lock icon is shown; the
			// flag also forces the inactive new-team view and skips the leader details.
			m_Button.interactable = !m_IsTutorial;
			
			// ロックアイコンを表示しておく
			m_TutorialLockIcon.SetActive( m_IsTutorial );
		}
		// チュートリアルじゃないなら通常ゲーム
		else
		{
			// Both fields are set on every call, so a reused item reflects the latest map id.
			m_IsTutorial = false;
			m_Button.interactable = !m_IsTutorial;
			
			// ロックアイコンは非表示
			m_TutorialLockIcon.SetActive( m_IsTutorial );
		}
	}

	// データを設定して通常表示.
	public void UpdateData( OfferTeamListData data )
	{
		// This must come first, since DisplayKind reads the stored data.
		ShowInternal( data );
	
		// 「フレンド」「ギルド」「Lineフレンド」だったら追加情報を設定する.
		if( m_IsTutorial || 
			( DisplayKind != OfferTeamListData.eDisplayKind.Friends 
				&& DisplayKind != OfferTeamListData.eDisplayKind.Guild
				&& DisplayKind != OfferTeamListData.eDisplayKind.LineFriends
			)
		)
		{
			// Empty, NewTeam and every tutorial entry return here, so the friend/guild root keeps
			// whatever title, icons and leader texts a previous call set.
			return;
		}

		// Styling is chosen by member kind, not by display kind; any other member kind leaves the
		// styling unchanged while the leader info below is still updated.
		switch( m_TeamData.MemberKind )
		{
		// The top colour image is used for even background slots and the bottom colour image for
		// odd ones.
		case eMemberKind.Friend:
			// フレンドタイトルを適用.
			SetExclusiveFriendsOrGuild(
				TorokkoUtil.GetUserTopColorImage( eMemberKind.Friend, true ),
				TorokkoUtil.GetUserBottomColorImage( eMemberKind.Friend, true ),
				FRIENDS_ICON_SPRITE_NAME, 
				FRIENDS_ICON_OUTLINE1_SPRITE_NAME, 
				FRIENDS_ICON_OUTLINE2_SPRITE_NAME, 
				FRIENDS_TITLE_KEY,
				FRIENDS_TITLE_COLOR );

			break;
		case eMemberKind.Guild:
			// ギルドタイトルを適用.
			SetExclusiveFriendsOrGuild(
				TorokkoUtil.GetUserTopColorImage( eMemberKind.Guild, true ),
				TorokkoUtil.GetUserBottomColorImage( eMemberKind.Guild, true ),
				GUILD_ICON_SPRITE_NAME, 
				GUILD_ICON_OUTLINE1_SPRITE_NAME, 
				GUILD_ICON_OUTLINE2_SPRITE_NAME, 
				GUILD_TITLE_KEY,
				GUILD_TITLE_COLOR );
			break;
		case eMemberKind.LineFriend:
			// Lineフレンドタイトルを適用.
			SetExclusiveFriendsOrGuild(
				TorokkoUtil.GetUserTopColorImage( eMemberKind.LineFriend, true ),
				TorokkoUtil.GetUserBottomColorImage( eMemberKind.LineFriend, true ),
				LINE_FRIENDS_ICON_SPRITE_NAME, 
				LINE_FRIENDS_ICON_OUTLINE1_SPRITE_NAME, 
				LINE_FRIENDS_ICON_OUTLINE2_SPRITE_NAME, 
				LINE_FRIENDS_TITLE_KEY,
				LINE_FRIENDS_TITLE_COLOR );
			break;
		}

		// チームリーダー情報の表示.
		m_UserNameText.text = m_TeamData.LeaderName;
		// The leader level is shown as plain digits.
		m_UserLevelText.text = m_TeamData.Level.ToString();
		
		m_UserIcon.Initialize( m_TeamData.IconId);
		m_UserBadge.Initialize( m_TeamData.BadgeClass, m_TeamData.BadgeRanking, false );
	}

	// 「フレンド」「ギルド」「Lineフレンド」の専用表示を設定.
	private void SetExclusiveFriendsOrGuild( string evenBgSpriteName, string oddBgSpriteName, string iconSpriteName, string iconOutline1, string iconOutline2, string titleKey, Color32 textColor )
	{
		// アイテム種別によって、背景が偶数、奇数で画像が変わる.
		for( int i = 0; i < m_BackgroundArray.Length; ++i )
		{
			// Example: with four backgrounds, slots 0 and 2 get the even sprite, and slots 1 and 3
			// get the odd sprite.
			var spriteName = ( i % 2 == 0 ) ? evenBgSpriteName : oddBgSpriteName;
			m_BackgroundArray[ i ].SetSprite( spriteName );
		}

		// The title is looked up by key through TextGetter rather than set literally.
		m_ItemKindText.text = TextGetter.Get( titleKey ); ;
		m_ItemKindText.color = textColor;
		m_ItemKindIcon.SetSprite( iconSpriteName );
		m_ItemKindOutline1.SetSprite( iconOutline1 );
		m_ItemKindOutline2.SetSprite( iconOutline2 );
	}
	
	// アイテムを表示.
	private void ShowInternal( OfferTeamListData data )
	{
		// Stored before the DisplayKind reads below, which all depend on it.
		m_TeamData = data;

		// ボタン使用不可.
		m_Button.enabled = ( DisplayKind != OfferTeamListData.eDisplayKind.Empty );

		switch( DisplayKind )
		{
		case OfferTeamListData.eDisplayKind.Empty:
			// Each known kind activates exactly one of the three roots; a kind not listed leaves
			// the roots as they were.
			m_RootEmpty.SetActive( true );
			m_RootNewTeam.SetActive( false );
			m_RootFriendsOrGuild.SetActive( false );
			break;
		case OfferTeamListData.eDisplayKind.NewTeam:
			m_RootEmpty.SetActive( false );
			m_RootNewTeam.SetActive( true );
			m_RootFriendsOrGuild.SetActive( false );
			// Runs after the roots are switched, since it only toggles children of the new-team
			// view.
			ShowNewTeam();
			break;
		case OfferTeamListData.eDisplayKind.Friends:
		case OfferTeamListData.eDisplayKind.Guild:
		case OfferTeamListData.eDisplayKind.LineFriends:
			m_RootEmpty.SetActive( false );
			m_RootNewTeam.SetActive( false );
			m_RootFriendsOrGuild.SetActive( true );
			break;
		}
	}

	// チーム設定の表示部分.
	private void ShowNewTeam()
	{
		// The active and inactive roots are always opposites. Example: an active entry on the
		// tutorial map shows the inactive root, and its button is disabled.
		m_ObjActiveNewTeamRoot.SetActive( m_TeamData.IsActive && !m_IsTutorial );
		m_ObjNoneActiveNewTeamRoot.SetActive( !m_TeamData.IsActive || m_IsTutorial);
		// Overrides the enabled state ShowInternal set for this kind.
		m_Button.enabled = m_TeamData.IsActive && !m_IsTutorial;
	}

	// アイテム種別により押下時の処理を変更.
	public void OnClick()
	{
		// Empty and unlisted kinds ignore the click, and a null callback is skipped.
		switch( DisplayKind )
		{
		case OfferTeamListData.eDisplayKind.Friends:
		case OfferTeamListData.eDisplayKind.Guild:
		case OfferTeamListData.eDisplayKind.LineFriends:
			if( m_OnClickFriendsOrGuild != null )
			{
				m_OnClickFriendsOrGuild( m_TeamData );
			}
			break;
		case OfferTeamListData.eDisplayKind.NewTeam:
			if( m_OnClickNewTeam != null )
			{
				m_OnClickNewTeam();
			}
			break;
		}
	}
}
