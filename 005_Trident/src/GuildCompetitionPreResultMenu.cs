/*
 * Shows the guild competition history: the guild's badge, the class and name of three past
 * sessions, the best class reached, and counts of top-100 and S, A and B class finishes.
 * Initialize hides the result block, shows a loading indicator and requests the history under a
 * tap guard. The success callback stores the response and SetParam fills every field, scales the
 * block to the screen width and only then reveals it. On failure an API error alert is shown and
 * the block stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildCompetitionPreResultMenu : BaseBattleFrontSubMenu
{
    // Resultパーツ
    [SerializeField] private GuildRankIconComponent m_BadgeComponent;
    [SerializeField] private GuildRankIconComponent m_MaxClassBadge;
    [SerializeField] private GuildRankIconComponent m_FirstClassBadge;
    [SerializeField] private GuildRankIconComponent m_SecondClassBadge;
    [SerializeField] private GuildRankIconComponent m_ThirdClassBadge;
    [SerializeField] private Text m_txtFirstNoneData;
    [SerializeField] private Text m_txtSecondNoneData;
    [SerializeField] private Text m_txtThirdNoneData;
    [SerializeField] private Text m_txtFirstMode;                                 // キャンペーンの種類
    [SerializeField] private Text m_txtSecondMode;                                 // キャンペーンの種類
    [SerializeField] private Text m_txtThirdMode;                                 // キャンペーンの種類
    [SerializeField] private Text m_TopCountText;                             // Top100回数
    [SerializeField] private Text m_txtSRankCount;                               // Sランク到達回数
    [SerializeField] private Text m_txtARankCount;                               // Aランク到達回数
    [SerializeField] private Text m_txtBRankCount;                               // Bランク到達回数
    [SerializeField] private GameObject m_objPreInfo;
    [SerializeField] private Text m_txtInfo;                                       // 1位のチーム名
    [SerializeField] private Text m_txtPreInfoNone = null;
    [SerializeField] private AlphaSplitImage[] m_BattleResultImageBG;   // ランキングの範囲
    /// <summary>
    /// Shown while the history request is pending; the success callback hides it.
    /// </summary>
    [SerializeField] private GameObject m_Indicator;

    private BattleCampaignResultData m_ResultData;
    /// <summary>
    /// Response of the history request; SetParam reads only from this.
    /// </summary>
    private BattleRecordData m_RecordData;
    private const float CONST_DELTASIZE_X = 886f;        // このサイズ以下になると縮小する

    public override int HelpId { get { return eMenuHelp.MenuHelp10378; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_navi">BattleFrontTopMenu</param>
    /// <param name="_obj">_naviのデータ</param>
    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        // Everything that depends on the response starts hidden, so nothing partial is visible
        // before SetParam runs.
        m_objPreInfo.SetActive(false);
        m_txtFirstNoneData.gameObject.SetActive(false);
        m_txtSecondNoneData.gameObject.SetActive(false);
        m_txtThirdNoneData.gameObject.SetActive(false);

        m_Indicator.SetActive(true);
        m_ResultData = _obj as BattleCampaignResultData;
        GuildCompetitionHistoryApi();
    }

    /// <summary>
    /// 履歴情報取得API
    /// </summary>
    private void GuildCompetitionHistoryApi()
    {
        // Input is blocked until either callback closes the guard.
        MenuManager.OpenTapGuard(0f, false);

        NetworkAPI_GuildCompetitionHistory api = new NetworkAPI_GuildCompetitionHistory();
        api.Run(OnGuildCompetitionHistorySuccessCallback, OnGuildCompetitionHistoryErrorCallback);
    }

    /// <summary>
    /// 履歴情報取得API成功
    /// </summary>
    /// <param name="api"></param>
    private void OnGuildCompetitionHistorySuccessCallback(NetworkAPI_BaseType<BattleRecordData> api)
    {
        MenuManager.CloseTapGuard();
        m_Indicator.SetActive(false);
        // Must be stored before SetParam, which reads every value from this field.
        m_RecordData = api.Response;

        SetParam();
    }

    /// <summary>
    /// 履歴情報取得API失敗
    /// </summary>
    /// <param name="_api"></param>
    private void OnGuildCompetitionHistoryErrorCallback(NetworkAPI_BaseType<BattleRecordData> _api)
    {
        MenuManager.CloseTapGuard();
        // The OK button only dismisses the alert; any follow-up happens in the close callback
        // below.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<BattleRecordData>(_api, delegate (AlertDialog alert, AlertDialog.eButton which)
        {
           alert.Dismiss();
       },
       delegate (Dialog d)
       {
           // If the error's popup data carries a non-empty leftBtnUrl, closing the alert
           // transitions to that target; otherwise the menu stays as it is.
           PopupData popData = _api.GetPopupData();
           if (popData != null && !string.IsNullOrEmpty(popData.leftBtnUrl))
           {
               SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popData.leftBtnUrl);
           }
       });
    }

    /// <summary>
    /// 各種項目を設定する。
    /// </summary>
    private void SetParam()
    {
        // そんランク
        HistoryData GCHistoryData = m_RecordData.HistoryData;
        if (m_RecordData.BadgeClass == 0)
        {
            // そんランクを保持していないのでそもそも BadgeClass が 0 で返ってくる
            // なので存在フラグで見る必要はない。
            m_BadgeComponent.gameObject.SetActive(false);
        }
        else
        {
            m_BadgeComponent.Initialize((int)m_RecordData.BadgeClass, (int)m_RecordData.BadgeRanking);
            m_BadgeComponent.gameObject.SetActive(true);
        }

        // A class of 0 means no badge for that slot. The text then tells participation from
        // non-existence: a true exist flag selects "not participating", a false one selects "not
        // held". The same rule repeats for the second and third slots.
        if (GCHistoryData.FirstClass == 0)
        {
            // ClassがNoneでも参加フラグでの判定
            m_txtFirstNoneData.text = GCHistoryData.FirstExistFlag ? TextGetter.Get("BattleCampaign_PreInfo_Not_Participating") : TextGetter.Get("BattleCampaign_PreInfo_Not_Held");
            m_txtFirstNoneData.gameObject.SetActive(true);
            m_FirstClassBadge.gameObject.SetActive(false);
        }
        else
        {
            m_FirstClassBadge.Initialize((int)GCHistoryData.FirstClass, (int)GCHistoryData.FirstRanking);
            m_txtFirstNoneData.gameObject.SetActive(false);
            m_FirstClassBadge.gameObject.SetActive(true);
        }
        if (GCHistoryData.SecondClass == 0)
        {
            // ClassがNoneでも参加フラグでの判定
            m_txtSecondNoneData.text = GCHistoryData.SecondExistFlag ? TextGetter.Get("BattleCampaign_PreInfo_Not_Participating") : TextGetter.Get("BattleCampaign_PreInfo_Not_Held");
            m_txtSecondNoneData.gameObject.SetActive(true);
            m_SecondClassBadge.gameObject.SetActive(false);
        }
        else
        {
            m_SecondClassBadge.Initialize((int)GCHistoryData.SecondClass, (int)GCHistoryData.SecondRanking);
            m_txtSecondNoneData.gameObject.SetActive(false);
            m_SecondClassBadge.gameObject.SetActive(true);
        }
        if (GCHistoryData.ThirdClass == 0)
        {
            // ClassがNoneでも参加フラグでの判定
            m_txtThirdNoneData.text = GCHistoryData.ThirdExistFlag ? TextGetter.Get("BattleCampaign_PreInfo_Not_Participating") : TextGetter.Get("BattleCampaign_PreInfo_Not_Held");
            m_txtThirdNoneData.gameObject.SetActive(true);
            m_ThirdClassBadge.gameObject.SetActive(false);
        }
        else
        {
            m_ThirdClassBadge.Initialize((int)GCHistoryData.ThirdClass, (int)GCHistoryData.ThirdRanking);
            m_txtThirdNoneData.gameObject.SetActive(false);
            m_ThirdClassBadge.gameObject.SetActive(true);
        }

        // Session names are written whether or not a class exists for that slot.
        m_txtFirstMode.text = GCHistoryData.FirstName;
        m_txtSecondMode.text = GCHistoryData.SecondName;
        m_txtThirdMode.text = GCHistoryData.ThirdName;

        // MaxClass 0 hides the best-class badge, but MaxName below is still written to m_txtInfo.
        if (GCHistoryData.MaxClass == 0)
        {
            m_MaxClassBadge.gameObject.SetActive(false);
        }
        else
        {
            m_MaxClassBadge.Initialize((int)GCHistoryData.MaxClass, (int)GCHistoryData.MaxRanking);
            m_MaxClassBadge.gameObject.SetActive(true);
        }

        m_txtInfo.text = GCHistoryData.MaxName;
        m_TopCountText.text = GCHistoryData.Top100Count.ToString();
        m_txtSRankCount.text = GCHistoryData.SClassCount.ToString();
        m_txtARankCount.text = GCHistoryData.AClassCount.ToString();
        m_txtBRankCount.text = GCHistoryData.BClassCount.ToString();

        // 解像度に応じて拡縮
        ResolutionChange();

        // The block is revealed only after all fields are filled and scaled, so it never appears
        // with stale values or at the wrong size.
        m_txtPreInfoNone.gameObject.SetActive(false);
        m_objPreInfo.SetActive(true);


    }

    private void ResolutionChange()
    {
        var objRect = RectTransformExtension.GetRectTransform(m_objPreInfo);
        RectTransform rootRect = RectTransformExtension.GetRectTransform(this);
        // Same scaling rule as in the other menu: width / 886 capped at 1. For example, a width of
        // 443 gives 0.5.
        var scale = rootRect.rect.size.x / CONST_DELTASIZE_X;
        if (scale > 1.0f)
        {
            scale = 1.0f;
        }
        objRect.localScale = new Vector3(scale, scale, 1.0f);
    }
}
