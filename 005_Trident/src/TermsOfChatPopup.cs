/*
 * Popup that shows a terms title and message, and keeps its start button disabled and greyed until
 * the agree check is ticked. Initialize puts every agree-dependent element into the unagreed look,
 * and OnClickCheck flips m_IsAgree and restyles the checkmark, button sprites, text colour and
 * outline together. Pressing start opens the user-registration popup when PlayerManager.UserId is
 * 0. Otherwise it sends NetworkAPI_UserSetTermsVersion under a tap guard, and on success it
 * updates the terms flag and runs game-start loading before moving to the main menu screen.
 * OnPreShow and OnPostClose pair up to switch the background canvas on and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 利用規約ポップアップ
/// </summary>
public class TermsOfChatPopup : BasePopupView
{
	/// <summary>
	/// タイトルテキスト
	/// </summary>
    [SerializeField]
	private Text m_TitleText;

	/// <summary>
	/// ゲームスタートボタン
	/// </summary>
	[SerializeField]
	private TorokkoButton m_StartBtn;

	[SerializeField]
	private AlphaSplitImage m_StartBtnImage;
    [SerializeField]
    private AlphaSplitImage m_StartBtnFrameImage;

	/// <summary>
	/// 同意チェックマーク
	/// </summary>
	[SerializeField]
	private Image m_CheckAgree;

	/// <summary>
	/// 利用規約メッセージテキスト
	/// </summary>
    [SerializeField]
	private Text m_TermsOfChatMessage;

	/// <summary>
	/// 同意して開始ボタンテキスト
	/// </summary>
	[SerializeField]
	private Text m_ButtonText;
    [SerializeField]
    private CircleOutline m_ButtonTextOutLine;

    /// <summary>
    /// Sprite names passed to AlphaSplitImage.SetSprite: the ON pair is used while agreed and the
    /// OFF pair otherwise, for the button face and its frame.
    /// </summary>
    private string CONST_START_BUTTON_IMAGE_ON = "btn_F0FF5C_2";
    private string CONST_START_BUTTON_IMAGE_OFF = "button_type_23_C6B6B1";
    private string CONST_START_BUTTON_IMAGE_FRAME_ON = "button_type_11_woodFrame";
    private string CONST_START_BUTTON_IMAGE_FRAME_OFF = "button_type_07_woodFrame_off";

    /// <summary>
    /// 同意チェックボックスが押されているかフラグ
    /// </summary>
    private bool m_IsAgree;

    /// <summary>
    /// ブラウザ起動待機コルーチン
    /// </summary>
    private Coroutine m_OpenBrowserCoroutine;

    /// <summary>
    /// 再生中のSE ID
    /// </summary>
    private uint m_SEid;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_termsTitle">利用規約タイトル</param>
    /// <param name="_termsMessage">利用規約メッセージ</param>
    public void Initialize(string _termsTitle, string _termsMessage)
	{
        // Must run before the popup is used, because OnClickCheck toggles from whatever m_IsAgree
        // holds. Resetting it to false here keeps the visuals below in step with the flag.
        m_IsAgree = false;
		m_CheckAgree.gameObject.SetActive(false);
        m_StartBtnImage.SetSprite(CONST_START_BUTTON_IMAGE_OFF, false);
        m_StartBtnFrameImage.SetSprite(CONST_START_BUTTON_IMAGE_FRAME_OFF, false);
        m_ButtonText.color = UtilColor.FontGray;
        m_ButtonTextOutLine.EffectColor = UtilColor.FontGrayOutLine;
        // With interaction off, OnClickStart cannot be reached until the checkbox has been ticked.
        m_StartBtn.interactable = false;
        m_TitleText.text = _termsTitle;
		m_TermsOfChatMessage.text = _termsMessage;
    }

    /// <summary>
    /// ポーズ（アプリバックグラウンドフォアグラウンド処理）
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        // On return to the foreground, a pending OpenBrowser coroutine is stopped so the URL is
        // not opened late. The tap guard it opened is closed here because the stopped coroutine
        // never reaches its own CloseTapGuard.
        if (pauseStatus == false)
        {
            // フォアグラウンド(Web表示か調査)
            if (m_OpenBrowserCoroutine != null)
            {
                StopCoroutine(m_OpenBrowserCoroutine);
                m_OpenBrowserCoroutine = null;
                // モーダル解除
                MenuManager.CloseTapGuard();
            }
        }
        else
        {
            // バックグラウンド(SEを止める)
            if (m_SEid != 0)
            {
                // 停止
                SoundManager.StopSEDirect(m_SEid);
                // Reset to 0, which is treated as no sound playing, so a later pause does not try
                // to stop the same sound again.
                m_SEid = 0;
            }
        }
    }

    /// <summary>
    /// OnPreShowメソッド
    /// </summary>
    public override void OnPreShow()
    {
        base.OnPreShow();

        // タップでポップアップを閉じるオプションを設定
        this.SetCancelable(true);

        // 背景寄せを行う
        MenuManager.Instance.SetBgCanvas(true);
    }

	/// <summary>
	/// 同意チェックボタンを押した
	/// </summary>
	public void OnClickCheck()
	{
        // Each tap toggles the flag, and all five visual states below are derived from it so they
        // cannot drift apart. For example, the first tap after Initialize sets it true, enables
        // the button and switches to the ON sprites and normal text colours.
        m_IsAgree = !m_IsAgree;
        m_CheckAgree.gameObject.SetActive(m_IsAgree);
		m_StartBtn.interactable = m_IsAgree;
		m_StartBtnImage.SetSprite(m_IsAgree ? CONST_START_BUTTON_IMAGE_ON : CONST_START_BUTTON_IMAGE_OFF, false);
        m_StartBtnFrameImage.SetSprite(m_IsAgree ? CONST_START_BUTTON_IMAGE_FRAME_ON : CONST_START_BUTTON_IMAGE_FRAME_OFF, false);
        m_ButtonText.color = m_IsAgree ? UtilColor.FontTextColor : UtilColor.FontGray;
        m_ButtonTextOutLine.EffectColor = m_IsAgree ? UtilColor.FontOutLine : UtilColor.FontGrayOutLine;
    }

    /// <summary>
    /// ゲーム開始ボタン
    /// </summary>
    public void OnClickStart()
    {
        // A UserId of 0 means no registered user yet, so registration is opened instead of calling
        // the terms-version API.
        if (PlayerManager.UserId == 0u)
        {
            // 初回起動
            MenuManager.OpenPopup<UserRegistMenu>((UserRegistMenu view) =>
            {
                view.Initialize();
            }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
        }
        else
        {
            // 2回目以降
            UserSetTermsVersion(OnSuccessSetTermsVersion, OnErrorSetTermsVersion);
        }
    }

    /// <summary>
    /// OpenURLを実行する前の待機処理
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private IEnumerator OpenBrowser(string url)
    {
        // The tap guard blocks input during the 0.5 second wait before the URL is handed to the
        // OS. If the app is paused and resumed first, OnApplicationPause closes the guard instead.
        MenuManager.OpenTapGuard(0f);
        yield return new WaitForSeconds(0.5f);
        Application.OpenURL(url);
        MenuManager.CloseTapGuard();
    }

	/// <summary>
	/// 利用規約承認API通信
	/// </summary>
	/// <param name="onSuccess">成功時のコールバック</param>
	/// <param name="onError">エラー時のコールバック</param>
	public void UserSetTermsVersion(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		DebugLogView.Instance.AddLog("利用規約API実行", Color.white);
		// The guard opened here is closed by OnSuccessSetTermsVersion or OnErrorSetTermsVersion
		// when those are the callbacks passed in. A caller passing other callbacks must close it
		// itself.
		MenuManager.OpenTapGuard(0.5f);

		// 利用規約承認API通信
		NetworkAPI_UserSetTermsVersion api = new NetworkAPI_UserSetTermsVersion();
		api.Run(onSuccess, onError);
	}

    /// <summary>
    /// 利用規約承認API通信の成功時に呼ばれる
    /// </summary>
    /// <param name="api">API返却データ</param>
    private void OnSuccessSetTermsVersion(NetworkAPI_Base api)
    {
        DebugLogView.Instance.AddLog("利用規約バージョンセット 成功", Color.white);

		// モーダル解除
		MenuManager.CloseTapGuard();

        // ゲーム開始情報読み込み - 1 - 残りのapi取得(内部でTutorialを実行)
        PlayerManager.Instance.UpdateTermsOfServiceFlag(!PlayerManager.Instance.TermsFlag);
        PlayerManager.Instance.GameStartInitialize(InitializeEndCallback, false);
    }

    /// <summary>
    /// 利用規約承認API通信の失敗時に呼ばれる
    /// </summary>
    private void OnErrorSetTermsVersion(NetworkAPI_Base api)
    {
        DebugLogView.Instance.AddLog("利用規約バージョンセット 失敗", Color.white);

		// モーダル解除
		MenuManager.CloseTapGuard();

        // Shows the API's response-code message. Nothing here closes the popup, so start can be
        // pressed again to retry.
        MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), null);
    }

    /// <summary>
    /// loading完了
    /// </summary>
    private void InitializeEndCallback()
    {
        // 画面遷移
        SceneControlManager.Instance.ScreenTransitionFoward((int)eScreenId.MainMenu, true);
    }

    /// <summary>
    /// OnPostCloseメソッド
    /// </summary>
    public override void OnPostClose()
    {
        // Undoes the SetBgCanvas(true) made in OnPreShow.
        base.OnPostClose();

        // 背景寄せを解除する
        MenuManager.Instance.SetBgCanvas(false);
    }
}
