/*
 * Guild competition top screen that hosts one sub-menu per tab (info, own info, ranking, friend,
 * previous result) and switches between them. Awake instantiates every sub-menu under a shared
 * root. Initialize requests the competition info, and on success the data is stored and any common
 * notices are shown. When a result is flagged, the final result is also fetched and shown. The
 * screen then opens on own info during the competition period and on info otherwise. ChangeMenu
 * hands each sub-menu its part of the stored data and can slide the old menu left while the new
 * one enters from the right. Each menu change opens the tap guard, which is closed at once or by
 * whichever slide finishes last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギルド対抗戦TOPメニュー
/// </summary>
public class GuildCompetitionTopMenu : BaseBattleFrontSubMenu
{
    /// <summary>メニュータイプ</summary>
    public enum eMenuType
    {
        /// <summary>
        /// These values index the prefab array, the sub-menu list and the button image arrays; Num
        /// is the count, 5.
        /// </summary>
        Info = 0,
        MyInfo,
        Ranking,
		Friend,
		PreReuslt,
		Num
    }
    public delegate void CharaSelectTransition();

    [Header( "----- GuildWarAgainstTopMenu -----------------" )]
    [SerializeField]
    private RectTransform m_GuildCompetitionRoot = null;

    /// <summary>
    /// SetButton walks m_imgCampaignBtn and reads m_imgBGCampaignBtn at the same index, so both
    /// arrays need the same length.
    /// </summary>
    [SerializeField]
    private Image[] m_imgCampaignBtn = new Image[5];

    [SerializeField]
    private Image[] m_imgBGCampaignBtn = new Image[5];
    [SerializeField]
    private Button[] m_btnCampaignBtns = new Button[5];
	[SerializeField]
	private GameObject m_objIndicator = null;

    [SerializeField]
    private BaseBattleFrontSubMenu[] m_GuildWarAgainstMenuPrefabs = new BaseBattleFrontSubMenu[(int)eMenuType.Num];

    [SerializeField]
    private Text m_InfoButtonName = null;

    /// <summary>
    /// Defaults to Info, which is therefore treated as the old menu on the first ChangeMenu from
    /// OnSuccessGetInfo.
    /// </summary>
    private eMenuType m_eMenuType;
    private BaseBattleFrontSubMenu[] m_GuildCompetitionMenuList = new BaseBattleFrontSubMenu[(int)eMenuType.Num];

    private GuildCompetitionResultData m_CompetitionData = null;
    private CharaSelectTransition m_OnCharaSelectTransitionCallback = null;

    public Vector3 m_DefaultPos { get; private set; }

    [SerializeField]
    private GameObject m_TapScreenObj = null;
    private bool m_isFirstAccess = false;

    /// <summary>
    /// Holds a pending WaitOpenErrorAlert coroutine; it is stopped and cleared when its error
    /// dialog closes.
    /// </summary>
    private Coroutine m_Coroutine = null;

    //=========================================================
    // Unityイベント関数.
    //=========================================================
    protected override void OnAwake()
    {
        for ( int i = 0; i < (int)eMenuType.Num; i++ )
        {
            eMenuType type = (eMenuType)System.Enum.ToObject( typeof( eMenuType ), i );
            // Prefab i becomes the sub-menu for eMenuType i, so the prefab order must follow the
            // enum; SetParent with false keeps each prefab's local layout under the root.
            var menu = Instantiate( m_GuildWarAgainstMenuPrefabs[i] );
            m_GuildCompetitionMenuList[i] = menu;
            menu.transform.SetParent( m_GuildCompetitionRoot, false );
        }

        gameObject.SetActive( false );
    }

    protected override void OnStart()
    {
    }

    public override void Initialize( BattleFrontTopMenu _navi, object _obj )
    {
        m_isFirstAccess = true;
        base.Initialize( _navi, _obj );
        m_TapScreenObj.SetActive( false );
        // _obj must be a CharaSelectTransition, because OnCharacterSelectTransitionCallback
        // invokes this field with no null check.
        m_OnCharaSelectTransitionCallback = _obj as CharaSelectTransition;

        // The guard and indicator stay up until the info response arrives: success closes the
        // guard at once, and an error closes it inside the delayed alert action.
        MenuManager.OpenTapGuard();

        m_objIndicator.SetActive( true );
        NetworkAPI_GuildCompetitionInfo api = new NetworkAPI_GuildCompetitionInfo();
        api.Run(
                OnSuccessGetInfo, OnErrorGetInfo );
    }

    /// <summary>
    /// メニュー変更
    /// </summary>
    /// <param name="_menuType"></param>
    /// <param name="_isPlayAnim"></param>
    /// <param name="_data"></param>
    private void ChangeMenu( eMenuType _menuType, bool _isPlayAnim = true, object _data = null )
    {
        MenuManager.OpenTapGuard();

        var oldMenu = GetMenu( m_eMenuType );
        var newMenu = GetMenu( _menuType );
        // From here m_eMenuType names the new menu, so SubMenuScreenOut and SubMenuScreenIn set
        // their flags on the incoming sub-menu.
        m_eMenuType = _menuType;

        newMenu.gameObject.SetActive( true );

        SetButton( m_eMenuType );

        // Info and PreReuslt get the whole result data; the Info slot must hold a
        // GuildCompetitionInfoMenu for the cast. MyInfo gets the data wrapped with the
        // character-select and tap-screen callbacks, and Ranking and Friend get only its
        // GuildCompetitionData. The help button is shown only for MyInfo and PreReuslt.
        switch ( m_eMenuType )
        {
            case eMenuType.Info :
                m_NaviMenu.SetHelpButtonActive( false );
                var menu1 = ( GuildCompetitionInfoMenu )m_GuildCompetitionMenuList[( int )m_eMenuType];
                menu1.Initialize( null, m_CompetitionData );
                break;
            case eMenuType.MyInfo :
                m_NaviMenu.SetHelpButtonActive( true );
                m_GuildCompetitionMenuList[(int)m_eMenuType].Initialize( null, new GuildCompetitionMyInfoMenu.GuildCompetitionMyInfoData( m_CompetitionData,
                    OnCharacterSelectTransitionCallback,
                    TapGuardCallback ) );
                break;
            case eMenuType.Ranking :
            case eMenuType.Friend:
                m_NaviMenu.SetHelpButtonActive( false );
                m_GuildCompetitionMenuList[( int )m_eMenuType].Initialize( null, m_CompetitionData.GuildCompetitionData );
                break;
			case eMenuType.PreReuslt:
				m_NaviMenu.SetHelpButtonActive( true );
				m_GuildCompetitionMenuList[( int )m_eMenuType].Initialize( null, m_CompetitionData );
				break;
        }

        // アニメーションON.
        if ( _isPlayAnim )
        {
            // メニュー表示.
            SubMenuScreenOut( oldMenu );
            SubMenuScreenIn( newMenu, oldMenu );
        }
        else
        {
            // 移動量0のメニューは以前のメニューなので非表示に設定.
            if ( oldMenu != newMenu )
            {
                // Example: on the first switch from Info to MyInfo, MyInfo is reset to local zero
                // and Info is hidden; if the target is Info, both transforms are the same and
                // nothing is hidden.
                ResetPos( newMenu );
                oldMenu.gameObject.SetActive( false );
            }

            // With no slide, no completion handler runs, so the guard opened above is closed here.
            MenuManager.CloseTapGuard();
        }
    }

    /// <summary>
    /// 現在のサブメニュー画面を退場させる.
    /// </summary>
    public void SubMenuScreenOut( Transform _menu )
    {
        //移動中っぽい変数フラグTrue
        m_GuildCompetitionMenuList[( int )m_eMenuType].m_IsBCOutAnimation = true;
        // The flag set above lands on the incoming sub-menu, so that sub-menu's own wait, such as
        // the ranking menu's WaitAnimation, also covers the outgoing slide.
        m_IsBCOutAnimation = true;

        // The outgoing menu snaps to m_DefaultPos and moves 960 units left over 0.2 s; its
        // transform is passed to the completion handler so it can be hidden there.
        float posX = m_DefaultPos.x - 960f;

        _menu.localPosition = m_DefaultPos;
        Hashtable param = new Hashtable();
        param.Add( "x", posX );
        param.Add( "time", 0.2f );
        param.Add( "isLocal", true );
        param.Add( "oncomplete", "CompleteSubMenuScreenOutHandler" );
        param.Add( "oncompleteparams", _menu );
        param.Add( "easetype", iTween.EaseType.easeOutQuart );
        param.Add( "oncompletetarget", this.gameObject );
        iTween.MoveTo( _menu.gameObject, param );
    }

    /// <summary>
    /// サブメニュー退場完了.
    /// </summary>
    protected void CompleteSubMenuScreenOutHandler( object obj )
    {
        Transform subMenuTransform = obj as Transform;

        subMenuTransform.gameObject.SetActive( false );

        m_GuildCompetitionMenuList[( int )m_eMenuType].m_IsBCOutAnimation = false;
        m_IsBCOutAnimation = false;

        switch ( m_eMenuType )
        {

            case eMenuType.Info:
            case eMenuType.MyInfo:
			case eMenuType.PreReuslt:
                // Every branch does the same thing: the guard closes only once the in-slide has
                // also finished, so of the two 0.2 s tweens, the handler that runs second closes
                // the single guard opened by ChangeMenu.
                if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;

            case eMenuType.Ranking:
            case eMenuType.Friend:
                if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            default:
                if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    /// <summary>
    /// 現在のサブメニュー画面を入場させる.
    /// </summary>
    public void SubMenuScreenIn( Transform _menu, Transform _oldMenu )
    {
        //移動中っぽい変数フラグTrue
        m_GuildCompetitionMenuList[( int )m_eMenuType].m_IsBCInAnimation = true;
        m_IsBCInAnimation = true;

        Vector3 pos = _menu.transform.localPosition;
        // Example: an old menu 900 wide makes the new one start at m_DefaultPos.x + 950, just past
        // the old menu's right edge, before it slides to m_DefaultPos.x.
        pos.x = m_DefaultPos.x + _oldMenu.GetRectTransform().GetWidth() + 50;
        _menu.transform.localPosition = pos;

        {
            Hashtable param = new Hashtable();
            param.Add( "x", m_DefaultPos.x );
            param.Add( "time", 0.2f );
            param.Add( "isLocal", true );
            param.Add( "oncomplete", "CompleteSubMenuScreenInHandler" );
            param.Add( "oncompletetarget", this.gameObject );
            param.Add( "easetype", iTween.EaseType.easeOutQuart );
            iTween.MoveTo( _menu.gameObject, param );
        }
    }

    /// <summary>
    /// サブメニュー入場完了.
    /// </summary>
    protected void CompleteSubMenuScreenInHandler()
    {
        var v = m_GuildCompetitionMenuList[( int )m_eMenuType];
        // Clearing both flags lets a waiting sub-menu continue, and the checks below then close
        // the guard if the out-slide is already done.
        v.m_IsBCInAnimation = false;
        m_IsBCInAnimation = false;

        switch ( m_eMenuType )
        {

            case eMenuType.Info:
            case eMenuType.MyInfo:
			case eMenuType.PreReuslt:
				if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;

            case eMenuType.Ranking:
            case eMenuType.Friend:
                if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;
            default:
                if ( !m_IsBCInAnimation && !m_IsBCOutAnimation )
                {
                    MenuManager.CloseTapGuard();
                }
                break;
        }
    }

    /// <summary>
    /// Transformの位置を初期化.
    /// </summary>
    private void ResetPos( Transform _tf )
    {
        _tf.localPosition = Vector3.zero;
    }

    private void ButtonsInit()
    {
        m_InfoButtonName.text = m_CompetitionData.InfoGuildCompetitionData.InfoBtnName;
    }

    private void SetButton( eMenuType _menuType )
    {
        for ( int i = 0; i < m_imgCampaignBtn.Length; i++ )
        {
            // Example: with _menuType Ranking (2), button 2 and its background turn white and all
            // the others turn Gray30.
            m_imgCampaignBtn[i].color = ( i == ( int )_menuType ) ? UtilColor.White : UtilColor.Gray30;
            m_imgBGCampaignBtn[i].color = ( i == ( int )_menuType ) ? UtilColor.White : UtilColor.Gray30;
        }
    }
    //=========================================================
    /// <summary>
    /// 概要
    /// </summary>
    public void OnClickInfo()
    {
        // Each tab button ignores a tap on the tab already shown, so ChangeMenu never slides a
        // menu onto itself.
        if ( m_eMenuType != eMenuType.Info ) ChangeMenu( eMenuType.Info );
    }

    /// <summary>
    /// マイページ
    /// </summary>
    public void OnClickMyInfo()
    {
        if ( m_eMenuType != eMenuType.MyInfo ) ChangeMenu( eMenuType.MyInfo );
    }

    /// <summary>
    /// ランキング
    /// </summary>
    public void OnClickRanking()
    {
        if ( m_eMenuType != eMenuType.Ranking ) ChangeMenu( eMenuType.Ranking );
    }

	/// <summary>
	/// ともだち
	/// </summary>
	public void OnClickFriend()
	{
        if ( m_eMenuType != eMenuType.Friend ) ChangeMenu( eMenuType.Friend );
    }

	/// <summary>
	/// 前回の結果
	/// </summary>
	public void OnClickPreResult()
	{
        if ( m_eMenuType != eMenuType.PreReuslt ) ChangeMenu( eMenuType.PreReuslt );
    }

	//=========================================================
	/// <summary>
	/// 前の画面へ戻る
	/// </summary>
	private void GoBackPrevScreen()
    {
        m_NaviMenu.ChangeMenu( eBattleFrontMenu.Operator, false );
    }

    private void OnSuccessGetInfo( NetworkAPI_BaseType<GuildCompetitionResultData> api )
    {
        MenuManager.CloseTapGuard();
        SetOldMenuType( eBattleFrontMenu.GuildCompetition );

        m_objIndicator.SetActive( false );
        m_CompetitionData = api.Response;

		// 結果があるか
		if( m_CompetitionData.CompetitionResultFlag )
		{
			// 開催終了時連打してても良いように一旦とめる
			m_objIndicator.SetActive( true );
			// The indicator shown again here is hidden by either result callback.
			NetworkAPI_GuildCompetitionGetResult competitionResult = new NetworkAPI_GuildCompetitionGetResult();
			competitionResult.Run(
					OnSuccessGetResult, OnErrorGetResult );
		}

        if ( m_CompetitionData.CommonPopupData != null )
        {
            for ( int i = 0; i < m_CompetitionData.CommonPopupData.Count; i++ )
            {
                var commonData = m_CompetitionData.CommonPopupData[i];
                // One alert opens per notice, and its button dismisses only that alert.
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert( string.Empty, commonData.Message, commonData.BtnName,
                    ( AlertDialog alert, AlertDialog.eButton button ) =>
                {
                    alert.Dismiss();
                }, null );
            }
        }

        ButtonsInit();
        // Both bounds are inclusive, so at a server time equal to StartTime or EndTime the screen
        // opens on MyInfo; before or after the period it opens on Info.
        eMenuType type = (m_CompetitionData.GuildCompetitionData.StartTime <= NetworkAPI.GetServerTime())
                         && (NetworkAPI.GetServerTime() <= m_CompetitionData.GuildCompetitionData.EndTime) ? eMenuType.MyInfo : eMenuType.Info;
        SetButton( type );
        // This first switch is not animated, so ChangeMenu closes its own guard straight away.
        ChangeMenu( type, false );
    }

    private void OnErrorGetInfo( NetworkAPI_BaseType<GuildCompetitionResultData> api )
    {
        // 続くので1フレーム待つ
        m_Coroutine = StartCoroutine( WaitOpenErrorAlert( () =>
        {
            // The guard from Initialize is closed only when the alert is about to open, so input
            // stays blocked while the navigator is still moving.
            MenuManager.CloseTapGuard();

            SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<GuildCompetitionResultData>( api,
                       ( AlertDialog alert, AlertDialog.eButton which ) =>
                       {
                           alert.Dismiss();
                       },
                       ( Dialog d ) =>
                       {
                           // Closing the error dialog returns to the operator menu.
                           GoBackPrevScreen();
                           if ( m_Coroutine != null )
                           {
                               StopCoroutine( m_Coroutine );
                               m_Coroutine = null;
                           }
                       } );
        } ) );
    }

    /// <summary>
    /// htmlのHelpIdをオーバーライドして呼ばせる
    /// </summary>
    /// <value></value>
    public override int HelpId
    {
        get
        {
            // Help follows the active tab, because each sub-menu supplies its own HelpId.
            return m_GuildCompetitionMenuList[( int )m_eMenuType].HelpId;
        }
    }
    //=========================================================
    private Transform GetMenu( eMenuType _menuType )
    {
        return m_GuildCompetitionMenuList[( int )_menuType].transform;
    }

    //=========================================================
    // コールバック.
    //=========================================================
    /// <summary>
    /// キャラセレクトシーン移行時に呼ばれる
    /// </summary>
    private void OnCharacterSelectTransitionCallback()
    {
        // The transfer flag is stored before the transition callback taken in Initialize runs.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData( "DUNGEON_INFO_POP", true );
        m_OnCharaSelectTransitionCallback();
    }

    private void TapGuardCallback( bool _isEnable )
    {
        // MyInfo calls this to show or hide the full-screen tap object.
        m_TapScreenObj.SetActive( _isEnable );
    }

	private void OnSuccessGetResult(NetworkAPI_BaseType<GuildCompetitionFinalResultData> api)
	{
		MenuManager.CloseTapGuard();
		m_objIndicator.SetActive( false );

		GuildCompetitionFinalResultData resultData = api.Response;

		// The result popup cannot be cancelled, and its close callback does nothing.
		MenuManager.OpenPopup<GuildCompetitionFinalResultPopup>( ( view ) =>
		{
			view.Init( resultData );
        },
		( Dialog dialog ) =>
		{
		}).SetCancelable( false );
	}

	void OnErrorGetResult( NetworkAPI_BaseType<GuildCompetitionFinalResultData> api)
	{
		m_Coroutine = StartCoroutine( WaitOpenErrorAlert( () =>
		{
			MenuManager.CloseTapGuard();
			m_objIndicator.SetActive(false);
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<GuildCompetitionFinalResultData>( api,
					   ( AlertDialog alert, AlertDialog.eButton which ) =>
					   {
						   alert.Dismiss();
					   },
					   ( Dialog d ) =>
					   {
						// The coroutine is stopped before any transition; a non-empty left button
						// URL then moves the app to that screen.
						if(m_Coroutine != null)
						{
							StopCoroutine( m_Coroutine );
							m_Coroutine = null;
						}
						PopupData popupData = api.GetPopupData();
						if ( popupData != null )
						{
							if ( !string.IsNullOrEmpty( popupData.leftBtnUrl ) )
							{
								SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( popupData.leftBtnUrl );
							}
						}
					} );
		} ) );
	}

	/// <summary>
	/// Both error paths use this, so their alerts open only after the navigator has stopped moving.
	/// </summary>
	private IEnumerator WaitOpenErrorAlert( System.Action _openAlert )
	{
		// Waits one frame, then keeps waiting while the navigator's IsMoveFlag is set, and then
		// opens the alert.
		yield return null;
		while ( m_NaviMenu.IsMoveFlag )
		{
			yield return null;
		}
		_openAlert();
	}
}
