/*
 * Runs the bar screen: it shows the player's gold and ruby, the current pickup gacha with its
 * refresh countdown, and buttons that open the scout, rental and gacha popups. OnStart takes the
 * bar info either from the result cached in PlayerManager when KEY_PRE_BAR is 1 or from a fresh
 * NetworkAPI_BarInfo call, and builds the gacha animation and three unit effects. A gacha run goes
 * from the popup's callback into ExecuteGacha, then the exec API, then OnSuccessGachaExec, which
 * fills m_GachaGetList and starts GachaEffectComponent. That component calls back here for flick
 * waits and per-unit effects, and finally GachaEffectFinish shows a summary whose dismissal calls
 * RollAnimationEnd. The rollback applies any pickup data reserved from the exec response and
 * resets the run state. While a tutorial is active, StepTutorial drives the screen step by step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityUI;
using UnityEngine.UI;

public class BarMenu : OperateBaseMenu
{
    /// <summary>
    /// Alpha used both as the dim level of the popups opened here and as the target of this menu's
    /// own m_Mask fade-in.
    /// </summary>
    private const float MASK_ALPHA = 0.85F;
    
    /// <summary>
    /// ガチャ開始アニメ返還名
    /// </summary>
    private const string GACHA_START_NAME = "uef_gacha_animation_start_a";

    /// <summary>
    /// ガチャ待機アニメ返還名
    /// </summary>
    private const string GACHA_FLICK_WAIT_NAME = "uef_gacha_animation_loop_a";

    /// <summary>
    /// ガチャシャッフルアニメ返還名
    /// </summary>
    private const string GACHA_SHUFFLE_NAME = "uef_gacha_animation_shuffle_a";

    /// <summary>
    /// ガチャ選択アニメ返還名
    /// </summary>
    private const string GACHA_SELECT_NAME = "uef_gacha_animation_end_a";

    /// <summary>
    /// ガチャ待機位置
    /// </summary>
    private const string POINT_FLICK_WAIT_STOP = "FLICK_WAIT_STOP";

    /// <summary>
    /// ガチャ終了位置
    /// </summary>
    private const string POINT_EFFECT_END = "EFFECT_END";

    /// <summary>
    /// ガチャのタイプ
    /// </summary>
    public enum eGachaKind
    {
		/// <summary>
		/// The member order gives the ints 0 to 3; ExecuteGacha receives its kind as a plain int
		/// and passes it to the exec API unchanged.
		/// </summary>
		None,		// 存在しない場合
		x1,			//１回ガチャ
		x5,			//5回ガチャ
		x10,		//10回ガチャ
	}

	#region serialize
	[Header( "----- BarMenu -----------------" )]
	[SerializeField] private TorokkoButton m_BackButton;
	/// <summary>
	/// Filled from TextGetter in OnStart, as are the other button labels below.
	/// </summary>
	[SerializeField] private Text m_BackButtonText;
	/// <summary>
	/// The next two roots are shown one at a time: OnStart shows the normal root outside the
	/// tutorial and the tutorial root during it.
	/// </summary>
	[SerializeField] GameObject m_NormalRefRoot;
	[SerializeField] GameObject m_TutorialRefRoot;
	[SerializeField] GameObject m_ReloadDesc;
	/// <summary>
	/// Receives the pickup list whenever m_GachaData is adopted or replaced, and supplies the icon
	/// resources handed to the gacha effect in ExecuteGacha.
	/// </summary>
	[SerializeField] GachaUnitSelectEffect m_GachaIcons;
	[SerializeField] private Text m_RefreshButtonText;	// ピックアップ更新ボタンテキスト
	[SerializeField] private TorokkoButton m_RefreshButton;	// ピックアップ更新ボタン
	/// <summary>
	/// RefrashImageEnable switches these two images between enabled and disabled sprites.
	/// </summary>
	[SerializeField] private AlphaSplitImage m_RefreshButtonImage;
	[SerializeField] private AlphaSplitImage m_RefreshButtonInnerImage;
	[SerializeField] private AlphaSplitImage m_RefreshFastImage;// ピックアップ更新が直ぐにできる時に使うイメージ
	[SerializeField] private Text m_RefrashFastText;
	[SerializeField] private CircleOutline m_RefrashFastTextOutline;
	[SerializeField] private AlphaSplitImage m_RefreshGoldImage;// ピックアップ更新が次回まで時間がかかる時に使うイメージ
	[SerializeField] private CircleOutline m_RefreshGoldImageOutline;
	[SerializeField] private Text m_RefrashFastValue;// ピックアップ更新が次回まで時間がかかる場合の次回更新費用
	[SerializeField] private CircleOutline m_RefrashFastValueOutline;
	[SerializeField] private TorokkoButton m_ScoutButton;		// スカウトボタン
	[SerializeField] private Text m_ScoutButtonText;
	[SerializeField] private TorokkoButton m_GachaButton;		// ガチャボタン
	[SerializeField] private Text m_GachaButtonText;
	[SerializeField] private TorokkoButton m_RentalButton;	// レンタルボタン
	[SerializeField] private Text m_RentalButtonText;
    [SerializeField] private TorokkoButton m_SettlementButton;
    [SerializeField] private Text m_SettlementButtonText;
	[SerializeField] private TorokkoButton m_SCTButton;
	[SerializeField] private Text m_SCTButtonText;
	[SerializeField] private Text m_PlayerGoldText;				// プレイヤー所持金テキスト
	[SerializeField] private Text m_PlayerRubyText;				// プレイヤー所持ルビーテキスト
	[SerializeField] private Transform m_GachaEffectRoot;		// ガチャ演出の親
	[SerializeField] protected FlickReceiver m_Flick;			// ガチャ演出での演出変更用
	[SerializeField] private UnitGetEffect m_GetRollEffect;		// ガチャ演出でのハンターゲートエフェクト
	[SerializeField] private GameObject m_ObjBalloon;
	/// <summary>
	/// Inspector toggle: OnUpdate sees it set, calls ParamaterReset once and clears it again.
	/// </summary>
	[SerializeField] private bool m_DebugReset = false;
	[SerializeField] private GameObject m_LoadingObj;
	/// <summary>
	/// Fullscreen dim faded by StartMaskFade; OnUpdateMaskTween enables it only while its alpha is
	/// above zero.
	/// </summary>
	[SerializeField] private Image m_Mask;
	#endregion
	
	#region Private Variable

    /// <summary>
    /// リセットAPI
    /// </summary>
    private NetworkAPI_BarGachaReset m_ResetAPI = new NetworkAPI_BarGachaReset();

    /// <summary>
    /// 実行API
    /// </summary>
    private NetworkAPI_BarExecGacha m_ExecuteAPI = new NetworkAPI_BarExecGacha();

    /// <summary>
    /// チュートリアル実行API
    /// </summary>
    private NetworkAPI_BarExecTutorialGacha m_ExecuteTutorialAPI = new NetworkAPI_BarExecTutorialGacha();

    /// <summary>
    /// ガチャ表示データ
    /// </summary>
    private GachaData m_GachaData;

    /// <summary>
    /// ガチャ更新予約データ
    /// </summary>
    private GachaData m_ReplaceGachaData;

    /// <summary>
    /// ガチャ演出オブジェクト
    /// </summary>
    private GameObject m_GachaEffect;													//演出のアニメオブジェクトの参照

	/// <summary>
	/// ガチャ演出コンポーネント
	/// </summary>
	private GachaEffectComponent m_GachaEffectComponent;

    /// <summary>
    /// フリック受け入れのフラグ
    /// </summary>
    private bool m_EnableFlick;

    /// <summary>
    /// 現在処理中のユニットの配列インデックス
    /// </summary>
    private int m_CurrentIndex;

    /// <summary>
    /// 現在処理中のユニットの情報
    /// </summary>
    private GetUnitData m_CurrentUnitData;
    
    /// <summary>
    /// パワーアップエフェクト
    /// </summary>
    private UnitEffectPowerUp m_PowerupEffect;
    
    /// <summary>
    /// 該当者エフェクト
    /// </summary>
    private UnitEffectBirthShort m_BirthShortEffect;
    
    /// <summary>
    /// 加入Lvアップエフェクト
    /// </summary>
    private UnitEffectJoinLevelup m_JoinLvupEffect;

    /// <summary>
    /// 指定回数分のガチャ結果が入っている
    /// </summary>
    private List<GetUnitData> m_GachaGetList;

    /// <summary>
    /// ガチャ実行が終了しているか
    /// </summary>
    private bool m_GachaExecute;

    /// <summary>
    /// Sound id from TorokkoSound.PlaySubmitSe in OpenBrowser. The value 0 means nothing to stop,
    /// which OnApplicationPause checks before calling StopSEDirect.
    /// </summary>
    private uint m_SEid;

    /// <summary>
    /// ブラウザ表示用
    /// </summary>
    private Coroutine m_OpenBrowserCoroutine;
    
    /// <summary>
    /// チュートリアル用メモ文字列の送り速度
    /// </summary>
    private readonly float DEFAULT_MESSAGE_SPEED = 0.01f;

    /// <summary>
    /// ガチャポップアップ
    /// </summary>
    private GachaPopup m_GachaPopup = null;

    /// <summary>
    /// スカウトポップアップ
    /// </summary>
    private ScoutListView m_ScoutListView = null;

    /// <summary>
    /// チュートリアルコントローラ
    /// </summary>
    private TutorialController m_TutorialController = TutorialController.Instance;

    /// <summary>
    /// チュートリアルフラグ
    /// </summary>
    private bool m_TempTutorialFlag = false;

    /// <summary>
    /// 戻りゴールド
    /// </summary>
    private string m_ReturnGold = null;

    /// <summary>
    /// 文字列生成
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();

    /// <summary>
    /// しゃべりリスト
    /// </summary>
    private List<string> m_TalkList;

    #endregion

    #region Unity

    /// <summary>
    /// Nothing to do here; all setup happens in OnStart.
    /// </summary>
    public override void OnAwake()
    {
	}

    /// <summary>
    /// Order matters. m_TalkList must exist before the operator gets it. The tap guard opened below
    /// is closed only by OnSuccessBarInfo or OnErrorBarInfo. The effect and flick wiring must be
    /// done before any gacha can be executed.
    /// </summary>
    public override void OnStart()
    {
        // Closes a fade left open by the previous screen over 0.5 seconds.
        if (MenuManager.FadeIsOpen()) MenuManager.CloseFadeView(null, 0.5f);

		// The loading indicator is shown only while the pickup reset API runs.
		m_LoadingObj.SetActive(false);


		m_TalkList = new List<string>();

        //バーテンダー関係
        m_Operator.Initialize(null);

        // Snapshot of the tutorial state for this screen's lifetime. It decides whether talk lines
        // are shown, which reference root is visible and which exec API ExecuteGacha calls.
        m_TempTutorialFlag = m_TutorialController.IsTutorial;
        if (!m_TempTutorialFlag)
        {
            // Starts the operator with the still-empty list; OnSuccessBarInfo refills the same
            // list and sets it again once the server talk lines arrive.
            m_Operator.SetOperatorComment(m_TalkList, false);
            m_ReloadDesc.SetActive(true);
			m_NormalRefRoot.SetActive(true);
			m_TutorialRefRoot.SetActive(false);
		}
		else
        {
            m_ReloadDesc.SetActive(false);
            m_NormalRefRoot.SetActive(false);
            m_TutorialRefRoot.SetActive(true);
        }
        
        m_BackButtonText.text = TextGetter.Get("Back_Button_Town");

        m_ScoutButtonText.text = TextGetter.Get("Bar_Button_Scout");
        m_GachaButtonText.text = TextGetter.Get("Bar_Button_Gacha");
        m_RentalButtonText.text = TextGetter.Get("Bar_Button_Rental");
		m_SettlementButtonText.text = TextGetter.Get("Bar_Button_ActOnSettlement");
		m_SCTButtonText.text = TextGetter.Get("Bar_Button_ActOnSpecifiedCommercialTransactions");

        m_RefrashFastText.text = TextGetter.Get("Bar_Pickup_Reset_Fast");
        // 更新金額も同時に反映
        m_RefrashFastValue.text = TorokkoConst.REFRESH_PRICE.ToString();
		// Tap guard blocks input until the bar info callback arrives.
		CheckGachaEnable();
        UpdateDisp();

        MenuManager.OpenTapGuard(0f, false);

		// Stays false unless the previous screen stored the int 1 under KEY_PRE_BAR; any other
		// stored value or none means a new API call.
		bool preBarFlag = false;

        // 下層画面から遷移してきた場合はその時のAPI結果を使用する
        object transferData = SceneControlManager.Instance.GetTransferData(KeyConst.KEY_PRE_BAR, true);
        if (transferData != null) {
            preBarFlag = (int) transferData == 1;
        }

        if (preBarFlag) {
            // Reuses the API result that OnSuccessBarInfo cached in PlayerManager on an earlier
            // visit, so no network round trip is made.
            OnSuccessBarInfo (SingletonMonoBehaviour<PlayerManager>.Instance.PreBarMenuApiResult);
        } else {
            NetworkAPI_BarInfo api = new NetworkAPI_BarInfo ();
            api.Run (OnSuccessBarInfo, OnErrorBarInfo); 
        }
        
        //演出の初期化
        GameObject origin =  LoadEffect("Effects/CommonEffects/uef_gacha_animation/Prefab/uef_gachaAnimation");
		// The animation is instantiated once per screen and reused for every gacha run;
		// ParamaterReset only hides it.
		GameObject obj = Instantiate(origin); 
		m_GachaEffect = obj.gameObject;
        m_GachaEffect.transform.SetParent (m_GachaEffectRoot, false);
        m_GachaEffect.gameObject.SetActive(false);
		m_GachaEffectComponent = m_GachaEffect.GetComponent<GachaEffectComponent>();
		
		m_GachaEffectRoot.gameObject.SetActive(false);

		// Registers the seven callbacks the effect component invokes during a run: the flick wait,
		// the finish of the roll, the solo auto-resume, the three per-unit effect hooks (level up,
		// new unit, joined level up) and the end of the whole animation.
		m_GachaEffectComponent.Initialize(OnFlickWait, OnFinishEffect, SoloStart, CallbackLevelup,
			CallbackNewGet, CallbackJoinLvup, GachaEffectFinish);

        // Flicks are ignored until the effect component calls OnFlickWait.
        m_EnableFlick = false;
        m_Flick.OnFlick.AddListener(OnFlick);
        
        // パワーアップエフェクト生成
        m_PowerupEffect = Instantiate(Resources.Load<UnitEffectPowerUp>("ClientEffect/EffectPowerUp"));
        // Each unit effect is parented to this menu and kept hidden until the matching per-unit
        // callback activates it.
        m_PowerupEffect.gameObject.transform.SetParent(base.gameObject.transform, false);
        m_PowerupEffect.gameObject.SetActive(false);
        
        // 該当者エフェクト生成
        m_BirthShortEffect = Instantiate(Resources.Load<UnitEffectBirthShort>("ClientEffect/EffectBirthShort"));
        m_BirthShortEffect.gameObject.transform.SetParent(base.gameObject.transform, false);
        m_BirthShortEffect.gameObject.SetActive(false);
        
        // 加入Lvアップエフェクト生成
        m_JoinLvupEffect = Instantiate(Resources.Load<UnitEffectJoinLevelup>("ClientEffect/EffectJoinLvup"));
        m_JoinLvupEffect.gameObject.transform.SetParent(base.gameObject.transform, false);
        m_JoinLvupEffect.gameObject.SetActive(false);
        
        // Runs the first tutorial step, if any, once the screen is built.
        StepTutorial();

    }

    /// <summary>
    /// Each frame rebuilds the refresh button caption from the server-corrected remaining time and
    /// enables refresh only while time is left. For example, with pickupEndTime 12:30 and corrected
    /// now 12:00, diffTime is 30 minutes and the button is enabled; at 12:31 it is -1 minute and
    /// the button is disabled.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_GachaData != null)
        {
            // Adds the server time offset so the countdown follows the server clock, not the
            // device clock.
            System.TimeSpan diffTime = m_GachaData.pickupEndTime - (DateTime.Now + NetworkAPI.GetDiffTimeFromServer());
            // Reuses one StringBuilder each frame by truncating it rather than allocating a new
            // one.
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(TextGetter.Get("Bar_Pickup_Reset_Message"))
                    .Append(UtilTime.MakeRemainingTimeString(m_GachaData.pickupEndTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.None));
            m_RefreshButtonText.text = m_StringBuilder.ToString();

            if (diffTime.TotalMinutes > 0d)
            {
                RefrashImageEnable(true);
            }
            else
            {
                RefrashImageEnable(false);
            }
        }

        if (m_DebugReset)
        {
            ParamaterReset();
            m_DebugReset = false;
        }

   }

    /// <summary>
    /// Unity pause callback. Going to background stops a submit sound still playing. Coming back
    /// cancels a pending browser coroutine and releases the tap guard it had opened.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        // アプリ->バックグラウンド
        if (pauseStatus)
        {
            // SEを止める
            if (m_SEid != 0)
            {
                SoundManager.StopSEDirect(m_SEid);
                m_SEid = 0;
            }
        }
        // アプリ<-バックグラウンド
        else
        {
            if (m_OpenBrowserCoroutine != null)
            {
                StopCoroutine(m_OpenBrowserCoroutine);
                m_OpenBrowserCoroutine = null;
                MenuManager.CloseTapGuard();
            }
        }

	}

	/// <summary>
	/// Puts every part of the refresh button into its enabled or disabled look (sprites, image
	/// colors, text colors and outline colors) and sets its interactable flag to match.
	/// </summary>
	private void RefrashImageEnable(bool _isEnable) {
		m_RefreshButton.interactable = _isEnable;

        m_RefreshButtonImage.SetSprite(_isEnable ? 
            "button_type_19_small" : "button_type_16_Frame_small");
        m_RefreshButtonInnerImage.SetSprite(_isEnable ? 
            "btn_F0FF5C_small" : "btn_C6B6B1_small");   
            
        m_RefreshFastImage.ShowingImage.color = (_isEnable) ? UtilColor.White : UtilColor.Gray30;
        m_RefrashFastText.color = (_isEnable) ? UtilColor.Font255228192TextColor : UtilColor.FontGray;
        m_RefrashFastTextOutline.EffectColor = (_isEnable) ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;
        m_RefreshGoldImage.ShowingImage.color = (_isEnable) ? UtilColor.White : UtilColor.Gray30;
        m_RefreshGoldImageOutline.EffectColor = (_isEnable) ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;
        m_RefrashFastValue.color = (_isEnable) ? UtilColor.Font255228192TextColor : UtilColor.FontGray;
        m_RefrashFastValueOutline.EffectColor = (_isEnable) ? UtilColor.FontOutLine : UtilColor.FontDisableOutLine2;
    }
    #endregion

    #region Tween

    /// <summary>
    /// Both fade helpers start from the mask's current alpha, so a fade that begins mid-tween
    /// continues from where the dim currently is.
    /// </summary>
    private void StartMaskFadeOut(iTween.EaseType easeType, float fadeTime)
    {
        this.StartMaskFade(easeType, fadeTime, m_Mask.color.a, 0);
    }

    private void StartMaskFadeIn(iTween.EaseType easeType, float fadeTime)
    {
        this.StartMaskFade(easeType, fadeTime, m_Mask.color.a, MASK_ALPHA);
    }

    /// <summary>
    /// iTween.ValueTo calls the method named by "onupdate" on "onupdatetarget" with each
    /// interpolated value, so renaming OnUpdateMaskTween would silently stop the fade.
    /// </summary>
    private void StartMaskFade(iTween.EaseType easeType, float fadeTime, float fromAlpha, float toAlpha)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("from", fromAlpha);
        hashtable.Add("to", toAlpha);
        hashtable.Add("time", fadeTime);
        hashtable.Add("onupdate", "OnUpdateMaskTween");
        hashtable.Add("onupdatetarget", this.gameObject);
        hashtable.Add("easetype", easeType);

        iTween.ValueTo(this.gameObject, hashtable);
    }

    void OnUpdateMaskTween(float value)
    {
        m_Mask.SetAlpha(value);
        // Turns the mask Image off once a fade-out reaches 0, so it is not rendered at zero alpha.
        m_Mask.enabled = 0 < value;
    }

    #endregion

    #region Method

    /// <summary>
    /// 表示に関わる変数の初期化
    /// </summary>
    private void ParamaterReset()
    {
        // Clears the flag that makes OnClickBack ignore back presses during a run.
        m_GachaExecute = false;
        m_Operator.SetAnimationSpeed(DEFAULT_MESSAGE_SPEED);
        m_GetRollEffect.Reset();
        m_Operator.SetAnimationSpeed(DEFAULT_MESSAGE_SPEED);
        // Hides the animation and its root so the next OnSuccessGachaExec starts from a hidden
        // state.
        m_GachaEffect.gameObject.SetActive(false);
        m_GachaEffectRoot.gameObject.SetActive(false);
        // Flicks are ignored again until the next OnFlickWait.
        m_EnableFlick = false;
    }
    /// <summary>
    /// ガチャデータの更新
    /// </summary>
    /// <param name="_resDict"></param>
    private void GachaDataUpdate(Dictionary<string, object> _resDict)
    {
        // A null dictionary, such as a response with no gachaData, leaves the current data
        // untouched.
        if (_resDict != null)
        {
            GachaData gachaData = new GachaData(_resDict);
            PickupReflashCheck(gachaData);
        }
    }

    /// <summary>
    /// Pickupリフレッシュの確認
    /// </summary>
    /// <param name="_gd"></param>
    private void PickupReflashCheck(GachaData _gd)
    {
        // The first data received is adopted immediately without asking.
        if (m_GachaData == null)
        {
            m_GachaData = _gd;
            m_GachaIcons.Initialize(m_GachaData.m_PickupList);
        }
        else
        {
            // Later data counts as changed if the pickup lists differ in length or in any element
            // by !=. For example, old [3,5,7] and new [3,5,8] differ at index 2 and open the
            // alert. Equal lists cause the new GachaData to be dropped and the current instance
            // kept.
            bool isUpdated = false;
            if (m_GachaData.m_PickupList.Count != _gd.m_PickupList.Count)
            {
                isUpdated = true;
            }
            else
            {
                for (int i = 0; i < m_GachaData.m_PickupList.Count; i++)
                {
                    if(m_GachaData.m_PickupList[i] != _gd.m_PickupList[i])
                    {
                        isUpdated = true;
                        break;
                    } 
                }
            }
            if (isUpdated)
            {
                OpenPickupReflash(_gd);
            }
        }
    }

    /// <summary>
    /// Pickupリフレッシュの表示
    /// </summary>
    /// <param name="_gd"></param>
    private void OpenPickupReflash(GachaData _gd)
    {
        // The new data is adopted only inside the Yes handler, so until the player confirms, the
        // screen and any open gacha popup keep showing the old pickup.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get("Bar_Gacha_PickupEnable"), TextGetter.Get("Popup_Yes"),
                (alert, button) =>
                {
                    alert.Dismiss();
                    {
                        m_GachaData = _gd;
                        m_GachaIcons.Initialize(m_GachaData.m_PickupList);
                        if (m_GachaPopup != null)
                        {
                            m_GachaPopup.UpdatePickup(m_GachaData);
                        }
                    }
                });
    }

	/// <summary>
	/// ガチャの実行チェック
	/// </summary>
	private void CheckGachaEnable()
	{
		// Both buttons become interactable unconditionally.
		m_ScoutButton.interactable = true;
        m_GachaButton.interactable = true;
    }

    /// <summary>
    /// Toggles the component's enabled flag rather than interactable, and covers only the scout,
    /// gacha, rental, refresh and back buttons; the settlement and SCT buttons are untouched.
    /// </summary>
    private void ButtonsActiveSwitch(bool _flg)
    {
        m_ScoutButton.enabled = _flg;
		m_GachaButton.enabled = _flg;
		m_RentalButton.enabled = _flg;
        m_RefreshButton.enabled = _flg;
        m_BackButton.enabled = _flg;
    }


    /// <summary>
    /// 所持しているゴールド、ダイヤの更新
    /// </summary>
    private void UpdateDisp()
    {
        // Reads the current values from PlayerManager, so it must run after any response that
        // updated myData.
        m_PlayerGoldText.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.gold);
        m_PlayerRubyText.text = TorokkoUtil.GetSpaceFormatGold(SingletonMonoBehaviour<PlayerManager>.Instance.myData.ruby);
    }

    #endregion

    #region OnClick

    /// <summary>
    /// Back presses are ignored from OnSuccessGachaExec until ParamaterReset clears m_GachaExecute.
    /// </summary>
    public override void OnClickBack()
    {
        if (m_GachaExecute == false)
        {
            base.OnClickBack();
        }
    }

    /// <summary>
    /// スカウトリスト画面へ
    /// </summary>
    public void OnClickScout()
    {
        // The reference is kept only while the popup is open. The popup gets UpdateDisp and
        // GachaDataUpdate as callbacks, so purchases made there refresh the currency and may
        // trigger the pickup change alert.
        m_ScoutListView =
            MenuManager.OpenPopup<ScoutListView>(v =>
                {
                    v.Initialize(TextGetter.Get("Bar_Scout_Title"), TextGetter.Get("Bar_Scout_Title_EN"), TextGetter.Get("Back_Button_Bar"),
                        UpdateDisp, GachaDataUpdate);
                }, Vector3.zero, alpha: MASK_ALPHA, type: MenuManager.eAnimType.FadeOnly, onDismissListener: dialog =>
                {
                    m_ScoutListView = null;
                });
    }

    /// <summary>
    /// Calls StepTutorial before opening so a tutorial step that was waiting on the gacha button
    /// moves on; outside the tutorial the current step matches no case and nothing happens.
    /// </summary>
    public void OnClickGacha()
    {
        m_TutorialController.HideMask();
        StepTutorial();

        // ガチャポップアップ
        m_GachaPopup = MenuManager.OpenPopup<GachaPopup>(
            v =>
            {
                v.Initialize(TextGetter.Get("Bar_Gacha_Title"), TextGetter.Get("Bar_Gacha_Title_EN"), TextGetter.Get("Back_Button_Bar"),
                    m_GachaData, OnClickPickupRefresh, ExecuteGacha);
            },
            Vector3.zero,
            0f,
            MenuManager.eAnimType.FadeOnly,
            onDismissListener: (dialog) =>
            {
                // Unsubscribes before clearing the field, because OnGachaPopupPreClose reads the
                // easing values through this field.
                this.m_GachaPopup.onPreClose -= this.OnGachaPopupPreClose;
                this.m_GachaPopup = null;
            });

        StartMaskFadeIn(m_GachaPopup.OpeningEaseType, m_GachaPopup.OpeningDuration);
        // Subscribed after OpenPopup returns, since the popup instance is not known before then.
        m_GachaPopup.onPreClose += this.OnGachaPopupPreClose;
    }

    /// <summary>
    /// Fades this menu's mask out in step with the popup's closing animation.
    /// </summary>
    private void OnGachaPopupPreClose()
    {
        StartMaskFadeOut(this.m_GachaPopup.CloseEaseType, this.m_GachaPopup.ClosingDuration);
    }

    /// <summary>
    /// レンタルリスト画面へ
    /// </summary>
    public void OnClickRental()
    {
        // Refreshes the currency display through UpdateDisp when the rental list reports a change.
        MenuManager.OpenPopup<RentalListView>(
            v =>
            {
                v.Initialize(TextGetter.Get("Bar_Rental_Title"), TextGetter.Get("Bar_Rental_Title_EN"), TextGetter.Get("Back_Button_Bar"), UpdateDisp);
            },
            Vector3.zero,
            MASK_ALPHA, 
            MenuManager.eAnimType.FadeOnly, 
            onDismissListener: dialog => {}
        );
    }

    /// <summary>
    /// ガチャピックアップ更新ボタン
    /// </summary>
    public void OnClickPickupRefresh()
    {
        // The message is formatted with the fixed refresh price. Yes blocks input, shows the
        // loading object and runs the reset API; both reset callbacks undo the guard and the
        // loading object.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, string.Format(TextGetter.Get("Bar_Dialog_Refresh_Message"), TorokkoConst.REFRESH_PRICE), 
            TextGetter.Get("Popup_Yes"),
        (dialog, btn) =>
        {
            MenuManager.OpenTapGuard(0f, false);
            m_LoadingObj.SetActive(true);

            m_ResetAPI.Run(this.OnSuccessBarGachaReset, OnErrorBarGachaReset);
            
            dialog.Dismiss();
        },
        TextGetter.Get("Popup_No"),
        (dialog, btn) =>
        {
            dialog.Dismiss();
        });
    }

	/// <summary>
	/// 清算法人ボタンクリック
	/// </summary>
	public void OnClickSettlement()
	{
		// Both legal buttons hand off to LineConnectManager and keep no state here.
		LineConnectManager.ShowBoardFundSettlement();
	}

	/// <summary>
	/// 特商法ボタンクリック
	/// </summary>
	public void OnClickSpecifiedCommercialTransactions()
	{
		LineConnectManager.ShowBoardTransaction();
	}

    /// <summary>
    /// 自動更新に付いてのダイアログを表示
    /// </summary>
    public void OnClickAboutPickupUpdate()
    {
        // Static info popup; it receives no callbacks from this menu.
        MenuManager.OpenPopup<GachaAboutPickupUpdatePopup>(v =>
        {
            v.Initialize();
        }, 
        Vector3.zero,
        MASK_ALPHA,
        type: MenuManager.eAnimType.FadeOnly);
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// 指定したURLをブラウザで開く
    /// </summary>
    /// <param name="url">URL.</param>
    private IEnumerator OpenBrowser(string url)
    {
        // Plays the submit sound and keeps its id so OnApplicationPause can stop it if the app is
        // sent to background during the half-second wait.
        m_SEid = TorokkoSound.PlaySubmitSe();

        MenuManager.OpenTapGuard(0f, false);
        yield return new WaitForSeconds(0.5f);

        SoundManager.StopSEDirect(m_SEid);

        // The tap guard opened above is released in OnApplicationPause when the app returns from
        // the browser.
        Application.OpenURL(url);
    }

    #endregion

    #region GachaAnimation
    /// <summary>
    /// A Left or Right flick resumes the paused animation at rate 2.5; other directions and flicks
    /// arriving before OnFlickWait are ignored.
    /// </summary>
    private void OnFlick(FlickEventData eventData)
    {
        if (m_EnableFlick == false)
        {
            return;
        }

		float rate = 2.5f;

		switch (eventData.Direction)
        {
            case FlickReceiver.eDirection.Left:
				
                ResumeGachaEffect(rate);

                break;

            case FlickReceiver.eDirection.Right:
				
                ResumeGachaEffect(rate);

                break;
        }
    }

    /// <summary>
    /// Invoked by the effect component when the animation reaches the point where it waits for
    /// player input.
    /// </summary>
    private void OnFlickWait()
	{
        m_EnableFlick = true;
    }

    private void ResumeGachaEffect(float _rate)
    {
        // Disables flicks first, so repeated flicks cannot resume the animation twice before the
        // next OnFlickWait.
        m_EnableFlick = false;

        m_GachaEffectComponent.ResumeGachaAnimation(m_GachaGetList, _rate);
    }

    private void OnFinishEffect()
    {
		// The effect component calls this when the roll ends; this starts the level bar part for
		// the first unit.
		m_GachaEffectComponent.StartFirstUnitLvBarAnimation();
    }

    /// <summary>
    /// Lets the effect component resume without a flick, at the same 2.5 rate a flick uses.
    /// </summary>
    private void SoloStart()
    {
		ResumeGachaEffect(2.5f);
    }
    #endregion

    #region API
    /// <summary>
    /// BAR初期表示のAPI成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessBarInfo(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        // Caches the result so a later return with KEY_PRE_BAR set to 1 can skip the request.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetPreBarMenuApiResult(api);
        Dictionary<string, object> resDict = api.responce.GetResult();
        Dictionary<string, object> gachaData = DataGetter.GetDictData<object>(resDict, "gachaData") as Dictionary<string, object>;
        // Tutorial runs keep the operator on the tutorial lines set by StepTutorial instead of the
        // server talk list.
        if (!m_TempTutorialFlag)
        {
            m_TalkList.Clear();
            List<object> _talkList = DataGetter.GetDictData<object>(resDict, "talkList") as List<object>;
            // Each talkList entry is a dictionary whose "message" string becomes one operator
            // line, kept in server order.
            for (int i = 0; i < _talkList.Count; i++)
            {
                Dictionary<string, object> _talkDict = (Dictionary<string, object>)_talkList[i];
                string talk = DataGetter.GetDictData<string>(_talkDict, "message");
                m_TalkList.Add(talk);
            }
            m_Operator.SetOperatorComment(m_TalkList, false);
        }
        GachaDataUpdate(gachaData);
        // 下層画面から遷移してきた場合はレンタルリストを開く
        try
        {
            // A caller can ask for the rental list to open right after load by storing true under
            // this key. A missing value or a failed cast to bool is caught by the empty catch, so
            // the rental list simply stays closed.
            object transferData = SceneControlManager.Instance.GetTransferData("KEY_BAR_DISPLAY_UNIT_RENTAL", true);
            if (transferData != null)
            {
                bool isRental = (bool)transferData;
                if (isRental)
                {
                    OnClickRental();
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// BAR初期表示のAPI失敗
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorBarInfo(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        PopupData popupData = api.GetPopupData(true);

        // On dismissal the error popup's left button URL, if any, decides the destination.
        // Otherwise the screen returns to the previous main menu, and a running tutorial first
        // advances one step without push.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
                if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
                else
                {
                    TutorialController tController = m_TutorialController;
                    if (tController.IsTutorial)
                    {
                        tController.StepNext(push: false);
                    }
                    SceneControlManager.Instance.ScreenTransitionPreMainMenuBack();
                }
            }
        );
    }

    /// <summary>
    /// ガチャのリセットボタン成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessBarGachaReset(NetworkAPI_Base api)
    {
        // Undoes the tap guard and loading object shown by OnClickPickupRefresh.
        MenuManager.CloseTapGuard();
        m_LoadingObj.SetActive(false);
        Dictionary<string, object> resDict = api.responce.GetResult();
        Dictionary<string, object> gachaData = DataGetter.GetDictData<object>(resDict, "gachaData") as Dictionary<string, object>;

        // The reset response goes through the same change check, so a new pickup list still needs
        // the player's Yes before it is shown.
        GachaDataUpdate(gachaData);
        UpdateDisp();

        // Pushes the data to an open popup immediately; if the alert above is still pending,
        // m_GachaData is the old data here and the Yes handler updates the popup again.
        if (m_GachaPopup != null)
        {
            m_GachaPopup.UpdatePickup(m_GachaData);
        }

    }

    /// <summary>
    /// ガチャのリセットボタン失敗
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorBarGachaReset(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        m_LoadingObj.SetActive(false);
        OnError(api);
    }

    /// <summary>
    /// チュートリアルのガチャ実行
    /// </summary>
    private void ExecuteTutorialGacha()
	{
		// Only opens the tap guard; it makes no API call here.
		MenuManager.OpenTapGuard(0f, false);
	}

    /// <summary>
    /// ガチャ実行
    /// </summary>
    /// <param name="_kind"></param>
    private void ExecuteGacha(int _kind)
    {
        // Input stays blocked until a success or error callback closes the guard.
        MenuManager.OpenTapGuard(0f, false);
        // Hands the current pickup icons and data to the effect before the request, so the
        // animation can show them when the result arrives.
        m_GachaEffectComponent.SetUnitIcons(m_GachaIcons.GetIconRes(), m_GachaData);

        // Uses the tutorial flag captured in OnStart, not the live state; the tutorial API takes
        // no kind argument.
        if (m_TempTutorialFlag)
        {
            m_TutorialController.HideMask();
            m_TutorialController.ClearAllShowingObject();

            m_ExecuteTutorialAPI.Run(OnSuccessTutorialGachaExec, OnErrorTutorialGachaExec);
        }
        else
        {
            m_ExecuteAPI.Run(_kind, OnSuccessGachaExec, OnErrorGachaExec);
        }
    }

    /// <summary>
    /// ガチャ実行成功のチュートリアル用レスポンス(ステップ更新前に無視されたとき用のレスポンス)
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessTutorialGachaExec(NetworkAPI_Base api)
	{
        // A "tutorialState" key in the response means the server did not advance the tutorial.
        Dictionary<string, object> resDict = api.responce.GetResult();
        if (resDict.ContainsKey("tutorialState"))
        {
            //進まなかったのでエラー
            MenuManager.CloseTapGuard();
            // Brings the local tutorial state in line with the server's. The alert's dismiss
            // handler then closes the gacha popup and reruns StepTutorial for that state.
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateTutorial((eTutorialState)DataGetter.GetDictData<int>(resDict, "tutorialState"));
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Tutorial_Menu_Error_Gacha"), TextGetter.Get("Popup_Ok"), (alert, which) =>
            {
                alert.Dismiss();
            }, (d) =>
            {
                m_GachaPopup.Dismiss();

                StepTutorial();
            });
        }
        else
        {
            // On normal progress the tutorial response also carries userData, which is applied
            // before the shared success path runs.
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMyData(resDict["userData"] as Dictionary<string, object>);
            //進んだ場合は問題ないので通常の結果
            OnSuccessGachaExec(api);
        }
    }

    /// <summary>
    /// ガチャ実行成功
    /// </summary>
    /// <param name="api"></param>
    private void OnSuccessGachaExec(NetworkAPI_Base api)
    {
        // Closes the input guard and the gacha popup before the animation starts. Its pre-close
        // handler fades the mask out.
        MenuManager.CloseTapGuard();
        m_GachaPopup.Dismiss();
        Dictionary<string, object> resDict = api.responce.GetResult();

        // ガチャ演出に使用する結果を格納する
        Dictionary<string, object> gachaData = DataGetter.GetDictData<object>(resDict, "gachaData") as Dictionary<string, object>;
        // A missing gachaData leaves nothing reserved; otherwise the new data is held back until
        // RollAnimationEnd so the pickup does not change mid-animation.
        if (gachaData == null)
        {
            m_ReplaceGachaData = null;
        }
        else
        {
            m_ReplaceGachaData = new GachaData(gachaData);
        }

        // 取得ユニットを格納する
        m_GachaGetList = new List<GetUnitData>();
        Dictionary<string, object> _dropUnitList = DataGetter.GetDictData<Dictionary<string, object>>(resDict, "dropUnitList");
        Dictionary<string, object> _firstDropData = DataGetter.GetDictData<Dictionary<string, object>>(_dropUnitList, "firstDropData");
        if (_firstDropData != null)
        {
            GetUnitData _getFirstUnitData = new GetUnitData(_firstDropData);
            m_GachaGetList.Add(_getFirstUnitData);
        }
        Dictionary<string, object> _secondDropData = DataGetter.GetDictData<Dictionary<string, object>>(_dropUnitList, "secondDropData");
        if (_secondDropData != null)
        {
            GetUnitData _getSecondUnitData = new GetUnitData(_secondDropData);
            if (_getSecondUnitData.unitId != 0)
            {
                m_GachaGetList.Add(_getSecondUnitData);
            }
        }
        // Blocks the back button until ParamaterReset runs after the summary.
        m_GachaExecute = true;
        m_ReturnGold = null;
        // Only a positive returnKeen is kept, as a string. For example, 0 or a missing key leaves
        // m_ReturnGold null and the summary shows no return line.
        if (resDict.ContainsKey("returnKeen"))
        {
            int returnKeen = DataGetter.GetDictData<int>(resDict, "returnKeen");
            if (returnKeen > 0)
            {
                m_ReturnGold = returnKeen.ToString();
            }
        }

        // ガチャ演出を開始する
        m_GachaEffectRoot.gameObject.SetActive(true);
        m_GachaEffect.gameObject.SetActive(true);

        // The animation takes the number of pickup entries and later calls back into the flick,
        // per-unit and finish handlers registered in OnStart.
        m_GachaEffectComponent.StartGachaAnimation(m_GachaData.m_PickupList.Count);
    }
    
    /// <summary>
    /// ガチャ実行(テスト)
    /// </summary>
    private IEnumerator GachaTempEnd()
	{
		yield return new WaitForSeconds(5f);
		GachaEffectFinish ();
	}

    /// <summary>
    /// The three per-unit hooks share one pattern. Each stores the index and data, starts its
    /// effect, and on finish hands the stored pair back to NextCheck so the effect component can go
    /// on to the next check. The fields hold one unit at a time.
    /// </summary>
    private void CallbackNewGet(int _index, GetUnitData _data)
    {
        m_CurrentIndex = _index;
        m_CurrentUnitData = _data;

        // 該当者エフェクトを表示
        m_BirthShortEffect.gameObject.SetActive(true);
        m_BirthShortEffect.Startup((uint)_data.unitId, CallbackNewGetEffectFinish);
    }

    private void CallbackNewGetEffectFinish()
    {
        m_GachaEffectComponent.NextCheck(m_CurrentIndex, m_CurrentUnitData);
    }

    private void CallbackLevelup(int _index, GetUnitData _data)
    {
        m_CurrentIndex = _index;
        m_CurrentUnitData = _data;

        // パワーアップエフェクトを表示
        m_PowerupEffect.gameObject.SetActive(true);
        // A before level of 0 is shown as 1. For example, beforeLevel 0 and afterLevel 3 animate 1
        // to 3, while 2 to 3 is passed through unchanged.
        int inLevel = (_data.beforeLevel == 0) ? 1 : _data.beforeLevel;
        m_PowerupEffect.Startup((uint)_data.unitId, inLevel, _data.afterLevel, CallbackLevelupEffectFinish);
    }

    private void CallbackLevelupEffectFinish()
    {
        m_GachaEffectComponent.NextCheck(m_CurrentIndex, m_CurrentUnitData);
    }

    private void CallbackJoinLvup(int _index, GetUnitData _data)
    {
        m_CurrentIndex = _index;
        m_CurrentUnitData = _data;

        // 加入済みLVアップエフェクトを表示
        m_JoinLvupEffect.gameObject.SetActive(true);
        // Unlike the power-up hook, the before level is passed as is, including 0.
        m_JoinLvupEffect.Startup((uint)_data.unitId, _data.beforeLevel, _data.afterLevel, CallbackJoinLvupEffectFinish);
    }

    private void CallbackJoinLvupEffectFinish()
    {
        m_GachaEffectComponent.NextCheck(m_CurrentIndex, m_CurrentUnitData);
    }

    /// <summary>
    /// Builds one line per obtained unit from the master name and the count gained. For example,
    /// beforeCount 2 and afterCount 3 gives 1. Lines are separated by newlines, with a return gold
    /// line appended when m_ReturnGold is set.
    /// </summary>
    private void GachaEffectFinish()
    {
        string unitGetText = string.Empty;
        for (int i = 0; i < m_GachaGetList.Count; i++)
        {
            unitGetText += (i == 0) ? string.Empty : "\n" ;
            MasterUnit.MasterUnitData masterUnitData = MasterUnit.Get(m_GachaGetList[i].unitId.ToString());
            unitGetText += string.Format(TextGetter.Get("Bar_Gacha_Exec_GetHunter"), masterUnitData.name, m_GachaGetList[i].afterCount - m_GachaGetList[i].beforeCount);
        }

        if (!string.IsNullOrEmpty(m_ReturnGold))
        {
            unitGetText += "\n";
            unitGetText += string.Format( TextGetter.Get("Bar_Gacha_Exec_Return_Gold"), m_ReturnGold);
        }

        // The dismiss handler, not the Yes handler, ends the run. Unless the token has expired, it
        // steps the tutorial, runs RollAnimationEnd, switches back to the pub BGM and, outside the
        // tutorial, reopens the gacha popup.
        AlertDialog alertDialog = SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, unitGetText, TextGetter.Get("Popup_Yes"),
                (alert, which) =>
                {
                    if (m_TutorialController.IsTutorial)
                    {
                        // allDismissed が呼び出された時にマスク画像がきえないよう、先に透明化を実行
                        StartMaskFadeOut(alert.CloseEaseType, alert.ClosingDuration);
                    }

                    // 全てのポップアップが消えた後にマスク画像をきえる
                    alert.Dismiss();
                },
                (dialog) =>
                {
                    if (!SingletonMonoBehaviour<PlayerManager>.Instance.CheckTokenExpired())
                    {
                        // チュートリアル継続
                        StepTutorial();

                        RollAnimationEnd();
                        // BGM更新
                        SoundManager.StopBGM(false);
                        TorokkoSound.PlayBgm(eBgmType.Pub);

                        if (!m_TempTutorialFlag)
                        {
                            this.OnClickGacha();
                        }
                    }
                });

        // The alert's own tap guard is made transparent so that only m_Mask, faded in below with
        // the alert's timing, dims the screen.
        alertDialog.SetTapGuardColor(Color.clear);
        StartMaskFadeIn(alertDialog.OpeningEaseType, alertDialog.OpeningDuration);
    }

    /// <summary>
    /// ガチャ実行失敗のチュートリアル用レスポンス(ステップ更新前に無視されたとき用のレスポンス)
    /// </summary>
    /// <param name="api"></param>
    private void OnErrorTutorialGachaExec(NetworkAPI_Base api)
	{
        MenuManager.CloseTapGuard();
        // Calls ButtonsActiveSwitch(true), then tells the tutorial controller to step without push
        // and, if the popup is still open, has it redo its tutorial step once the error alert
        // closes.
        ButtonsActiveSwitch(true);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
            }, (dialog) =>
            {
                m_TutorialController.StepNext(false);
                if (m_GachaPopup != null)
                {
                    m_GachaPopup.StepTutorial();
                }
            }
        );
	}

	/// <summary>
	/// ガチャ実行失敗
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorGachaExec(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        ButtonsActiveSwitch(true);
        // Unlike the tutorial error path, the normal error leaves the tutorial untouched.
        OnError(api);
    }

    /// <summary>
    /// APIエラー共通処理
    /// </summary>
    /// <param name="api"></param>
    private void OnError(NetworkAPI_Base api)
    {
        PopupData popupData = api.GetPopupData(true);

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(api, (alert, which) =>
            {
                alert.Dismiss();
                if (popupData != null && !string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SceneControlManager.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            }
        );
    }

    #endregion

    #region Util
    /// <summary>
    /// 演出データを呼ぶ
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    protected GameObject LoadEffect(string path)
    {
        return Resources.Load<GameObject>(path);
    }
    #endregion

    #region Method
    private void RollEffectFinish()
    {
        StepTutorial();
    }

    /// <summary>
    /// Runs from the summary's dismiss handler. It applies any pickup data reserved by
    /// OnSuccessGachaExec, which may open the change alert, then calls ButtonsActiveSwitch(true),
    /// refreshes the currency and resets the run state.
    /// </summary>
    private void RollAnimationEnd()
    {
        //ガチャデータの最終更新
        if (m_ReplaceGachaData != null) PickupReflashCheck(m_ReplaceGachaData);

        ButtonsActiveSwitch(true);
        UpdateDisp();
        //実行中変数のリセット
        ParamaterReset();
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Acts only on the steps listed; any other step, including no tutorial, does nothing.
    /// Message-only steps advance the controller at once, and their mask callback re-enters
    /// StepTutorial for the following step. Steps that pass the gacha button to ShowMask and point
    /// an arrow at it have no callback, so they continue when the player presses gacha, since
    /// OnClickGacha calls StepTutorial.
    /// </summary>
    private void StepTutorial()
    {
        eTutorialMenuStep progress = m_TutorialController.GetCurrentStep();
        TutorialController tController = m_TutorialController;
        switch (progress)
        {
            case eTutorialMenuStep.Gacha_1_1:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_1_1"));
                tController.ShowMask(MenuManager.RootUI, 0f, () =>
                {
                    tController.HideMask();
                    StepTutorial();
                });
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_1_2:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_1_2"));
                tController.ShowMask(MenuManager.RootUI, 0f, () =>
                {
                    tController.HideMask();
                    StepTutorial();
                });
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_1_3:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_1_3"));
                RectTransform gachaButton = m_GachaButton.GetRectTransform();
                tController.ShowArrow(progress, gachaButton, new Vector3(46f, 37f, 0f), true, new Vector3(0f, 0f, 0f));
                tController.ShowMask(MenuManager.RootUI, 0f, null, gachaButton);
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_2_1:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_2_1"));
                RectTransform gachaButton2 = m_GachaButton.GetRectTransform();
                tController.ShowArrow(progress, gachaButton2, new Vector3(46f, 37f, 0f), true, new Vector3(0f, 0f, 0f));
                tController.ShowMask(MenuManager.RootUI, 0f, null, gachaButton2);
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_3_1:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_3_1"));
                RectTransform gachaButton3 = m_GachaButton.GetRectTransform();
                tController.ShowArrow(progress, gachaButton3, new Vector3(46f, 37f, 0f), true, new Vector3(0f, 0f, 0f));
                tController.ShowMask(MenuManager.RootUI, 0f, null, gachaButton3);
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_4_1:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_4_1"));
                tController.ShowMask(MenuManager.RootUI, 0f, () =>
                {
                    tController.HideMask();
                    StepTutorial();
                });
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_4_2:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_4_2"));
                RectTransform gachaButton4 = m_GachaButton.GetRectTransform();
                tController.ShowArrow(progress, gachaButton4, new Vector3(46f, 37f, 0f), true, new Vector3(0f, 0f, 0f));
                tController.ShowMask(MenuManager.RootUI, 0f, null, gachaButton4);
                tController.StepNext();
                break;
            case eTutorialMenuStep.Gacha_End_1:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_End_1"));
                // The end steps advance only after the tap on the mask and after the bartender has
                // finished talking, so StepNext runs inside the callback rather than right away.
                tController.ShowMask(MenuManager.RootUI, 0f, () =>
                {
                    this.StartCoroutine(WaitNpcBartenderIsTalk(() =>
                    {
                        tController.StepNext();
                        tController.HideMask();
                        StepTutorial();
                    }));
                });
                break;
            case eTutorialMenuStep.Gacha_End_2:
                m_ObjBalloon.SetActive(true);
                m_Operator.SetOperatorComment(TextGetter.Get("Tutorial_Menu_Gacha_End_2"));
                tController.ShowMask(MenuManager.RootUI, 0f, () =>
                {
                    this.StartCoroutine(WaitNpcBartenderIsTalk(() =>
                    {
                        tController.StepNext();
                        tController.HideMask();
                        StepTutorial();
                    }));
                });
                break;
            case eTutorialMenuStep.Town_End_1:
                // Marks the tutorial finished in PlayerManager and then leaves for the main menu.
                SingletonMonoBehaviour<PlayerManager>.Instance.FinishTutorial();
                this.ScreenTransitions(eScreenId.MainMenu, true, false);
                break;
        }
    }

    /// <summary>
    /// Polls once per frame until the operator stops talking, then invokes the callback if one was
    /// given.
    /// </summary>
    private IEnumerator WaitNpcBartenderIsTalk(Action _callback)
    {
        while (m_Operator.IsTalk)
        {
            yield return null;
        }
        if (_callback != null)
        {
            _callback();
        }
    }

    #endregion
}
