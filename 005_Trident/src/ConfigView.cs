/*
 * Settings popup for sound volume, push notifications, chat balloons and cache clearing. On
 * pre-show it reads the stored volumes, the push flag and both chat flags from PlayerManager and
 * sets the matching sliders and button graphics. The sliders run on a 0–10 scale, while
 * PlayerManager holds the same volumes divided by 10. A push change goes to the server behind a
 * tap guard, and the buttons and local flag update only in the success callback. Chat flags are
 * saved locally at once. Cache clear asks for confirmation, sends master version 0 to the server,
 * has PreLoad clear the cache and then moves to the DownloadMenu screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System;

/**
 * @brief 設定情報表示のビュークラス
 */
public class ConfigView : BasePopupView{
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_SoundText;
    [SerializeField]
    private Text m_PushText;
    [SerializeField]
    private Text m_CacheClearButtonText;
    [SerializeField]
    private Slider m_BGMSlider;
    [SerializeField]
    private Slider m_SESlider;
    [SerializeField]
    private Button m_ONButton;
    [SerializeField]
    private Button m_OFFButton;
    [SerializeField]
    private Button m_BGMPlusButton;
    [SerializeField]
    private Button m_BGMMinusButton;
    [SerializeField]
    private Button m_SEPlusButton;
    [SerializeField]
    private Button m_SEMinusButton;
    [SerializeField]
    private GameObject m_ONButton_Enable;
    [SerializeField]
    private GameObject m_ONButton_Disable;
    [SerializeField]
    private GameObject m_OFFButton_Enable;
    [SerializeField]
    private GameObject m_OFFButton_Disable;
    [SerializeField]
    private Button m_ChatBalloon_All_ON_Button; //全体チャットON
    [SerializeField]
    private Button m_ChatBalloon_All_OFF_Button;//全体チャットOFF
    [SerializeField]
    private Button m_ChatBalloon_Guild_ON_Button;//ギルドチャットON
    [SerializeField]
    private Button m_ChatBalloon_Guild_OFF_Button;//ギルドチャットOFF
    [SerializeField]
    private GameObject m_ChatBalloon_All_ON_Enable;
    [SerializeField]
    private GameObject m_ChatBalloon_All_ON_Disable;
    [SerializeField]
    private GameObject m_ChatBalloon_All_OFF_Enable;
    [SerializeField]
    private GameObject m_ChatBalloon_All_OFF_Disable;
    [SerializeField]
    private GameObject m_ChatBalloon_Guild_ON_Enable;
    [SerializeField]
    private GameObject m_ChatBalloon_Guild_ON_Disable;
    [SerializeField]
    private GameObject m_ChatBalloon_Guild_OFF_Enable;
    [SerializeField]
    private GameObject m_ChatBalloon_Guild_OFF_Disable;

    /// <summary>
    /// Starts false and is set true only after the sliders are assigned in OnPreShow. On the first
    /// show, a volume handler that runs before that point plays no select sound.
    /// </summary>
    private bool m_SoundFlag;//サウンドの再生フラグ
    private bool m_PushFlag;//プッシュ通知の許可希望フラグ
    private bool m_ChatBalloonAllFlag;//ユーザーが投稿した全体チャットを表示するか
    private bool m_ChatBalloonGuildFlag;//ユーザーが投稿したギルドチャットを表示するか

    /// <summary>
    /// Step for the plus and minus buttons. On the 0–10 slider scale one click is a tenth of full
    /// volume: slider 7 becomes 8, which is stored as 0.8.
    /// </summary>
    private float m_BGMSEWidth = 1f;

    public override void OnPreShow() {
        m_TitleText.text = TextGetter.Get("Config_Button_Text");
        m_SoundText.text = TextGetter.Get("Sound_Text");
        m_PushText.text = TextGetter.Get("Push_Text");
        m_CacheClearButtonText.text = TextGetter.Get("CacheClear_Button_Text");

        //音量の初期設定
        m_BGMSlider.value = SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM() * 10;
        m_SESlider.value = SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeSE() * 10;

        //プッシュ通知の初期設定
        m_PushFlag = SingletonMonoBehaviour<PlayerManager>.Instance.GetLocalPushValidity();
        ChangePushButtonStatus(m_PushFlag);
        m_SoundFlag = true;

        // 全体チャットON/OFFフラグ取得
        m_ChatBalloonAllFlag = SingletonMonoBehaviour<PlayerManager>.Instance.GetChatBalloonAllValidity();
        ChangeChatBalloonAllStatus(m_ChatBalloonAllFlag);

        // ギルドチャットON/OFFフラグ取得
        m_ChatBalloonGuildFlag = SingletonMonoBehaviour<PlayerManager>.Instance.GetChatBalloonGuildValidity();
        ChangeChatBalloonGuildStatus(m_ChatBalloonGuildFlag);
    }

    /**
     * @brief 初期化
     */
    public void Init() {
    }

    public void MasterBGMVolumeAdjustment() {
        // BGM volume is applied to SoundManager at once and also saved in PlayerManager, both
        // divided back by 10: slider 3 gives 0.3.
        SoundManager.MasterVolumeBGM = m_BGMSlider.value / 10;
        SingletonMonoBehaviour<PlayerManager>.Instance.SetMasterVolumeBGM(m_BGMSlider.value / 10);

        if (m_SoundFlag) {
            //effect
            TorokkoSound.PlaySelectSe();
        }

        // ボタン制御
        if (m_BGMSlider.value >= 10 && m_BGMPlusButton.interactable == true) {
            // 操作禁止に
            m_BGMPlusButton.interactable = false;
        }
        else if (m_BGMSlider.value < 10 && m_BGMPlusButton.interactable == false) {
            // 操作可能に
            m_BGMPlusButton.interactable = true;
        }

        // Mirrors the plus logic at the bottom of the range: minus is disabled at 0 and re-enabled
        // at any value above 0.
        if (m_BGMSlider.value <= 0 && m_BGMMinusButton.interactable == true) {
            // 操作禁止に
            m_BGMMinusButton.interactable = false;
        }
        else if (m_BGMSlider.value > 0 && m_BGMMinusButton.interactable == false) {
            // 操作可能に
            m_BGMMinusButton.interactable = true;
        }    
    }

    public void MasterSEVolumeAdjustment() {
        // Unlike the BGM handler, this one only saves the SE volume in PlayerManager and does not
        // assign SoundManager directly.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetMasterVolumeSE(m_SESlider.value / 10);

        if (m_SoundFlag) {
            //effect
            TorokkoSound.PlaySelectSe();
        }

        // ボタン制御
        if (m_SESlider.value >= 10 && m_SEPlusButton.interactable == true) {
            // 操作禁止に
            m_SEPlusButton.interactable = false;
        }
        else if (m_SESlider.value < 10 && m_SEPlusButton.interactable == false) {
            // 操作可能に
            m_SEPlusButton.interactable = true;
        }

        // Same end-of-range rule as for BGM: minus is disabled at 0 and re-enabled above it.
        if (m_SESlider.value <= 0 && m_SEMinusButton.interactable == true) {
            // 操作禁止に
            m_SEMinusButton.interactable = false;
        }
        else if (m_SESlider.value > 0 && m_SEMinusButton.interactable == false) {
            // 操作可能に
            m_SEMinusButton.interactable = true;
        }
    }

    public void OnClickPushONButton() {
        ChangePushFlag(true);
    }

    public void OnClickPushOFFButton() {
        ChangePushFlag(false);
    }

    public void OnClickBGMPlusButton() {
        // Only moves the slider. Nothing in these four click handlers saves the volume or updates
        // the buttons itself.
        m_BGMSlider.value += m_BGMSEWidth;
    }

    public void OnClickBGMMinusButton() {
        m_BGMSlider.value -= m_BGMSEWidth;
    }

    public void OnClickSEPlusButton() {
        m_SESlider.value += m_BGMSEWidth;
    }

    public void OnClickSEMinusButton() {
        m_SESlider.value -= m_BGMSEWidth;
    }

    /**
     * @brief ボタンの画像を計算した値に応じて(フラグは真偽値を渡す)、ボタンの表示を切り替える
     * @param pushFlag UIに表示する、真:受信する 偽:受信しない となっているフラグ
     */
    private void ChangePushButtonStatus(bool pushFlag) {
        // Sets the ON and OFF graphics in opposite states. A button is clickable only while its
        // Disable graphic is active, so with pushFlag true ON cannot be clicked and OFF can.
        m_ONButton_Enable.SetActive(pushFlag);
        m_ONButton_Disable.SetActive(!pushFlag);
        m_OFFButton_Enable.SetActive(!pushFlag);
        m_OFFButton_Disable.SetActive(pushFlag);
        m_ONButton.interactable = m_ONButton_Disable.activeSelf;
        m_OFFButton.interactable = m_OFFButton_Disable.activeSelf;
    }

    /**
     * @brief 設定情報(サーバー側)を明示的に変更したい時は、このフラグを中継して変更する
     * @param pushFlag サーバー側に投げたいフラグの内容(引数に指定した真偽値に設定が変更される)
     */
    private void ChangePushFlag(bool pushFlag) {
        // The tap guard blocks input during the request and is closed in both the success and the
        // error callback. m_PushFlag takes the requested value before the call, while the buttons
        // change only on success.
        MenuManager.OpenTapGuard(0.0f, false, null);
        m_PushFlag = pushFlag;
        NetworkAPI_ChangePushFlag api = new NetworkAPI_ChangePushFlag();
        api.Run(m_PushFlag, this.OnSuccessChangePushFlag, this.OnErrorAPI);
    }

    /**
     * @brief サーバー側の設定情報を変更する為のAPIが成功した場合のコールバック関数
     * @param api APIクラス
     */
    private void OnSuccessChangePushFlag(NetworkAPI_Base api) {
        MenuManager.CloseTapGuard();
        // On success the order is: refresh the buttons, save the flag on the device, then either
        // check local notifications (true) or delete them (false).
        ChangePushButtonStatus(m_PushFlag);

        //サーバ側の取るべき設定値を端末側に保存する
        SingletonMonoBehaviour<PlayerManager>.Instance.SetLocalPushValidity(m_PushFlag);
        if (m_PushFlag) {
            //trueを取った場合、通知チェック
            SingletonMonoBehaviour<NativeCommunicationManager>.Instance.Push.CheckLocalNotification();
        }
        else {
            //falseを取った場合ローカル通知を削除
            SingletonMonoBehaviour<NativeCommunicationManager>.Instance.Push.DeleteLocalNotification();
        }
    }

    /// <summary>
    /// Uses the same button pattern as push. It also stores the flag and saves it to PlayerManager
    /// immediately, with no server call, so OnPreShow writes back the value it just read.
    /// </summary>
    private void ChangeChatBalloonAllStatus(bool chatBalloonAllFlag) {
        m_ChatBalloon_All_ON_Enable.SetActive(chatBalloonAllFlag);
        m_ChatBalloon_All_ON_Disable.SetActive(!chatBalloonAllFlag);
        m_ChatBalloon_All_OFF_Enable.SetActive(!chatBalloonAllFlag);
        m_ChatBalloon_All_OFF_Disable.SetActive(chatBalloonAllFlag);
        m_ChatBalloon_All_ON_Button.interactable = m_ChatBalloon_All_ON_Disable.activeSelf;
        m_ChatBalloon_All_OFF_Button.interactable = m_ChatBalloon_All_OFF_Disable.activeSelf; ;

        m_ChatBalloonAllFlag = chatBalloonAllFlag;
        SingletonMonoBehaviour<PlayerManager>.Instance.SetChatBalloonAllValidity(chatBalloonAllFlag);
    }

    /// <summary>
    /// Guild version of the chat balloon update, with the same graphics rule and the same immediate
    /// local save.
    /// </summary>
    private void ChangeChatBalloonGuildStatus(bool chatBalloonGuildFlag) {
        m_ChatBalloon_Guild_ON_Enable.SetActive(chatBalloonGuildFlag);
        m_ChatBalloon_Guild_ON_Disable.SetActive(!chatBalloonGuildFlag);
        m_ChatBalloon_Guild_OFF_Enable.SetActive(!chatBalloonGuildFlag);
        m_ChatBalloon_Guild_OFF_Disable.SetActive(chatBalloonGuildFlag);
        m_ChatBalloon_Guild_ON_Button.interactable = m_ChatBalloon_Guild_ON_Disable.activeSelf;
        m_ChatBalloon_Guild_OFF_Button.interactable = m_ChatBalloon_Guild_OFF_Disable.activeSelf; ;

        m_ChatBalloonGuildFlag = chatBalloonGuildFlag;
        SingletonMonoBehaviour<PlayerManager>.Instance.SetChatBalloonGuildValidity(chatBalloonGuildFlag);
    }

    public void OnClickChatBalloonAllOnButton() {
        ChangeChatBalloonAllStatus(true);
    }
    public void OnClickChatBalloonAllOffButton() {
        ChangeChatBalloonAllStatus(false);
    }
    public void OnClickChatBalloonGuildOnButton() {
        ChangeChatBalloonGuildStatus(true);
    }
    public void OnClickChatBalloonGuildOffButton() {
        ChangeChatBalloonGuildStatus(false);
    }

    public void OnClickCacheClearButton() {
        // Yes dismisses the alert and starts the master-version reset; No only dismisses it. The
        // two trailing arguments are passed as null.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("CacheClear_Title"),
            TextGetter.Get("CacheClear_Message"),
            TextGetter.Get("Popup_Yes"),
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
                SetMasterVersion();
            },
            TextGetter.Get("Popup_No"),
            (AlertDialog alert, AlertDialog.eButton which) => {
                alert.Dismiss();
            },
            null,
            null
        );
    }

    /**
    * @brief タイトルシーンのマスターバージョンを初期化する
    */
    private void SetMasterVersion()
    {
        MenuManager.OpenTapGuard(0.5f, false, null);
        NetworkAPI_DownloadSetUserMasterVersion api = new NetworkAPI_DownloadSetUserMasterVersion();
        // Sends 0 as the master version. On success the guard closes and PreLoad clears the cache,
        // with MoveSceneDownloadMenu as its completion callback.
        api.Run(0, this.OnSuccessSetMasterVersion, this.OnErrorAPI);
    }

    /**
    * @brief マスターバージョンの設定に成功した場合 
    * @param api APIクラス 
    */
    private void OnSuccessSetMasterVersion(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<PreLoad>.Instance.CacheClear(this.MoveSceneDownloadMenu);
    }

    /**
    * @brief API実行で通信異常が発生した場合
    * @param api API共通クラス
    */
    private void OnErrorAPI(NetworkAPI_Base api)
    {
        // Closes the tap guard, then shows the API error alert. Its button callback only dismisses
        // the alert. The dialog callback reads the popup data, does nothing when that data is null
        // or the left-button URL is empty, and otherwise hands the URL to
        // ScreenTransitionAppLayer.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert(
            api,
            (AlertDialog alert, AlertDialog.eButton which) =>
            {
                alert.Dismiss();
            },

            (Dialog d) =>
            {
                //取得したデータを解析してURL抽出
                PopupData popupData = api.GetPopupData(true);
                if (popupData == null)
                {
                    return;
                }
                string url = popupData.leftBtnUrl;
                if (!String.IsNullOrEmpty(url))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(url);
                }
            }
        );
    }

    /**
    * @brief ローディングメニュー画面に移行する
    */
    public void MoveSceneDownloadMenu()
    {
        // Closes the tap guard once more before moving forward to the DownloadMenu screen.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.DownloadMenu, true, true);
    }

    public void PointerUpSoundHandle() {
        TorokkoSound.PlaySelectSe();
    }
}
