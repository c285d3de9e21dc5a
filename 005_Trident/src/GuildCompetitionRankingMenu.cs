/*
 * Guild competition ranking screen with two tabs: the player's own surroundings and the top ranks.
 * Initialize resets to the own-ranking tab, scales the tabs and list cell to the screen width,
 * stores the competition data and requests the ranking, and each tab click repeats the request for
 * the chosen type. Every request opens a tap guard. A response closes it through WaitAnimation
 * once the slide flags that the parent menu sets on this sub-menu have cleared. Responses build
 * the list on first use and refill it afterwards, and tapping a row opens that guild's recruit
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GuildCompetitionRankingMenu : BaseBattleFrontSubMenu
{
    /// <summary>
    /// myRanking is 0 and topRanking is 1; RANKING and GUILD share 0, so any check against
    /// myRanking also matches them.
    /// </summary>
    public enum eGuildCompetitionRankingListType
    {
        myRanking,
        topRanking,
        // 自分のギルドの周り(自動で自分の位置へスクロールする)の別名
        RANKING = myRanking,
        GUILD = myRanking,
    }

	/// <summary>
	/// Reference width for ResolutionChange; a rect narrower than this shrinks the tabs and list
	/// cell in proportion.
	/// </summary>
	private const float CONST_DELTASIZE_X = 886f;
	/// <summary>
	/// Tab local positions: left tabs sit at x -152 and right tabs at x 152, and each SELECT
	/// position is 14 units lower than its NOT_SELECT one.
	/// </summary>
	private static readonly Vector3 CONST_MY_RANKING_NOT_SELECT_POS = new Vector3( -152f, 0f, 0f );
	private static readonly Vector3 CONST_MY_RANKING_SELECT_POS = new Vector3( -152f, -14f, 0f );
	private static readonly Vector3 CONST_TOP_RANKING_NOT_SELECT_POS = new Vector3( 152f, 0f, 0f );
	private static readonly Vector3 CONST_TOP_RANKING_SELECT_POS = new Vector3( 152f, -14f, 0f );

	//-------------------------------------------------
	[Header( "----- GuildCompetitionRankingMenu -----------------" )]
    [SerializeField]
    private GuildCompetitionRankingListComponent m_ListComponent = null;

	[SerializeField]
	private GameObject m_MyListTitle = null;
	[SerializeField]
	private Text m_MyListTitleText = null;

	[SerializeField]
	private GameObject m_TopListTitle = null;
	[SerializeField]
	private Text m_TopListTitleText = null;

	[SerializeField]
	private Text m_ListTitleNoteText = null;

	[SerializeField]
	private GameObject m_TabParent = null;

    [SerializeField]
    private GameObject m_TabLeftParent = null;

    [SerializeField]
    private TorokkoButton m_TabLeft = null;

    [SerializeField]
    private Text m_m_TabLeftText = null;

    [SerializeField]
	private GameObject m_TabRightParent = null;

    [SerializeField]
    private TorokkoButton m_TabRight = null;

	[SerializeField]
	private Text m_TabRightText = null;

	[SerializeField]
	private GuildCompetitionRankingListItem m_Item = null;
	
	private GuildCompetitionData m_CompetitionData = null;

    /// <summary>
    /// The shown tab; both the API request and CreateList read it, so it must be set before either
    /// runs.
    /// </summary>
    private eGuildCompetitionRankingListType m_RankingType;

	private List<GuildCompetitionRankingData> m_MyRankingList;
	private List<GuildCompetitionRankingData> m_TopRankingList;

    //=========================================================
    // Unityイベント関数.
    //=========================================================
	/// <summary>
	/// 初期化待ち
	/// </summary>
	protected override void OnStart()
	{
		m_MyListTitleText.text = TextGetter.Get("GuildCompetition_Ranking_MyRanking");
		m_TopListTitleText.text = TextGetter.Get("GuildCompetition_Ranking_TopRanking");
		m_ListTitleNoteText.text = TextGetter.Get("GuildCompetition_Ranking_Note");

		m_m_TabLeftText.text = TextGetter.Get("GuildCompetition_Ranking_MyRankingButton");
		m_TabRightText.text = TextGetter.Get("GuildCompetition_Ranking_TopRankingButton");
	}

    //=========================================================
    // Publicメソッド.
    //=========================================================
    /// <summary>
    /// メニュー初期化
    /// </summary>
    public override void Initialize( BattleFrontTopMenu _navi, object _obj )
    {
        // タブの初期化
        m_RankingType = eGuildCompetitionRankingListType.myRanking;
        SetRankibgListTab( m_RankingType );

		// 画面サイズに合わせる
		ResolutionChange();

        // The request reads GuildCompetitionId from this, so _obj must be a GuildCompetitionData
        // and must be stored before BattleCampaignRankingAPI is called.
        m_CompetitionData = _obj as GuildCompetitionData;

		// リストインジケーター表示開始
		m_ListComponent.ShowIndicator();

		// APIを叩く
		BattleCampaignRankingAPI();
    }

    /// <summary>
    /// ボタンをタブに合わせる
    /// </summary>
    /// <param name="type"></param>
    private void SetRankibgListTab( eGuildCompetitionRankingListType type )
    {
        // For myRanking the left tab stays at y 0 and is disabled, while the right tab drops to y
        // -14 and is clickable; topRanking mirrors this, so only the tab for the other list can be
        // pressed.
        if ( type == eGuildCompetitionRankingListType.myRanking )
        {
            m_TabLeftParent.transform.localPosition = CONST_MY_RANKING_NOT_SELECT_POS;
            m_TabRightParent.transform.localPosition = CONST_TOP_RANKING_SELECT_POS;
        }
        else
        {
            m_TabLeftParent.transform.localPosition = CONST_MY_RANKING_SELECT_POS;
            m_TabRightParent.transform.localPosition = CONST_TOP_RANKING_NOT_SELECT_POS;
        }

        m_TabLeft.interactable = ( type == eGuildCompetitionRankingListType.topRanking );
        m_TabRight.interactable = ( type == eGuildCompetitionRankingListType.myRanking );

        m_MyListTitle.SetActive( type == eGuildCompetitionRankingListType.myRanking );
		m_TopListTitle.SetActive( type == eGuildCompetitionRankingListType.topRanking );
    }

    //=========================================================
    /// <summary>
    /// ListCell作成
    /// </summary>
    /// <param name="_datalist"></param>
    private void CreateList( List<GuildCompetitionRankingData> _datalist )
    {
		// The first response creates the cells and registers the tap callback; later responses,
		// including tab switches, only refill the existing list with the new data and type.
		if( !m_ListComponent.IsInit )
		{
			m_ListComponent.Initialize( _datalist, m_RankingType, OnTapListItemCallback );
		}
		else
		{
			m_ListComponent.ListUpdate( _datalist, m_RankingType );
		}
    }

    //=========================================================
    /// <summary>
    /// ボタン入力
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButton( GameObject obj )
    {
        // Tabs are matched by GameObject name: only the left tab's name selects myRanking, and any
        // other object selects topRanking.
        m_RankingType = (obj.name == m_TabLeft.gameObject.name) ? eGuildCompetitionRankingListType.myRanking : eGuildCompetitionRankingListType.topRanking;

        // タブの初期化
        SetRankibgListTab( m_RankingType );

        // APIを叩いて情報取得
        BattleCampaignRankingAPI();
    }

    /// <summary>
    /// バトルキャンペーンランキングAPI
    /// </summary>
    private void BattleCampaignRankingAPI()
    {
        // The tap guard stays open until WaitAnimation closes it from either callback, or either
        // callback closes it directly when the menu is inactive.
        MenuManager.OpenTapGuard();

        NetworkAPI_GuildCompetitionRanking api = new NetworkAPI_GuildCompetitionRanking();
        api.Run( m_CompetitionData.GuildCompetitionId, m_RankingType,
                    OnCampaignRankingListSuccessCallback, OnCampaignRankingListErrorCallback );
    }

    /// <summary>
    /// バトルキャンペーンランキングListコールバック
    /// </summary>
    /// <param name="api"></param>
    private void OnCampaignRankingListSuccessCallback( NetworkAPI_BaseType<GuildCompetitionRankingDataArray> api )
    {
        // Returns before WaitAnimation starts, so a response arriving while the menu is inactive
        // closes the tap guard opened by the request here.
        if ( !this.gameObject.activeInHierarchy ) { MenuManager.CloseTapGuard(); return; }

        // WaitAnimation closes the guard only after any slide finishes, so the list below is built
        // while input is still blocked.
        StartCoroutine( WaitAnimation() );

		var list = m_RankingType == eGuildCompetitionRankingListType.myRanking ? m_MyRankingList : m_TopRankingList;
		list = api.Response.GuildCompetitionRankingList;

		CreateList( list );
	}

    /// <summary>
    /// バトルキャンペーンランキングListエラー.
    /// </summary>
    /// <param name="api"></param>
    private void OnCampaignRankingListErrorCallback( NetworkAPI_BaseType<GuildCompetitionRankingDataArray> api )
    {
        // An inactive GameObject cannot start a coroutine, so in that case the guard is closed
        // directly instead of through WaitAnimation.
        if ( this.gameObject.activeInHierarchy ) StartCoroutine( WaitAnimation() );
        else MenuManager.CloseTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<GuildCompetitionRankingDataArray>( api,
        ( AlertDialog alert, AlertDialog.eButton which ) =>
        {
            alert.Dismiss();
        },
        ( Dialog d ) =>
        {
			// When the alert closes, a popup whose left button URL is non-empty sends the app to
			// that screen; otherwise closing only dismisses the alert.
			PopupData popupData = api.GetPopupData();
			if ( popupData != null )
			{
                if ( !string.IsNullOrEmpty( popupData.leftBtnUrl ) )
				{
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );
				}
			}
		} );
    }

	/// <summary>
	/// アイテムをタップした時
	/// </summary>
	private void OnTapListItemCallback( object param )
	{
		// param is the tapped list item; the GuildId from its data is passed to GuildRecruitView,
		// with null as the second argument.
		GuildCompetitionRankingListItem item = param as GuildCompetitionRankingListItem;

		// ポップアップ
        MenuManager.OpenPopup<GuildRecruitView>(( view ) =>
		{
			view.Initialize( item.GetGuildCompetitionRankingData().GuildId, null );
		} );
	}

    /// <summary>
    /// アニメーションが終わるまで待つ
    /// </summary>
    private IEnumerator WaitAnimation()
    {
        // アニメが終わるまで入力を受け付けない
        while ( m_IsBCInAnimation || m_IsBCOutAnimation)
        {
            yield return null;
        }

        MenuManager.CloseTapGuard();
	}

	/// <summary>
	/// 画面サイズ変更
	/// </summary>
	private void ResolutionChange()
	{
		const float CONST_ITEM_HEIGHT = 112f;

		// タブ.
		RectTransform tabTrans = m_TabParent.GetRectTransform();
		RectTransform baseTrans = this.GetRectTransform();

		// Example: a 720-wide rect gives w = 720 / 886 ≈ 0.81, so the tabs scale to 0.81 and the
		// cell height becomes 112 × 0.81 ≈ 91; at 886 or wider w is capped at 1, so nothing is
		// enlarged.
		float w = (baseTrans.rect.size.x / CONST_DELTASIZE_X);
		if( w > 1.0f ){ w = 1.0f; }
		tabTrans.localScale = new Vector3( w, w, 1f );

		// サイズに合わせてListCellも修正.
		m_Item.SetScale( w );

		// 余白部分の高さを変える
		m_Item.GetRectTransform().SetHeight( CONST_ITEM_HEIGHT * w );

	}
}
