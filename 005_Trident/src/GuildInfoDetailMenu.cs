/*
 * Shows one guild's details in a Unity UI panel and lets the player join, leave or dissolve the
 * guild, or change its settings. Init stores the guild data, member list, pending request count,
 * join state and callbacks, creates the icon resource once, then SetParam fills the widgets for
 * either the Info or the Recruit layout. Button handlers open confirmation alerts whose Yes
 * handlers start network requests; every request opens a 0.5 tap guard that its success and error
 * handlers close. Setting changes record the pending kind and value before the request, then
 * success applies the value to m_GuildData and error restores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildInfoDetailMenu : MonoBehaviour
{
    private const int CONST_GUILD_NAME_MAX_LENGTH = 8;
    private const int CONST_MESSAGE_MAX_LENGTH = 76;
    /// <summary>ギルドアイコンイメージ</summary>
    [SerializeField]
    private IconComponent m_GuildIcon = null;
    /// <summary> ギルド名テキスト </summary>
    [SerializeField]
    private Text m_GuildName = null;
    /// <summary> ギルドマスター名テキスト </summary>
    [SerializeField]
    private Text m_GuildMasterName = null;
    /// <summary> 昨日のランク種別テキスト </summary>
    [SerializeField]
    private Text m_YesterdayClassKind = null;
    /// <summary> 昨日の順位テキスト </summary>
    [SerializeField]
    private Text m_YesterdayRanking = null;
    /// <summary> 昨日のpointテキスト </summary>
    [SerializeField]
    private Text m_YesterdayPoint = null;
    /// <summary> 本日のランク種別テキスト </summary>
    [SerializeField]
    private Text m_TodayClassKind = null;
    /// <summary> 本日の順位テキスト </summary>
    [SerializeField]
    private Text m_TodayRanking = null;
    /// <summary> 本日のpointテキスト </summary>
    [SerializeField]
    private Text m_TodayPoint = null;
    /// <summary> 昨日のログイン人数 </summary>
    [SerializeField]
    private Text m_YesterdayLoginCount = null;
    /// <summary>ギルド加入/脱退テキスト</summary>
    [SerializeField]
    private Text m_GuildJoinText = null;
    /// <summary>ギルド脱退ボタン</summary>
    [SerializeField]
    private Button m_GuildEscape = null;
    /// <summary>ギルド加入ボタン</summary>
    [SerializeField]
    private Button m_GuildJoinBtn = null;
    /// <summary> 承認方法(自動)ボタン</summary>
    [SerializeField]
    private Button m_ApprovalAutoBtn;
    /// <summary> 承認方法(手動)ボタン</summary>
    [SerializeField]
    private Button m_ApprovalManualBtn;
    /// <summary> 設定ボタン </summary>
    [SerializeField]
    private Button m_GuildOptionsBtn;
    /// <summary> ランキング遷移矢印 </summary>
    [SerializeField]
    private Image m_Arrow = null;
    /// <summary> ギルド自動承認中アイコン</summary>
    [SerializeField]
    private Image m_ApprovalAutoImg;
    /// <summary> ギルド手動承認中アイコン</summary>
    [SerializeField]
    private Image m_ApprovalManualImg;
    /// <summary> メッセージ </summary>
    [SerializeField]
    private Text m_Message;
    /// <summary>申請のバッジ</summary>
    [SerializeField]
    private GameObject m_ObjRequestBadge;
    /// <summary>申請の数表示用テキスト</summary>
    [SerializeField]
    private Text m_TxtRequestBadge;
    /// <summary>ギルドランクアイコン</summary>
    [SerializeField]
    private GuildRankIconComponent m_GuildRankIcon = null;

    //ボタンの有効時
    /// <summary> 通常時の色 </summary>
    private Color m_EnableNormalColor = new Color(1f, 1f, 1f, 1f);
    /// <summary> 押下時の色 </summary>
    private Color m_EnableHighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
    /// <summary> ボタンの無効化時 </summary>
    private Color m_DisableNormalColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);


    /// <summary>表示タイプ</summary>
    private eInfoType m_Type = eInfoType.Info;

    /// <summary>ギルドデータ</summary>
    private GuildData m_GuildData = null;
    /// <summary>ギルドメンバーリスト</summary>
    private List<GuildMemberData> m_GuildMemberList = null;
    /// <summary>申請数</summary>
    private int m_RequestCount = 0;
    /// <summary>ギルド参加状態</summary>
    private eGuildJoinState m_eGuildJoinState = eGuildJoinState.REQUEST_KIND_VISIBLE;

    /// <summary>
    /// Set to true only inside the close callback of the successful-dissolution alert, read through
    /// IsDissolution, and cleared again by InitParam.
    /// </summary>
    private bool m_isDissolution = false;

    /// <summary>初期化時パラメータ受け取り用コールバック</summary>
    private Action<GuildData, List<GuildMemberData>, int> m_DataUpdateCallback = null;
    /// <summary>ギルドアイコンリソース</summary>
    private IconResource m_GuildIconResource = null;
    /// <summary>ギルド名変更などの設定変更時の種別 </summary>
    private eSettingChangeKind m_eSettingKind = eSettingChangeKind.None;
    /// <summary>変更するギルド名</summary>
    private string m_strChangeGuildName = null;
    /// <summary>変更するギルド再加入承認種別</summary>
    private eApprovalKind m_eChangeApprovalKind = eApprovalKind.Auto;
    /// <summary>変更するギルドアイコンID</summary>
    private uint m_unChangeIconId = 0;
    /// <summary>脱退成功時に呼ばれるコールバック</summary>
    private Action m_LeaveCallback;


    /// <summary>ギルド加入/脱退時の状態</summary>
    public enum eGuildJoinState
    {
        /// <summary>加入/脱退ボタン表示</summary>
        REQUEST_KIND_VISIBLE = 1,
        /// <summary>加入申請中(脱退ボタンのみ表示)</summary>
        REQUEST_KIND_VISIBLE_APPLYING = 2,
        /// <summary>加入/脱退ボタン非表示</summary>
        REQUEST_KIND_INVISIBLE = 3
    }

    /// <summary>表示タイプ</summary>
    public enum eInfoType
    {
        /// <summary>
        /// Info shows today's class kind, ranking, points and the guild description; Recruit
        /// instead shows yesterday's login count, the approval buttons and the guild profile.
        /// </summary>
        Info,
        Recruit
    }

    /// <summary>
    /// Records which setting request is in flight, so the shared OnSuccessGuildSetting and
    /// OnErrorSttingApi handlers know which value to apply or restore. Only one kind is held at a
    /// time, so a second request sent before the first returns overwrites it.
    /// </summary>
    private enum eSettingChangeKind
    {
        None = 0,
        GuildName,
        Description,
        Profile,
        ApprovalKind,
        IconId,
    }

    private void Awake()
    {

    }

    /// <summary>
    /// 終了時
    /// </summary>
    private void OnDestroy()
    {
        // The icon resource exists only after Init has run, so a component destroyed before Init
        // skips the release.
        if (m_GuildIconResource != null)
        {
            m_GuildIconResource.Release();
        }
    }

    /// <summary>
    /// 変数初期化
    /// </summary>
    public void InitParam()
    {
        // Reuses the destroy path to release the icon resource, then clears the dissolution flag
        // so IsDissolution reports false until another dissolution succeeds.
        OnDestroy();
        m_isDissolution = false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_guildData">ギルドデータ</param>
    /// <param name="_guildMemberList">ギルドのメンバーのリスト</param>
    /// <param name="_requestCount">未承認の申請数</param>
    /// <param name="_type">表示タイプ</param>
    /// <param name="_guildJoinState">ギルド加入状態（加入/脱退用）</param>
    /// <param name="_dataUpdateCallback">メンバーデータ変更時用コールバック</param>
    /// <param name="_onLeaveCallback">脱退成功時呼ばれるコールバック</param>
    public void Init(GuildData _guildData, List<GuildMemberData> _guildMemberList, int _requestCount, eInfoType _type, eGuildJoinState _guildJoinState, Action<GuildData, List<GuildMemberData>, int> _dataUpdateCallback, Action _onLeaveCallback)
    {
        // All state is stored before SetParam runs, because SetParam and the handlers it sets up
        // read these fields rather than the parameters.
        m_DataUpdateCallback = _dataUpdateCallback;
        m_Type = _type;

        m_GuildData = _guildData;
        m_GuildMemberList = _guildMemberList;
        m_RequestCount = _requestCount;
        m_eGuildJoinState = _guildJoinState;

        m_LeaveCallback = _onLeaveCallback;

        // The resource is created only when none is held, so repeated Init calls on the same
        // component keep a single instance. SetGuildIcon is handed to it as a callback, and
        // SetGuildIcon in turn passes the resource's LoadAtlas to the icon component.
        if (m_GuildIconResource == null)
        {
            m_GuildIconResource = new IconResource(eAssetType.GuildIcon, SingletonMonoBehaviour<TorokkoManager>.Instance, SetGuildIcon, null, gameObject);
        }

        // Must come after the icon resource exists, because SetParam calls SetGuildIcon, which
        // dereferences m_GuildIconResource.LoadAtlas.
        SetParam();
    }

    /// <summary>
    /// パラメータを更新
    /// </summary>
    /// <param name="_guildData">ギルドデータ</param>
    /// <param name="_guildMemberList">ギルドのメンバーのリスト</param>
    /// <param name="_requestCount">未承認の申請数</param>
    public void SetViewParamUpdate(GuildData _guildData, List<GuildMemberData> _guildMemberList, int _requestCount)
    {
        // Only the stored data is replaced here; this panel's texts are not redrawn, and the new
        // values show up in later handlers and in popups opened afterwards.
        m_GuildData = _guildData;
        m_GuildMemberList = _guildMemberList;
        m_RequestCount = _requestCount;
        // The option view reference is non-null only while the settings popup is open, since its
        // close callback clears it, so updates are forwarded only to a live popup.
        if (m_GuildOptionView != null)
        {
            m_GuildOptionView.SetParamUpdate(_guildData, _guildMemberList, _requestCount);
        }
    }

    /// <summary>
    /// パラメータを設定
    /// </summary>
    private void SetParam()
    {
        if (m_GuildName != null)
        {
            m_GuildName.text = m_GuildData.GuildName;
        }
        if (m_GuildMasterName != null)
        {
            m_GuildMasterName.text = m_GuildData.MasterUserName;
        }

        // The class kind is narrowed to a byte before it is passed along with the ranking,
        // matching how the class kind text is written below.
        m_GuildRankIcon.Initialize((byte)m_GuildData.ClassKind, m_GuildData.Ranking, false, false, false, true);

        // The join button state is applied before the layout switch, so it holds for both Info and
        // Recruit.
        SetGuildJoinBtn(m_eGuildJoinState);

        switch (m_Type)
        {
            case eInfoType.Info:
                //順位
                if (m_TodayClassKind != null)
                {
                    m_TodayClassKind.gameObject.SetActive(true);
                }
                if (m_TodayRanking != null)
                {
                    m_TodayRanking.gameObject.SetActive(true);
                }
                if (m_TodayClassKind != null)
                {
                    // Concatenating the byte with an empty string writes the numeric class kind
                    // rather than the enum member name.
                    m_TodayClassKind.text = (byte)m_GuildData.ClassKind + "";
                }
                if (m_TodayRanking != null)
                {
                    m_TodayRanking.text = m_GuildData.Ranking.ToString();
                }

                //今日の獲得点数
                if (m_TodayPoint != null)
                {
                    m_TodayPoint.text = m_GuildData.Point.ToString();
                }

                if (m_YesterdayLoginCount != null)
                {
                    m_YesterdayLoginCount.gameObject.SetActive(false);
                }

                //メッセージ
                if (m_Message != null)
                {
                    m_Message.text = m_GuildData.Description;
                }

                SetGuildIcon();

                // Ownership is decided by comparing the player's user id with the master user id.
                // The master gets the settings button and the request badge. Any other player sees
                // the leave button only when the player's own guild id equals this guild's id.
                if (SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId == m_GuildData.MasterUserId)
                {
                    //ギルド設定ボタンの表示設定
                    m_GuildOptionsBtn.gameObject.SetActive(true);

                    //リクエスト数表示の設定
                    SetRequestBadge();
                }
                else
                {
                    //ギルド脱退ボタンの表示
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.GuildId == m_GuildData.GuildId)
                    {
                        if (m_GuildEscape != null)
                        {
                            m_GuildEscape.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (m_GuildEscape != null)
                        {
                            m_GuildEscape.gameObject.SetActive(false);
                        }
                    }

                    //ギルド設定ボタンの表示設定
                    if (m_GuildOptionsBtn != null)
                    {
                        m_GuildOptionsBtn.gameObject.SetActive(false);
                    }
                }

                //承認種別ボタンの表示設定
                if (m_ApprovalAutoBtn != null)
                {
                    m_ApprovalAutoBtn.gameObject.SetActive(false);
                }
                if (m_ApprovalManualBtn != null)
                {
                    m_ApprovalManualBtn.gameObject.SetActive(false);
                }
                break;
            // In this branch the serialized fields are used without null checks, so every widget
            // referenced here must be assigned for a Recruit view.
            case eInfoType.Recruit:
                m_TodayClassKind.gameObject.SetActive(false);
                m_TodayRanking.gameObject.SetActive(false);

                m_YesterdayLoginCount.gameObject.SetActive(true);
                // The localized format string receives yesterday's login count as its first
                // argument.
                m_YesterdayLoginCount.text = string.Format(TextGetter.Get("Guild_YesterdayLoginCount"), m_GuildData.GetYesterDayLoginCount());
                m_GuildEscape.gameObject.SetActive(false);
                m_ApprovalAutoBtn.gameObject.SetActive(true);
                m_ApprovalManualBtn.gameObject.SetActive(true);
                m_GuildOptionsBtn.gameObject.SetActive(false);

                //メッセージ
                if (m_GuildData != null)
                {
                    m_Message.text = m_GuildData.Profile;
                }

                SetGuildIcon();

                if (SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId == m_GuildData.MasterUserId)
                {
                    // Each approval button is clickable only when it would switch to the other
                    // mode. With Auto active, the auto button is disabled and the manual button is
                    // enabled, and the reverse holds for Manual.
                    m_ApprovalAutoBtn.interactable = m_GuildData.ApprovalKind == eApprovalKind.Manual;
                    m_ApprovalManualBtn.interactable = m_GuildData.ApprovalKind == eApprovalKind.Auto;
                    m_Message.enabled = true;
                }
                else
                {
                    // For non-masters, the Button components themselves are disabled rather than
                    // just made non-interactable, and the current mode is shown by tinting its
                    // image white while the other mode gets a half-transparent gray (200, 200,
                    // 200, alpha 128).
                    m_ApprovalAutoBtn.enabled = false;
                    m_ApprovalManualBtn.enabled = false;

                    Color32 gray = new Color32(200, 200, 200, 128);
                    //色を入れて変更
                    if (m_GuildData.ApprovalKind == eApprovalKind.Auto)
                    {
                        m_ApprovalAutoImg.color = UtilColor.White;
                        m_ApprovalManualImg.color = gray;
                    }
                    else
                    {
                        m_ApprovalAutoImg.color = gray;
                        m_ApprovalManualImg.color = UtilColor.White;
                    }
                    // The message Text component renders the profile only for the master, since it
                    // is disabled here and enabled in the master branch.
                    m_Message.enabled = false;
                }

                // Only the Recruit layout hides the ranking arrow; the Info layout leaves its
                // active state unchanged.
                m_Arrow.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// リクエスト数表示の設定
    /// </summary>
    private void SetRequestBadge()
    {
        // The badge appears only for a positive count. Zero or a negative count hides it and
        // leaves the old text in place, so a count of 3 shows "3" while 0 shows nothing.
        if (m_RequestCount > 0)
        {
            m_TxtRequestBadge.text = m_RequestCount.ToString();
            m_ObjRequestBadge.SetActive(true);
        }
        else
        {
            m_ObjRequestBadge.SetActive(false);
        }
    }

    /// <summary>
    /// 加入/脱退ボタンの表示を設定
    /// </summary>
    /// <param name="state">ギルド加入状態</param>
    private void SetGuildJoinBtn(eGuildJoinState state)
    {
        // REQUEST_KIND_INVISIBLE hides the button.
        switch (state)
        {
            // The button is shown and clickable, and its label depends on whether the guild
            // accepts members automatically or needs manual approval.
            case eGuildJoinState.REQUEST_KIND_VISIBLE:
                m_GuildJoinBtn.gameObject.SetActive(true);
                m_GuildJoinBtn.interactable = true;

                //自由に加入出来るか（AUTO)
                if (m_GuildData.ApprovalKind == eApprovalKind.Auto)
                {
                    m_GuildJoinText.text = TextGetter.Get("Guild_Join_AutoJoin_Btn");
                }
                else
                {
                    m_GuildJoinText.text = TextGetter.Get("Guild_Join_ManualJoin_Btn");
                }
                break;
            // While an application is pending, the button stays visible but cannot be pressed, so
            // the same guild cannot be applied to twice from this panel.
            case eGuildJoinState.REQUEST_KIND_VISIBLE_APPLYING:     //加入申請中
                m_GuildJoinBtn.gameObject.SetActive(true);

                m_GuildJoinBtn.interactable = false;
                m_GuildJoinText.text = TextGetter.Get("Guild_Join_ManualJoinApplying_Btn");
                
                break;
            case eGuildJoinState.REQUEST_KIND_INVISIBLE:
                m_GuildJoinBtn.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// ギルド加入申請Api呼び出し処理
    /// </summary>
    private void GuildRequestApi()
    {
        // Blocks taps while the request runs; both OnGuildRequestSuccessApi and OnErrorApi close
        // the guard.
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_GuildRequest api = new NetworkAPI_GuildRequest();
        // Only the join request carries the displayed guild's id; the leave and dissolve requests
        // below are sent with no guild id.
        api.Run(m_GuildData.GuildId, OnGuildRequestSuccessApi, OnErrorApi);
    }

    /// <summary>
    /// ギルド脱退Api呼び出し処理
    /// </summary>
    private void GuildLeaveApi()
    {
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_GuildLeave api = new NetworkAPI_GuildLeave();
        api.Run(OnGuildLeaveSuccessApi, OnErrorApi);
    }

    /// <summary>
    /// ギルド解散Api呼び出し処理
    /// </summary>
    private void GuildDissolutionApi()
    {
        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_GuildDissolution api = new NetworkAPI_GuildDissolution();
        api.Run(OnGuildDissoulutionSuccessApi, OnErrorApi);
    }

    /// <summary>
    /// 設定変更Api呼び出し処理
    /// </summary>
    /// <param name="_settingKind">設定変更種別</param>
    /// <param name="_guildName">ギルド名</param>
    /// <param name="_guildDescription">ギルド説明文</param>
    /// <param name="_guildProfile">ギルド説明文</param>
    /// <param name="_approvalKind">ギルド加入承認種別</param>
    /// <param name="_iconId">ギルドアイコンID</param>
    private void OnGuildSettingApi(eSettingChangeKind _settingKind,
        string _guildName = null,
        string _guildDescription = null,
        string _guildProfile = null,
        int _approvalKind = -1,
        int _iconId = -1)
    {
        // Stored before the request starts so the success or error handler can tell which pending
        // value belongs to this call.
        m_eSettingKind = _settingKind;

        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_GuildSetting api = new NetworkAPI_GuildSetting();
        // Each caller fills in only the argument for its own kind, and the rest keep their null or
        // -1 defaults.
        api.Run(OnSuccessGuildSetting, OnErrorSttingApi,
            _guildName,
            _guildDescription,
            _guildProfile,
            _approvalKind,
            _iconId);
    }

    /// <summary>
    /// ギルド加入申請成功時
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnGuildRequestSuccessApi(NetworkAPI_Base _baseApi)
    {
        // The success text depends on the approval kind, because an automatic guild admits the
        // player at once while a manual guild only records the application.
        MenuManager.CloseTapGuard();

        //自由に加入出来るか（AUTO)
        if (m_GuildData.ApprovalKind == eApprovalKind.Auto)
        {
            //加入完了表紙
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
                string.Format(TextGetter.Get("Guild_Join_AutoJoinPopup_SuccessMessage"), m_GuildData.GuildName),
                TextGetter.Get("Popup_Ok"),
                (alert, which) => {
                    alert.Dismiss();
                }, (d) =>
                {
                    // The join button changes in the alert's second callback rather than in the OK
                    // handler. Auto-join hides the button, because the player is now a member.
                    var resultDict = _baseApi.responce.GetResult();
                    SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_INVISIBLE);

                    bool entryFlag = DataGetter.GetDictDataIntZ(resultDict, "entryFlag") == 1 ? true : false;
                });
        }
        else
        {
            //加入手動承認リクエスト送信済み
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
                string.Format(TextGetter.Get("Guild_Join_ManualJoinPopup_SuccessMessage"), m_GuildData.GuildName),
                        TextGetter.Get("Popup_Ok"),
                (alert, which) =>
                {
                    alert.Dismiss();
                }, (d) =>
                {
                    var resultDict = _baseApi.responce.GetResult();
                    // For a manual guild, the button switches to the disabled applying state
                    // instead of being hidden.
                    SetGuildJoinBtn(eGuildJoinState.REQUEST_KIND_VISIBLE_APPLYING);
                    bool entryFlag = DataGetter.GetDictDataIntZ(resultDict, "entryFlag") == 1 ? true : false;
                });
        }
    }
    
    /// <summary>
    /// ギルド脱退成功時
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnGuildLeaveSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        // The leave callback is optional and runs before the confirmation alert is shown.
        if (m_LeaveCallback != null)
        {
            m_LeaveCallback();
        }

        //脱退完了ポップアップ
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Leave_Popup_Title"), string.Format(TextGetter.Get("Guild_Leave_Popup_SuccessMessage"), m_GuildData.GuildName),
               TextGetter.Get("Popup_Ok"),
            (alert, which) =>
            {
                alert.Dismiss();
            }, (d) =>
            {
                // Guild chat is cleared before returning to the main menu, so the left guild's
                // messages are not kept.
                SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().Clear(BaseChatMenu.eChatKind.Guild);

                //このままだと脱退した奴が見えるので前の画面に戻す
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.MainMenu, true);
            });
    }

    /// <summary>
    /// ギルド解散成功時
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnGuildDissoulutionSuccessApi(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        //解散完了ポップアップ
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Dissolution_Popup_Title"), string.Format(TextGetter.Get("Guild_Dissolution_Popup_SuccessMessage"), m_GuildData.GuildName),
               TextGetter.Get("Popup_Ok"),
            (alert, which) =>
            {
                alert.Dismiss();
            }, (d) =>
            {
                // The flag is set before the screen transition, so code reading IsDissolution
                // during or after the transition sees that the guild is gone.
                m_isDissolution = true;
                SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().Clear(BaseChatMenu.eChatKind.Guild);

                //このままだと脱退した奴が見えるので前の画面に戻す
                SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack((int)eScreenId.MainMenu, true);
            });
    }

    /// <summary>
    /// 設定変更成功時
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnSuccessGuildSetting(NetworkAPI_Base _baseApi)
    {
        MenuManager.CloseTapGuard();

        // Applies the pending value that was saved before the request, which keeps m_GuildData in
        // step with the server only after the server accepts the change.
        switch (m_eSettingKind)
        {
            case eSettingChangeKind.GuildName:
                // The new name comes from m_strChangeGuildName, which KeyboardCallback sets before
                // sending the request.
                m_GuildData.ChangeGuildName(m_strChangeGuildName);
                m_GuildName.text = m_GuildData.GuildName;
                break;
            case eSettingChangeKind.Description:
                // Description and profile take their new value from the message text currently
                // shown, so that text must hold the edited value when the request is sent.
                m_GuildData.ChangeDescription(m_Message.text);
                break;
            case eSettingChangeKind.Profile:
                m_GuildData.ChangeProfile(m_Message.text);
                break;
            case eSettingChangeKind.ApprovalKind:
                m_GuildData.ChangeApprovalKind(m_eChangeApprovalKind);
                // Same mapping as in SetParam: after a switch to Manual, only the auto button
                // becomes clickable.
                m_ApprovalAutoBtn.interactable = m_GuildData.ApprovalKind == eApprovalKind.Manual;
                m_ApprovalManualBtn.interactable = m_GuildData.ApprovalKind == eApprovalKind.Auto;
                break;
            case eSettingChangeKind.IconId:
                // After the icon id is stored, the icon is redrawn and the icon picker is closed,
                // so the picker closes only on success.
                m_GuildData.ChangeIconId(m_unChangeIconId);
                SetGuildIcon();
                MenuManager.ClosePopup<GuildIconListView>(null);
                break;
        }
        // Cleared so that a later response is not read as belonging to this setting change.
        m_eSettingKind = eSettingChangeKind.None;
    }

    /// <summary>
    /// APIの結果がエラー時
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnErrorApi(NetworkAPI_Base _baseApi)
    {
        // Shared by every request started here, so it closes the tap guard before showing the
        // error.
        MenuManager.CloseTapGuard();

        String leftName = String.Empty;
        // The button label comes from the response's popup data when it names a non-empty left
        // button, and otherwise falls back to the localized OK text.
        if (_baseApi != null && _baseApi.GetPopupData(true) != null && !String.IsNullOrEmpty(_baseApi.GetPopupData(true).leftBtnName))
        {
            leftName = _baseApi.GetPopupData(true).leftBtnName;
        }
        else
        {
            leftName = TextGetter.Get("Popup_Ok");
        }

        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), _baseApi.GetResCodeMsg(), leftName,
            (_alert, _which) => {
                _alert.Dismiss();
            },
            null);
    }

    /// <summary>
    /// 設定変更エラー時に変更内容を元に戻す
    /// </summary>
    /// <param name="_baseApi"></param>
    private void OnErrorSttingApi(NetworkAPI_Base _baseApi)
    {
        // The error is shown first, and the pending value is then rolled back to what m_GuildData
        // still holds, because the success handler never ran.
        OnErrorApi(_baseApi);
        switch (m_eSettingKind)
        {
            case eSettingChangeKind.GuildName:
                // Only the pending field is reset for the name, since the name label is redrawn in
                // the success handler alone.
                m_strChangeGuildName = m_GuildData.GuildName;
                break;
            case eSettingChangeKind.Description:
                // For description and profile, the displayed message text is the pending value, so
                // the text is rewritten from the stored data.
                m_Message.text = m_GuildData.Description;
                break;
            case eSettingChangeKind.Profile:
                m_Message.text = m_GuildData.Profile;
                break;
            case eSettingChangeKind.ApprovalKind:
                m_eChangeApprovalKind = m_GuildData.ApprovalKind;
                break;
            case eSettingChangeKind.IconId:
                m_unChangeIconId = m_GuildData.IconId;
                break;
        }
        // Reset in the same way as after success, so the next setting request starts with a clean
        // kind.
        m_eSettingKind = eSettingChangeKind.None;
    }

    /// <summary>
    /// コールバック
    /// </summary>
    /// <param name="keyboardInfo"></param>
    private void KeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
    {
        // Empty input is ignored, so closing the keyboard without typing sends nothing.
        if (string.IsNullOrEmpty(keyboardInfo.text))
        {
            return;
        }
        // The cleaned text is written back into keyboardInfo, and if cleaning leaves nothing, no
        // name change is sent.
        keyboardInfo.text = TorokkoUtil.GetRemoveSpace(TorokkoUtil.GetRemoveEnvironmentChar(keyboardInfo.text));
        if (!string.IsNullOrEmpty(keyboardInfo.text))
        {
            // The pending name is stored before the request, because OnSuccessGuildSetting reads
            // it to update m_GuildData and the label.
            m_strChangeGuildName = keyboardInfo.text;
            OnGuildSettingApi(eSettingChangeKind.GuildName, keyboardInfo.text);
        }
    }

    /// <summary>
    /// リストアイテムタップ時
    /// </summary>
    /// <param name="param"></param>
    private void OnTapListItem(System.Object param)
    {
        // The tapped item is expected to be a GuildInfoListItem, and its guild id opens the
        // recruit popup.
        GuildInfoListItem _listItem = param as GuildInfoListItem;

        MenuManager.OpenPopup<GuildRecruitView>((v)=>
        {
            v.Initialize(_listItem.GetGuildListData().GuildId, ()=>
            {
                // The recruit popup's callback only leaves a "GuildInfoInit" transfer flag set to
                // true for the scene controller.
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("GuildInfoInit", true);
            });
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null);
    }

    /// <summary>
    /// リストアイテム長押し
    /// </summary>
    /// <param name="param"></param>
    private void OnLongTapListItem(System.Object param)
    {
    }


    /// <summary>
    /// ギルドアイコンタップ時
    /// </summary>
    private void OnTapGuildIcon()
    {
        // Only wired up for the guild master by SetGuildIcon. The chosen id is stored as the
        // pending value and sent at once, and the picker stays open when the request fails.
        MenuManager.OpenPopup<GuildIconListView>((view)=> {
            view.Initialize((id)=> {
                m_unChangeIconId = id;

                OnGuildSettingApi(eSettingChangeKind.IconId, null, null, null, -1, (int)m_unChangeIconId);
            });

        }, null);
    }

    /// <summary>
    /// ギルド脱退ボタン押下時
    /// </summary>
    public void OnClickEscape()
    {
        // A master cannot simply leave. With more than one member, only an explanatory alert opens
        // and nothing is sent. With a member count of 1, or of 0, the master is offered
        // dissolution instead.
        if (m_GuildData.MasterUserId == SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId)
        {
            if (m_GuildMemberList.Count > 1)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Leave_Popup_Title"),
                    TextGetter.Get("Guild_Leave_Popup_MasterMessage"),
                    TextGetter.Get("Popup_Ok"),
                   (alert, which) =>
                   {
                       alert.Dismiss();
                   },
                   null);
            }
            else
            {
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Dissolution_Popup_Title"),
                    string.Format(TextGetter.Get("Guild_Dissolution_Popup_Message"), m_GuildData.GuildName),
                    TextGetter.Get("Popup_Yes"),
                   (alert, which) =>
                   {
                       alert.Dismiss();

                       GuildDissolutionApi();
                   },
                   TextGetter.Get("Popup_No"),
                   (alert, which) =>
                   {
                       alert.Dismiss();
                   },
                   null,
                   null);
            }
        }
        else
        {
            // A non-master confirms before GuildLeaveApi runs, and nothing is sent on No.
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Leave_Popup_Title"),
                string.Format(TextGetter.Get("Guild_Leave_Popup_Message"), m_GuildData.GuildName),
                TextGetter.Get("Popup_Yes"),
               (alert, which) =>
               {
                   alert.Dismiss();

                   GuildLeaveApi();
               },
               TextGetter.Get("Popup_No"),
               (alert, which) =>
               {
                   alert.Dismiss();
               },
               null,
               null);
        }
    }

    /// <summary>
    /// ギルド解散ボタン押下時
    /// </summary>
    public void OnClickDissoulution()
    {
        // Asks for the same confirmation that OnClickEscape shows to a master who is the only
        // member, then sends the dissolve request.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Dissolution_Popup_Title"),
            string.Format(TextGetter.Get("Guild_Dissolution_Popup_Message"), m_GuildData.GuildName),
            TextGetter.Get("Popup_Yes"),
           (alert, which) =>
           {
               alert.Dismiss();

               GuildDissolutionApi();
           },
           TextGetter.Get("Popup_No"),
           (alert, which) =>
           {
               alert.Dismiss();
           },
           null,
           null);
    }

    /// <summary>
    /// 自動承認　ボタン
    /// </summary>
    public void OnClickApprovalAuto()
    {
        // The pending kind is stored for the success and error handlers, and the code pairs Auto
        // with the integer 1 sent to the server.
        m_eChangeApprovalKind = eApprovalKind.Auto;
        OnGuildSettingApi(eSettingChangeKind.ApprovalKind, null, null, null, 1);
    }

    /// <summary>
    /// 手動承認　ボタン
    /// </summary>
    public void OnClickApprovalManual()
    {
        // Pairs Manual with the integer 2, mirroring OnClickApprovalAuto.
        m_eChangeApprovalKind = eApprovalKind.Manual;
        OnGuildSettingApi(eSettingChangeKind.ApprovalKind, null, null, null, 2);
    }

    /// <summary>
    /// ギルド加入ボタン押下時
    /// </summary>
    public void OnClickGuildJoin()
    {
        // Only the confirmation text differs by approval kind; both Yes paths send the same join
        // request, and the response handler then branches on the kind again.
        if (m_GuildData.ApprovalKind == eApprovalKind.Auto)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
                string.Format(TextGetter.Get("Guild_Join_AutoJoinPopup_Message"), m_GuildData.GuildName),
                TextGetter.Get("Popup_Yes"),
               (alert, which) =>
               {
                   alert.Dismiss();

                   GuildRequestApi();
               },
               TextGetter.Get("Popup_No"),
               (alert, which) =>
               {
                   alert.Dismiss();
               },
               null,
               null);
        }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Guild_Join_Popup_Title"),
                string.Format(TextGetter.Get("Guild_Join_ManualJoinPopup_Message"), m_GuildData.GuildName),
                TextGetter.Get("Popup_Yes"),
               (alert, which) =>
               {
                   alert.Dismiss();

                   GuildRequestApi();
               },
               TextGetter.Get("Popup_No"),
               (alert, which) =>
               {
                   alert.Dismiss();
               },
               null,
               null);
        }
    }

    /// <summary>
    /// ギルドランキング詳細閲覧画面へ遷移
    /// </summary>
    public void OnClickRanking()
    {
        // When the ranking popup closes, the data update callback runs with no null check, so Init
        // must have been given a non-null callback before this is used.
        MenuManager.OpenPopup<GuildViewRanking>((view) =>
        {
            view.Ininitialize(m_GuildData);
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (d =>
        {
            m_DataUpdateCallback(m_GuildData, m_GuildMemberList, m_RequestCount);
        }), null);
    }

    /// <summary>
    /// Holds the open settings popup so that SetViewParamUpdate can forward new data to it; it is
    /// null whenever the popup is closed.
    /// </summary>
    private GuildOptionView m_GuildOptionView = null;

    /// <summary>
    /// ギルド設定へ遷移
    /// </summary>
    public void OnClickGuildOption()
    {
        // The settings popup receives the same data update callback, and its close callback clears
        // the stored reference.
        m_GuildOptionView = MenuManager.OpenPopup<GuildOptionView>((view) =>
        {
            view.Initialize(m_GuildData, m_GuildMemberList, m_RequestCount, m_DataUpdateCallback);
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, (d =>
        {
            m_GuildOptionView = null;
        }), null);
    }

    /// <summary>
    /// ギルド解散して自分が居なくなったかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsDissolution()
    {
        return m_isDissolution;
    }

    /// <summary>
    /// Looks up the icon name by the guild's icon id. The master gets a tap handler that opens the
    /// icon picker, while other players get an icon with no handler. The method is called from
    /// SetParam and after a successful icon change, and it needs m_GuildIconResource to exist.
    /// </summary>
    private void SetGuildIcon()
    {
        string iconName = MasterGuildIcons.GetIconName(m_GuildData.IconId);

        //ギルドマスター
        if (SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId == m_GuildData.MasterUserId)
        {
            m_GuildIcon.Initialize(iconName, MasterGuildIcons.GetAtlasName(), m_GuildIconResource.LoadAtlas, () => { OnTapGuildIcon(); });
        }
        else
        {
            m_GuildIcon.Initialize(iconName, MasterGuildIcons.GetAtlasName(), false, m_GuildIconResource.LoadAtlas, null);
        }
    }
}
