/*
 * Runs the battle-front screen as one host menu that switches between sub menus. The sub menus sit
 * in a serialized array indexed by eBattleFrontMenu. OnStart reads scene transfer data to choose
 * one of three entry paths: arrival from the main menu, a return flagged as coming from the battle
 * front, or a first visit. Each path goes through SetTopInfo or FirstInitialize and ends in
 * ChangeMenu. ChangeMenu opens a tap guard, activates and initializes the next sub menu and
 * releases the old one, then either slides both with iTween or hides the old one at once.
 * m_eMenuType, the talk list, the info data and the popup flags are shared by these steps, and
 * back navigation and popup-close callbacks lead back into ChangeMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


//! バトルフロントメニュー
public class BattleFrontTopMenu : TorokkoBaseMenu 
{

    //! 画面種別
    public class BattleFrontTransferData
    {
        //! コンストラクター
        public BattleFrontTransferData(eBattleFrontMenu _transMenu, object _param1 = null)
        {
            m_eTransMenu = _transMenu;
            m_param1 = _param1;
        }

		/// <summary>
		/// FirstInitialize reads this object from KEY_BATTLEFRONT_TRANSFERDATA and opens this sub
		/// menu without the slide animation, passing m_param1 as ChangeMenu's data argument.
		/// </summary>
		public eBattleFrontMenu m_eTransMenu { get; private set; }

        public object m_param1 { get; private set; }
    }

    //-----exported -----------------------------------
    [Header("----- BattleFrontTopMenu -----------------")]
    [SerializeField]
    protected Text m_BtnBackText;

	//! 見出し用ルート
	[SerializeField]
	private List<GameObject> m_TitleRootList;

    //! ヘルプボタンオブジェクト
    [SerializeField]
    protected GameObject m_ObjHelpButton;

	[SerializeField]
	protected GameObject m_ObjPromotionExamTitle;
	[SerializeField]
	protected GameObject m_ObjBattleCampaignTitle;
	[SerializeField]
	protected GameObject m_ObjFreeBattleTitle;

    /// <summary>
    /// Indexed by the integer value of eBattleFrontMenu through GetMenu, HelpId and
    /// NewMenuInitialize, so the inspector slots must follow the enum's order; an empty slot makes
    /// ChangeMenu give up after closing its tap guard.
    /// </summary>
    [SerializeField]
    private BaseBattleFrontSubMenu[] m_BattleFrontMenuList = new BaseBattleFrontSubMenu[7];
    [SerializeField]
    protected GameObject m_objIndicator;

    //! トークのリスト.
    private List<string> m_TalkList;

    /// <summary>
    /// トークリストの取得
    /// </summary>
    /// <value>トークリスト</value>
    public List<string> TalkList
    {
        get { return this.m_TalkList; }
    }

    /// <summary>
    /// Replayed in OnAwake and again by ChangeMenu whenever the menu type actually changes, so the
    /// header animates even when the sub menus switch without sliding.
    /// </summary>
    [SerializeField]
    Animator m_HeaderAnimator;


    //!@brief オートフェードアウトするか.
    //!@note  入らない時は、メニュー側ですぐに消えていくのを防ぐ.
    public override bool IsAutoFadeOut
    {
        get
        {
            return false;
        }
    }

    // @brief	ヘルプIDを取得.
    // @note	複数ヘルプのあるメニューでは、表示中のヘルプのHelpIDを返却する.
    // @return	ヘルプID.
    // @note	ヘルプがない時は-1
    public override int HelpId
    {
        get
        {
            // Delegates to whichever sub menu is current, so the help ID changes as ChangeMenu
            // rewrites m_eMenuType.
            return m_BattleFrontMenuList[(int)m_eMenuType].HelpId;
        }
    }

    //!@brief		ヘルプ表示
    //!@param		_isActive	ヘルプ表示.
    //!@retval		なし.
    public void SetHelpButtonActive(bool _isActive)
    {
        m_ObjHelpButton.SetActive(_isActive);
    }

    /// <summary>
    /// ポップアップ開いているか
    /// </summary>
    /// <returns></returns>
    public bool IsOpenPopup()
	{
        var isOpen = true;
		// Because == binds tighter than ||, this reads as m_IsShowRoomSelect || (m_IsShowBattleLog
		// == true), so it is true when either popup flag is pending.
		return (m_IsShowRoomSelect || m_IsShowBattleLog == isOpen);
	}

    /// <summary>
    /// Starts at the enum's default value until ChangeMenu assigns it, and FirstInitialize's
    /// Operator check depends on that starting value when no transfer data is present.
    /// </summary>
    eBattleFrontMenu m_eMenuType;
    /// <summary>
    /// Horizontal slide distance in local units, computed once in OnAwake and used by both
    /// SubMenuScreenOut and SubMenuScreenIn.
    /// </summary>
    float m_MoveX;
    bool m_IsShowRoomSelect;
	bool m_IsShowBattleLog;
    /// <summary>
    /// Cleared just before an immediate battle-log popup and set back to true by
    /// CallbackPopupBattleLog, so only that one opening skips the fade.
    /// </summary>
    bool m_IsAnimationBattleLog = true;
    /// <summary>
    /// Kept so that CheckCurrentMenu can ask the room popup, after it closes, whether it moved on
    /// to the grouping screen.
    /// </summary>
    FreeBattleRoomPopup m_RoomPopup;

    //! システムログのデータ.
    BattleFrontInfoData m_InfoData = null;
    bool m_MoveFlag;

    //! メニューの移動フラグを取得.
    //! @retval メニューの移動フラグ.
    public bool IsMoveFlag { get { return m_MoveFlag; } }

    /// <summary>
    /// Read by OnErrorGetInfo to return to the menu that was showing before the info request;
    /// OnSuccessGetInfo resets it to Operator.
    /// </summary>
    private eBattleFrontMenu m_OldMenuType;

    /// <summary>
    /// 古いメニュータイプをセット
    /// </summary>
    public eBattleFrontMenu OldMenuType
    {
        set { m_OldMenuType = value; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void OnAwake()
    {
        //Canvasスケーラーを使っているため、実際のフリック移動量を計算
        var resoRatioW = Screen.width / 960f;
        // The two ratios compare the screen against a 960x640 reference to tell which screen axis
        // limits the layout.
        var resoRatioH = Screen.height / 640f;

        // For a 1920x1080 screen the ratios are 2 and 1.6875, so this branch gives 640/1080*1920 ≈
        // 1137.8; for 960x720 the ratios are 1 and 1.125, so m_MoveX is simply 960.
        if ( resoRatioW > resoRatioH )
        {
            var hrate = 640f / Screen.height;
            m_MoveX = hrate * Screen.width;
        }
        else
        {
            m_MoveX = Screen.width;
        }
        // Plays the header animation once at startup, the same call ChangeMenu makes when it
        // switches to a different menu type.
        TorokkoUtil.PlayAnimator( m_HeaderAnimator, false, 0.2f );
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void OnStart()
    {
        // The indicator starts hidden, and the talk list is created fresh here before SetTopInfo,
        // FirstInitialize or the API callbacks add to it.
        m_objIndicator.SetActive(false);
        // トークリストの作成.
        m_TalkList = new List<string>();

        // タイトル用の表示切り替え
        TitleActive((int)eTitleType.BattleFront);

        // ヘルプボタン非表示
        SetHelpButtonActive(false);

        // 他シーンから来た時のフラグ
        var preBattleFront = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_PRE_BATTLEFRONT, true);
        // The stored value must be a boxed int, since the cast below unboxes it and throws
        // otherwise; only the value 1 counts as a return from the battle front.
        var oldSceneFlag = false;
        if (preBattleFront != null)
        {
            oldSceneFlag = (int)preBattleFront == 1;
        }
		// The main-menu key is first checked with false, then read again with true in the branch
		// below, and that branch takes precedence over the pre-battle-front flag.
		var oldSceneFlag2 = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, false) != null;

		//_UIｽﾀｯｸを破棄してメニュー画面に遷移する　→　バトルフロントに遷移なので、そのままにしておく.
		if( oldSceneFlag2 ) {
			object data = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_MAINMENU_TO_BATTLEFRONT, true);
            if (data != null)
            {
                // The transferred object must be a BattleFrontInfoData; any other type gives null
                // from the as-cast and SetTopInfo would then fail on it.
                m_InfoData = data as BattleFrontInfoData;
                SetTopInfo();
            }
		}else if (oldSceneFlag)
        {
            // On a return to the battle front, the info saved on PlayerManager is reused, and
            // SetTopInfo is told to skip the campaign result branches.
            m_InfoData = SingletonMonoBehaviour<PlayerManager>.Instance.preBattleFrontInfoData;
            SetTopInfo(oldSceneFlag);
        }
        else
        {

            // 初回時の処理.
            FirstInitialize();
        }
    }

	/// <summary>
	/// 見出し用ルートを切り替え
	/// </summary>
	/// <param name="index">切り替えたい見出しルートの番号</param>
	private void TitleActive( int index)
	{
        // Exactly one root stays active: the one whose list index equals the eTitleType value, so
        // the list order must follow that enum.
        for (int i = 0; i < m_TitleRootList.Count; i++)
        {
            m_TitleRootList[i].SetActive(i == index ? true : false);
        }
	}

    //!@brief       初回時の初期化.
    //!@param       なし.
    //!@retval      なし.
    void FirstInitialize()
    {
        // 画面情報.
        var transData = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, true);
		var showPopup = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FREEBATTLE_SHOW_POPUP, true);
		// The nullable cast turns a missing entry into null, which compares unequal to 1, so an
		// absent key leaves the flag false instead of throwing.
		m_IsShowRoomSelect = ((int?)showPopup == 1);
		var showBattleLog = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_SHOW_POPUP, true);
		m_IsShowBattleLog = ((int?)showBattleLog == 1);

        if (transData != null)
        {
            BattleFrontTransferData TransData = transData as BattleFrontTransferData;
            // Opens the requested sub menu straight away, with no slide animation and with the API
            // flag on; this also rewrites m_eMenuType before the Operator check below.
            ChangeMenu(TransData.m_eTransMenu, false, TransData.m_param1, true);
        }

        // オペレーターから開始の場合
        if (m_eMenuType == eBattleFrontMenu.Operator)
        {
            // The base start logic runs only on this operator path, not when another sub menu was
            // chosen from the transfer data.
            base.OnStart();

            // データ取得(instanceが更新されていない場合は、入れる).
            m_InfoData = SingletonMonoBehaviour<PlayerManager>.Instance.preBattleFrontInfoData;

            // Cleared first because SetTopInfo may already have filled the list from the same info
            // data before calling this method.
            m_TalkList.Clear();
            foreach (var data in m_InfoData.TalkList)
            {
                m_TalkList.Add(data.Message);
            }

            // 初期化キック
            BattleFrontOperatorMenu.DelegateShowBattleLog showBattleLogDelegate =
                new BattleFrontOperatorMenu.DelegateShowBattleLog( CallbackPopupBattleLog ); 
            // Slot 0 is the one initialized for the operator menu here, and it gets the battle-log
            // callback so it can open that popup itself.
            m_BattleFrontMenuList[0].Initialize( this , showBattleLogDelegate );

			if ( m_IsShowBattleLog ) {
                // 即時表示するのでこちらを
                m_IsAnimationBattleLog = false;
				// With the animation flag cleared, CallbackPopupBattleLog opens the log with no
				// animation, then sets the flag back to true.
				CallbackPopupBattleLog();
			}
			// Reset so that a later ChangeMenu to Operator does not open the battle log a second
			// time.
			m_IsShowBattleLog = false;
			m_BtnBackText.text = TextGetter.Get("Back_Button_Town");

            // フェードがオープン中なら一旦クローズする
            if ( MenuManager.FadeIsOpen() ) {
                // Closes any fade that is still open, so the operator screen becomes visible after
                // the scene change.
                MenuManager.CloseFadeView();
            }
        }
    }


    //!@brief		毎フレーム更新.
    //!@param		なし.
    //!@retval		なし.
    public override void OnUpdate()
    {        
    }




    #region 確率申請ボタンで使用
    //! @brief	データ取得のレスポンス処理.
    //! @param	api	API.
    //! @note   最初の読み込みなのでトランジションの可能性もあり.
    private void OnSuccessGetFirstInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
    {
        m_InfoData = api.Response;

        // トークデータの設定.
        foreach (var data in m_InfoData.TalkList)
        {
            // Adds to the list without clearing it first, so the messages come after whatever the
            // list already holds.
            m_TalkList.Add(data.Message);
        }

        // キャンペーン画面へ.
        if( m_InfoData.BattleCampaignResultFlag ) {
            // Both campaign result flags lead to the campaign menu, and they are checked before
            // the guild flag; with none of the three set, the first-visit initialization runs
            // instead.
            ChangeMenu( eBattleFrontMenu.BattleCampaign, false );
        }else if( m_InfoData.BattleCampaignBattleSetResultFlag ) {
            ChangeMenu( eBattleFrontMenu.BattleCampaign, false );
		}else if( m_InfoData.GuildCompetitionResultFlag) {
            ChangeMenu(eBattleFrontMenu.GuildCompetition, false);
        } else {
            FirstInitialize();
        }
    }

    //! @brief	データ取得のレスポンス処理.
    //! @param	api	API.
    private void OnErrorGetFirstInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
    {
        // 最初の通信なので、エラー時にはトップメニューへ戻す
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<BattleFrontInfoData>(
            api,
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
                // This was the first request, so after the alert the user goes back to the main
                // menu instead of staying on a screen with no data.
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward(eScreenId.MainMenu, false);
            },
            null
        );
    }

    /// <summary>
    /// TOPステータスセット
    /// </summary>
    void SetTopInfo( bool isBattleFront = false)
    {
        // トークデータの設定.
        foreach (var data in m_InfoData.TalkList)
        {
            m_TalkList.Add(data.Message);
        }

        // キャンペーン画面へ.
        if (m_InfoData.BattleCampaignResultFlag && !isBattleFront)
        {
            ChangeMenu(eBattleFrontMenu.BattleCampaign, false);
        }
        else if (m_InfoData.BattleCampaignBattleSetResultFlag && !isBattleFront)
        {
            ChangeMenu(eBattleFrontMenu.BattleCampaign, false);
        }
        else if( m_InfoData.GuildCompetitionResultFlag ) {
            ChangeMenu(eBattleFrontMenu.GuildCompetition, false);
        }
        else
        {
            FirstInitialize();
        }
    }
    #endregion

    //!@brief		データ取得のレスポンス処理.
    //!@param		api	API.
    //!@retval		なし.
    private void OnSuccessGetInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
    {
        m_InfoData = api.Response;

        // Saved on PlayerManager so that a later return (the oldSceneFlag path) or the operator
        // start in FirstInitialize can reuse this response.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBattleFrontInfoData(api.Response);

        // Marks the request as finished, so an error on a later request will not switch back to an
        // earlier menu.
        OldMenuType = eBattleFrontMenu.Operator;

		// 結果表示へ遷移するアラートを出す
		if( m_InfoData.BattleCampaignResultFlag ) {
			// Each result alert switches only after the user confirms; the else-if chain shows at
			// most one of them, with the campaign result first, then the battle-set result, then
			// the guild result.
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				null,
				TextGetter.Get( "BattleCampaign_AlertMessage_HaveResult" ),
				TextGetter.Get( "Popup_Yes" ),
				(alert, which) => {
					alert.Dismiss();
					ChangeMenu(eBattleFrontMenu.BattleCampaign, true);
				},
				null
			);
		}else if( m_InfoData.BattleCampaignBattleSetResultFlag ) {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				null,
				TextGetter.Get( "BattleCampaign_AlertMessage_HaveResult_BattleSet" ),
				TextGetter.Get( "Popup_Yes" ),
				(alert, which) => {
					alert.Dismiss();
					ChangeMenu(eBattleFrontMenu.BattleCampaign, true);
				},
				null
			);
		}
		else if ( m_InfoData.GuildCompetitionResultFlag ) {
			SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
				null,
				TextGetter.Get( "BattleCampaign_AlertMessage_HaveResult_GuildCompetition" ),
				TextGetter.Get( "Popup_Yes" ),
				(alert, which) => {
					alert.Dismiss();
					ChangeMenu(eBattleFrontMenu.GuildCompetition, true);
				},
				null
			);
		}

        // The talk list is rebuilt and the operator menu re-initialized whether or not an alert
        // was opened above.
        m_TalkList.Clear();
        // トークデータの設定.
        foreach (var data in m_InfoData.TalkList)
        {
            m_TalkList.Add(data.Message);
        }

        // バトルログのデリゲート
        BattleFrontOperatorMenu.DelegateShowBattleLog showBattleLogDelegate =
            new BattleFrontOperatorMenu.DelegateShowBattleLog( CallbackPopupBattleLog ); 
        // This is the deferred half of NewMenuInitialize's Operator case: when the API flag is
        // set, the operator sub menu is initialized only once this response arrives.
        m_BattleFrontMenuList[0].Initialize( this , showBattleLogDelegate );
    }

    //!@brief       データ取得のレスポンス処理.
    //!@param       api AP.
    void OnErrorGetInfo(NetworkAPI_BaseType<BattleFrontInfoData> api)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<BattleFrontInfoData>(
            api,
            (alert , which) => {
                alert.Dismiss();
            },
            (d) => {
                // The second callback returns to the menu recorded in m_OldMenuType, without
                // animation, unless that menu is Operator.
                if( m_OldMenuType != eBattleFrontMenu.Operator ) {
                    ChangeMenu( m_OldMenuType , false );
                }
            }
        );
    }
	System.Collections.IEnumerator WaitOpenErrorAlert( System.Action _openAlert ) {
		while( SceneControlManager.isAnimating ) {
			yield return null;
			_openAlert();
		}
	}

    /// <summary>
    /// メニューを切り替える
    /// </summary>
    /// <param name="_menuType">切り替えるメニューのタイプ</param>
    /// <param name="_isPlayAnim">移動アニメーションを再生するか</param>
    /// <param name="_data">渡すデータ</param>
	/// <param name="_execApiFlag">API実行フラグ</param>
    void ChangeMenu(eBattleFrontMenu _menuType, bool _isPlayAnim, object _data, bool _execApiFlag = true ) {

		// The tap guard blocks input during the switch; it is closed on the early return, right
		// away when there is no animation, or in CompleteSubMenuScreenInHandler after the
		// slide-in.
		MenuManager.OpenTapGuard(0f);
        eBattleFrontMenu eOldMenu = m_eMenuType;

        // 現在表示されているメニューを取得する
        BaseBattleFrontSubMenu OldMenu = GetMenu( m_eMenuType );           // 現在のメニューを取得する.
        eBattleFrontMenu eNextMenu = _menuType;                            // 次のメニューのIDを取得する.
        BaseBattleFrontSubMenu NextMenu = GetMenu( _menuType );            // 次のメニューの情報を取得しておく.
        // Direction is decided from the old type before m_eMenuType is overwritten below.
        bool bBackFlag = IsBack( m_eMenuType, _menuType ) ;
        // GetMenu indexes the array directly, so null here means an unassigned slot; an index
        // outside the array would throw instead.
        if( NextMenu == null ) {
            MenuManager.CloseTapGuard();
            return;
        }

        // メニューのタイプを書き換える
        m_eMenuType = _menuType;

        // 次のメニュー情報をアクティブにする
        ShowMenu( NextMenu.transform );

		// Initialize引数
		// 初期化
		NewMenuInitialize( eNextMenu , _execApiFlag );

        // 古い情報を処理する
        OldMenuRelease( eOldMenu );

        // The old menu slides out and the new one slides in over the same 0.2 seconds; the old one
        // is deactivated in CompleteSubMenuScreenOutHandler.
        if( _isPlayAnim )
        {
            m_MoveFlag = true;
            // ここで、移動を走らせる
            SubMenuScreenOut(OldMenu, bBackFlag);
            SubMenuScreenIn(NextMenu, bBackFlag);
            m_MoveFlag = false;
        }
        else
        {
            // Choosing the menu that is already shown keeps it active instead of hiding the menu
            // that was just initialized.
            if( OldMenu != NextMenu )
            {
                OldMenu.gameObject.SetActive(false);
            }
			MenuManager.CloseTapGuard();
		}

        // ヘッダーだけは動きを入れておこう
        if( eOldMenu != eNextMenu ) {
            // A same-menu switch does not replay the header animation.
            TorokkoUtil.PlayAnimator( m_HeaderAnimator, false, 0.2f );
        }
    }


    //!@brief       新しいメニューの初期化とお話設定.
    //!@param       _final  _menuType   次のメニュー.
    //!@param       _final  _execApiFlag    API通信フラグ.
    //!@retval      なし.
    void NewMenuInitialize( eBattleFrontMenu _menuType , bool _execApiFlag = true )
    {
		// Checked with false here, while Back reads the same key with true when it decides where
		// to return.
		object SceneCheck = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT, false);

		bool isFreeBattleCreateRoom = false;
        switch( _menuType )
        {            
            case eBattleFrontMenu.Operator:
                TitleActive((int)eTitleType.BattleFront);
                // ヘルプボタン非表示
                SetHelpButtonActive(false);
                // In the Operator case, opening the battle-log popup sets isFreeBattleCreateRoom
                // as well, so the fade stays open at the end of this method.
                if ( m_IsShowBattleLog ) {
					isFreeBattleCreateRoom = true;
					CallbackPopupBattleLog();
				}
				m_IsShowBattleLog = false;
                m_BtnBackText.text = TextGetter.Get("Back_Button_Town");

                // API通信フラグがあるとき.
                if (_execApiFlag)
                {
                    // 情報取得.
                    NetworkAPI_BattleFrontInfo Api = new NetworkAPI_BattleFrontInfo();
                    // The operator sub menu is not initialized here; OnSuccessGetInfo does that
                    // once the response arrives, and OnErrorGetInfo handles failure.
                    Api.Run(OnSuccessGetInfo, OnErrorGetInfo);
                }
                else
                {
                    // Without the API flag the operator sub menu is initialized straight away; it
                    // reads this host through the shared talk list and data that are already set.
                    BattleFrontOperatorMenu.DelegateShowBattleLog showBattleLogDelegate =
                        new BattleFrontOperatorMenu.DelegateShowBattleLog( CallbackPopupBattleLog ); 
                    m_BattleFrontMenuList[(int)_menuType].Initialize( this , showBattleLogDelegate );
                }
                break;
                
            case eBattleFrontMenu.PromotionExam:       // 宣言.
                // キャラクターセレクト遷移デリゲート
                PromotionExamMenu.CharaSelectTransition charaSelectDelegate =
                    new PromotionExamMenu.CharaSelectTransition( OnCharacterTransitionCallback );
                // Promotion exam, campaign and guild sub menus skip Initialize when the API flag
                // is false; only their title, back text and help button are updated then.
                if (_execApiFlag)
                {
                    m_BattleFrontMenuList[(int)_menuType].Initialize( this , charaSelectDelegate );
                }
                m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
				TitleActive((int)eTitleType.PromotionExam);
                // ヘルプボタン表示
                SetHelpButtonActive(true);
                break;

            case eBattleFrontMenu.BattleCampaign:
                // ヘルプボタン非表示
                SetHelpButtonActive(false);
                // キャラクターセレクト遷移デリゲート
                BattleCampaignMenu.CharaSelectTransition charaSelectDelegateBC =
                    new BattleCampaignMenu.CharaSelectTransition( OnCharacterTransitionCallback );
                if( _execApiFlag ) {
                    m_BattleFrontMenuList[(int)_menuType].Initialize( this , charaSelectDelegateBC );
                }
				m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
				TitleActive((int)eTitleType.BattleCampaign);

				//↓バトルモードセレクトから飛んできた場合
				if ( SceneCheck != null ) {
					// Arrival from battle mode select replaces the localized back label with a
					// fixed one, which matches Back sending the user to that screen.
					m_BtnBackText.text = "バトルモードセレクトに戻る";
				}
                break;

            case eBattleFrontMenu.FreeBattleTop:        // 準備中.
				TitleActive((int)eTitleType.FreeBattle);
                // ヘルプボタン表示
                SetHelpButtonActive(true);
                FreeBattleRoomTopMenu.FreeBattleRoomTopTransfer roomTopDelegate = new FreeBattleRoomTopMenu.FreeBattleRoomTopTransfer(
                        this.OnRoomCreateTransitionCallback, this.OnRoomJoinTransitionCallback );
                m_BattleFrontMenuList[(int)_menuType].Initialize( this , roomTopDelegate );
				// A room-select request carried in from the previous scene opens the team popup
				// once; the flag is then cleared so a later visit does not repeat it.
				if (m_IsShowRoomSelect) {
					isFreeBattleCreateRoom = true;
					CallbackPopupTeamSelect(null);
				}
				m_IsShowRoomSelect = false;
                m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
                break;

            case eBattleFrontMenu.FreeBattleCreateRoom:        // 準備中.
                // ヘルプボタン非表示
                SetHelpButtonActive(false);
                FreeBattleCreateRoomMenu.DelegateTeamSelect createRoomDelegate = new FreeBattleCreateRoomMenu.DelegateTeamSelect( this.CallbackPopupTeamSelect );
                m_BattleFrontMenuList[(int)_menuType].Initialize( this , createRoomDelegate );
                m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
                break;

            case eBattleFrontMenu.FreeBattleJoinRoom:        // 準備中.
                // ヘルプボタン非表示
                SetHelpButtonActive(false);
                FreeBattleJoinRoomMenu.DelegateTeamSelect joinRoomDelegate = new FreeBattleJoinRoomMenu.DelegateTeamSelect( this.CallbackPopupTeamSelect );
                m_BattleFrontMenuList[(int)_menuType].Initialize( this , joinRoomDelegate );
                m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
                break;

			case eBattleFrontMenu.GuildCompetition:
				// ヘルプボタン非表示
				SetHelpButtonActive(false);
				// キャラクターセレクト遷移デリゲート
				GuildCompetitionTopMenu.CharaSelectTransition charaSelectDelegateGuild =
					new GuildCompetitionTopMenu.CharaSelectTransition( OnCharacterTransitionCallback );
				if( _execApiFlag ) {
					m_BattleFrontMenuList[(int)_menuType].Initialize( this , charaSelectDelegateGuild );
				}
				m_BtnBackText.text = TextGetter.Get("Back_Button_BattleFront");
				TitleActive((int)eTitleType.GuildCompetition);

				//↓バトルモードセレクトから飛んできた場合
				if ( SceneCheck != null ) {
					m_BtnBackText.text = "バトルモードセレクトに戻る";
				}
				break;

            default:
                break;
        }

		// When a popup was opened above, the fade is left as it is; in every other case an open
		// fade is closed so the new sub menu can be seen.
		if (!isFreeBattleCreateRoom)
		{
			// フェードがオープン中なら一旦クローズする
			if ( MenuManager.FadeIsOpen() ) {
				MenuManager.CloseFadeView();
			}
		}
    }

    //!@brief       メニュー終了処理  ※ここに関数を作成するのは、共用できない場合のみ  ※共用で出来る場合は、共用で作成して下さい.
    //!@param       _menuType   剥がすメニュー.
    //!@retval      なし.
    void OldMenuRelease( eBattleFrontMenu _menuType )
    {
        switch( _menuType )
        {            
            case eBattleFrontMenu.Operator:
                break;

            case eBattleFrontMenu.PromotionExam:
                break;

            case eBattleFrontMenu.BattleCampaign:
                break;

            case eBattleFrontMenu.FreeBattleTop:
                break;

            case eBattleFrontMenu.FreeBattleCreateRoom:
                // The create-room sub menu is the only one that gets an explicit Release; this
                // runs after the new menu's initialization, so the release comes last.
                m_BattleFrontMenuList[(int)_menuType].Release();
                break;

            case eBattleFrontMenu.FreeBattleJoinRoom:
                break;

            case eBattleFrontMenu.GuildCompetition:
                break;

            default:
                break;
        }
    }

	//!@brief 戻り動作になるか
	//!@param _old	切り替える前
	//!@param _new	切り替え先
	//!@retval 逆方向動作(戻るボタン動作)の場合、true
	bool IsBack(eBattleFrontMenu _old, eBattleFrontMenu _new) {
		// Operator always counts as a backward move; FreeBattleTop counts as one only when coming
		// from create or join room, so PromotionExam→Operator is back and Operator→FreeBattleTop
		// is forward.
		if ( _new == eBattleFrontMenu.Operator) {
			return true;
		}else if ( _new == eBattleFrontMenu.FreeBattleTop ) {
			if ( _old == eBattleFrontMenu.FreeBattleCreateRoom
			    || _old == eBattleFrontMenu.FreeBattleJoinRoom
				) {
				return true;
			}
		}
		return false;			
	}

    //!@brief       メニューを切り替える.
    //!@param       _menuType   切り替えるメニューのタイプ.
    //!@retval      なし.
    public void ChangeMenu(eBattleFrontMenu _menuType , bool _execApiFlag = true )
    {
        // The public overload always animates and passes no data, while the API flag is left to
        // the caller.
        ChangeMenu( _menuType, true, null , _execApiFlag);
    }

    //!@brief       メニュー移動 アウト.
    //!@param       _menu       _initPosからタッチして移動させるゲームオブジェクトを入れる [_menu/System/Stage/X/Y/Char/Scene/NextMenu].
    //!@retval      なし.
    public void SubMenuScreenOut( BaseBattleFrontSubMenu _menu , bool isBack = false )
    {
        // With m_DefaultPos.x = 0 and m_MoveX = 960, a forward exit targets x = -960; backward,
        // the sign flips and the target becomes +960.
        float x = m_DefaultPos.x - m_MoveX;

        if( isBack )
        {
            // Negating gives m_MoveX - m_DefaultPos.x, so the exit goes the other way, and the
            // start point is the mirrored default x.
            x *= -1;
            // 戻るスクリーン動作は、メニューを左に持ってくる
            Vector3 v = new Vector3( -m_DefaultPos.x , m_DefaultPos.y );
            _menu.transform.localPosition = v;
        }
        else
        {
            _menu.transform.localPosition = m_DefaultPos;
        }

        Hashtable args = new Hashtable();
        args.Add( "x" , x );
        args.Add( "time" , 0.2f );
        args.Add( "isLocal" , true );
        args.Add( "oncomplete" , "CompleteSubMenuScreenOutHandler" );
        // iTween passes the sub menu to the completion handler, which receives it as its parameter
        // and deactivates it.
        args.Add( "oncompleteparams" , _menu );
        args.Add( "easetype" , iTween.EaseType.linear );
        args.Add( "oncompletetarget" , this.gameObject );

        iTween.MoveTo( _menu.gameObject, args );
    }

    //!@brief       メニュー移動 アウト　完了ハンドラー.
    //!@param       _menu       完了させるゲームオブジェクトを入れる.
    //!@retval      なし.
    protected void CompleteSubMenuScreenOutHandler(BaseBattleFrontSubMenu _menu)
    {
        // Runs after the slide-out; it is the step that hides the old menu when ChangeMenu plays
        // the animation.
        _menu.gameObject.SetActive(false);
    }

    //!@brief       メニュー移動 イン.
    //!@param       _menu       _initPosにタッチして移動させるゲームオブジェクトを入れる.
    //!@retval      なし.
    public void SubMenuScreenIn( BaseBattleFrontSubMenu _menu , bool isBack = false)
    {
        Vector3 initpos = _menu.transform.localPosition;

        if( isBack )
        {
            // A forward entry starts at default x + m_MoveX and a backward entry at -default x -
            // m_MoveX, so the new menu comes in from the side opposite to where the old one
            // leaves.
            initpos.x = -m_DefaultPos.x - m_MoveX;
        }
        else
        {
            initpos.x = m_DefaultPos.x + m_MoveX;
        }
        
        _menu.transform.localPosition = initpos;

        Hashtable args = new Hashtable(  );
        args.Add( "x" , m_DefaultPos.x );
        args.Add( "time" , 0.2f );
        args.Add( "isLocal" , true );
        args.Add( "oncomplete" , "CompleteSubMenuScreenInHandler" );
        args.Add( "oncompletetarget" , this.gameObject );
        args.Add( "easetype" , iTween.EaseType.linear );

        // Stopping existing tweens first means that when the old and new menu are the same object,
        // its slide-out, and the completion that would deactivate it, is cancelled.
        iTween.Stop( _menu.gameObject );
        iTween.MoveTo(_menu.gameObject, args);
    }

    //!@brief       メニュー移動 イン 完了ハンドラー.
    //!@param       なし.
    //!@retval      なし.
    protected void CompleteSubMenuScreenInHandler()
    {
        // This is where ChangeMenu's tap guard is released for animated switches.
        MenuManager.CloseTapGuard();
    }

    //! @brief メニュー戻る.
    //! @retval なし.
    public override void OnClickBack()
    {
        // Every case plays the cancel sound; only Operator also starts a transition to the main
        // menu, after which Back still runs.
        switch(m_eMenuType)
        {
		case eBattleFrontMenu.PromotionExam:
		case eBattleFrontMenu.BattleCampaign:
		case eBattleFrontMenu.FreeBattleTop:
		case eBattleFrontMenu.FreeBattleCreateRoom:
		case eBattleFrontMenu.FreeBattleJoinRoom:
		case eBattleFrontMenu.GuildCompetition:
			TorokkoSound.PlayCancelSe();
			break;

        case eBattleFrontMenu.Operator:
				ScreenTransitions(eScreenId.MainMenu, true, true);
                TorokkoSound.PlayCancelSe();
				break;
        }
		Back();
    }

	//! @brief	戻る
	void Back() {
		// Reading the key with true here pairs with NewMenuInitialize's peek; when the key is
		// present, the user goes back to battle mode select instead of moving between sub menus.
		object SceneCheck = SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_FROM_BATTLEMODESELECT_TO_BATTLEFRONT, true);

		if( SceneCheck != null ) {
			if (m_eMenuType == eBattleFrontMenu.BattleCampaign) {
				// The campaign and guild menus each record their mode ID so that battle mode
				// select can restore its selection; other menus record nothing.
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEFRONT_TO_BATTLEMODESELECT, BattleModeSelectMenu.CONST_BATTLECAMPAIGN_ID);
			}
			if (m_eMenuType == eBattleFrontMenu.GuildCompetition) {
				SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FROM_BATTLEFRONT_TO_BATTLEMODESELECT, BattleModeSelectMenu.CONST_GUILD_ID);
			}
			// The transition starts inside the fade-completion callback, after 0.5 seconds, and
			// the tap guard is closed there as well.
			MenuManager.OpenFadeView(
				()=> {
					MenuManager.CloseTapGuard();
					ScreenTransitions(eScreenId.BattleModeSelectMenu, true, true);
				},
				0.5f,
                true
			);
			return;
		}

        // Without the return key, the top-level sub menus slide back to Operator and the room
        // screens back to FreeBattleTop; Operator has no case, so nothing else happens for it.
        switch(m_eMenuType)
        {
		case eBattleFrontMenu.PromotionExam:
		case eBattleFrontMenu.BattleCampaign:
		case eBattleFrontMenu.FreeBattleTop:
		case eBattleFrontMenu.GuildCompetition:
				ChangeMenu( eBattleFrontMenu.Operator, true );
				break;
		case eBattleFrontMenu.FreeBattleCreateRoom:
		case eBattleFrontMenu.FreeBattleJoinRoom:
            ChangeMenu( eBattleFrontMenu.FreeBattleTop , true );
				break;
        }
	}

    #region ポップアップ開く系
    /// <summary>
    /// チーム選択ポップアップを開きます
    /// </summary>
    /// <param name="_data">ルームデータ</param>
    void CallbackPopupTeamSelect( FreeBattleRoomData _data )
    {
        // The popup is kept in m_RoomPopup so that its closing callback, CheckCurrentMenu, can
        // query it.
        m_RoomPopup = MenuManager.OpenPopup<FreeBattleRoomPopup>(
				(v) => {
					v.Initialize(_data);
				},
				Vector3.zero,
				0.85f,
                MenuManager.eAnimType.FadeOnly
				, (d)=>{
					// Runs when the popup closes, letting the create and join screens fall back to
					// FreeBattleTop when no team was chosen.
					CheckCurrentMenu();
				}
				
        );
    }

	//バトルログのポップ
    private void CallbackPopupBattleLog()
    {
        MenuManager.eAnimType animType = MenuManager.eAnimType.FadeOnly;
        // FadeOnly is the default; None is used only when m_IsAnimationBattleLog was cleared for
        // an immediate display.
        if( !m_IsAnimationBattleLog ) {
            animType = MenuManager.eAnimType.None;
        }
		MenuManager.OpenPopup<BattleLogPopup>(
				(v) => {
                    v.Initialize( m_IsAnimationBattleLog );
				},
				Vector3.zero,
				0.85f,
                animType
                , null
                , null
        );

        // Restores the default so that the next battle-log popup fades in again.
        m_IsAnimationBattleLog = true;
    }

	/// <summary>
	/// 現在のメニュー状態を確認し、戻る必要があれば戻す
	/// </summary>
	private void CheckCurrentMenu()
    {
        switch (m_eMenuType)
        {
            // 作りの不安定な標準フリーバトル周辺メニューでは、標準フリーバトルへの戻し処理が必要
            case eBattleFrontMenu.FreeBattleCreateRoom:
            case eBattleFrontMenu.FreeBattleJoinRoom:
                // ポップアップが編成画面に遷移しない場合は戻す
                if ( !m_RoomPopup.IsGoGrouping ) {
                    Back();
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region 便利系
    BaseBattleFrontSubMenu GetMenu( eBattleFrontMenu _menuType )
    {
        // No range check is made, so an enum value beyond the array length throws instead of
        // returning null.
        return m_BattleFrontMenuList[(int)_menuType];
    }

    void ShowMenu( Transform _menu )
    {
        _menu.gameObject.SetActive(true);
    }

    //! @brief キャラクター選択画面への遷移.
    //! @retval なし
    void OnCharacterTransitionCallback()
    {
        // Sets a flag for the next scene, then fades for 0.5 seconds before moving to the grouping
        // menu and closing the tap guard.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
        MenuManager.OpenFadeView(
            ()=> {
                MenuManager.CloseTapGuard();
                ScreenTransitions(eScreenId.GroupingMenu, true);
            },
            0.5f,
            true
        );
    }

    //! @brief ルーム作成への遷移.
    //! @retval なし
    void OnRoomCreateTransitionCallback()
    {
        // Both room callbacks use the animated public overload with the API flag on, so the slide
        // runs forward from FreeBattleTop.
        ChangeMenu( eBattleFrontMenu.FreeBattleCreateRoom , true );
    }

    //! @brief ルーム参加への遷移.
    //! @retval なし
    void OnRoomJoinTransitionCallback()
    {
        ChangeMenu( eBattleFrontMenu.FreeBattleJoinRoom , true );
    }
    #endregion

	/// <summary>
	/// TitleActive uses these values as indices into m_TitleRootList, so the members must stay in
	/// the same order as the title roots in the inspector.
	/// </summary>
	private enum eTitleType {
		BattleFront,
		PromotionExam,
		FreeBattle,
		BattleCampaign,
		GuildCompetition,
		Num
	}
    
}
