/*
 * Requests the player's battle campaign challenge history and shows it through a list component,
 * or shows an empty-state message when no entries come back. Initialize starts the request and
 * scales the row parent to the window width. The success callback copies the entries into m_List
 * and then either initializes or refreshes the list component. A tap guard opened before the
 * request is closed by WaitAnimation once the animation flags clear, or closed at once when the
 * reply finds the menu inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// BattleCampaign対戦履歴
/// </summary>
public class BattleCampaignHistoryMenu : BaseBattleFrontSubMenu {
    /// <summary>
    /// 一行あたりの間隔を保つデルタサイズのX
    /// </summary>
    private const float CONST_DELTASIZE_X = 886.0f;

    /// <summary>
    /// BattleResultIconファイル名
    /// </summary>
    private readonly string[] strBattleResultIconName =
    {
        "BC_resultIcon_01", // [BC]勝利
        "BC_resultIcon_02", // [BC]引分
        "BC_resultIcon_03", // [BC]挑戦失敗
        "BC_resultIcon_05", // [BC]防衛成功
        "BC_resultIcon_04", // [BC]敗北
        "BC_resultIcon_06", // [BC]防衛失敗
        "BC_resultIcon_07", // [BC]不戦勝
        "BC_resultIcon_08", // [BC]不戦敗
    };

    // [履歴]コンポーネント------------
    [SerializeField]
    private GameObject m_objParent;

    /// <summary>
    /// ResolutionChange gives this background the inverse of the row scale on the X axis only.
    /// </summary>
    [SerializeField]
    private GameObject m_ItemBG;        // itemサイズに調整するための背景

    /// <summary>
    /// [m_ScrollPrefab]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private RectTransform m_ScrollPrefab;           // スクロールコンテナ

    /// <summary>
    /// [m_ObjListNone]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objListNone;              // リストが無い場合に表示

    /// <summary>
    /// [m_ObjListExist]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objListExist;             // リストが無い場合に非表示

    /// <summary>
    /// [m_TxtListNone]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private Text m_txtListNone;                      // リストが無い場合のテキスト

    /// <summary>
    /// [m_Indicator]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objIndicator;              // Indicator

    /// <summary>
    /// 挑戦対象リストコンポーネント
    /// </summary>
    [SerializeField]
    private BattleCampaignChallengeHistoryListComponent m_ListComponent = null;

    /// <summary>
    /// アイテムのサイズに適用する矩形サイズ
    /// </summary>
    [SerializeField]
    private RectTransform m_ItemRect;
    // ----------------------------------------------

    /// <summary>
    /// BattleCampaignの情報
    /// </summary>
    private BattleCampaignData m_BattleCampaignData = null;

    /// <summary>
    /// [履歴]対戦履歴データ
    /// </summary>
    private List<ChallengeHistoryBattleCampaignData> m_ChallengeHistoryList;

    /// <summary>
    /// ウィンドウのサイズ比率
    /// </summary>
    private float m_Size;

    /// <summary>
    /// API接続チェック
    /// </summary>
    private bool m_isConnect = false;

    /// <summary>
    /// 表示する対戦履歴リスト
    /// </summary>
    private List<ChallengeHistoryBattleCampaignData> m_List = new List<ChallengeHistoryBattleCampaignData>();

    /// <summary>
    /// リスト作成済みフラグ
    /// </summary>
    private bool m_isCreate = false;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        // A non-BattleCampaignData argument leaves this field null; nothing shown here reads it
        // afterwards.
        m_BattleCampaignData = _obj as BattleCampaignData;

        // Loading is shown by the list component's own indicator, and the menu's separate
        // indicator object is hidden right after the request is sent.
        m_ListComponent.ShowIndicator();

        BattleCampaignHistoryInfo_API();
        m_objIndicator.gameObject.SetActive(false);

        ResolutionChange();
    }

    /// <summary>
    /// 画面サイズ解像度切り替え
    /// </summary>
    private void ResolutionChange()
    {
        RectTransform scaleObj = m_objParent.GetRectTransform();
        RectTransform bgObj = m_ItemBG.GetRectTransform();
        RectTransform rt = this.GetRectTransform();
        // For example, a 664.5-wide menu gives 0.75: the parent is scaled to 0.75, the
        // background's X scale becomes about 1.333, and rows are 120 high. A menu 886 wide or
        // wider stays at scale 1.
        float size = rt.rect.size.x / CONST_DELTASIZE_X;
        if (size > 1f)
        {
            size = 1f;
        }

        scaleObj.localScale = new Vector3(size, size, 1);
        bgObj.localScale = new Vector3(1.0f / size, 1.0f, 1.0f);

        //// 行のサイズ
        m_ItemRect.SetHeight(160 * size);
    }

    /// <summary>
    /// バトルキャンペーン対戦履歴情報API
    /// </summary>
    private void BattleCampaignHistoryInfo_API()
    {
        // While a request is in flight this returns at once, so repeated Initialize calls do not
        // open more tap guards.
        if (m_isConnect)
        {
            return;
        }

        // This guard is closed by WaitAnimation, or directly when the reply arrives on an inactive menu.
        MenuManager.OpenTapGuard();

        m_isConnect = true;
        var api = new NetworkAPI_BattleCampignChallengeHistory();
        api.Run(OnCampaignHistoryInfoSuccessCallback, OnCampaignHistoryInfoErrorCallback);
    }

    // [履歴] バトルキャンペーン対戦履歴通信成功
    private void OnCampaignHistoryInfoSuccessCallback(NetworkAPI_BaseType<BattleCampaignChallengeHistoryData> api)
    {
        Debug.Log("OnCampaignHistoryInfoSuccessCallback");
        // Stays 0 when the reply has no list, so a missing list is shown as the empty state.
        int battleCamCount = 0;

        m_isConnect = false;

        // A coroutine cannot run on an inactive object, so the guard is closed here and the reply
        // is discarded.
        if (!this.gameObject.activeInHierarchy)
        {
            MenuManager.CloseTapGuard();
            return;
        }

        StartCoroutine(WaitAnimation());

        BattleCampaignChallengeHistoryData challengeHistoryData = api.Response;
        m_ChallengeHistoryList = challengeHistoryData.ChallengeHistoryBattleCampaignDataList;

        if (m_ChallengeHistoryList == null)
        {
            Debug.Log("m_ChallengeHistoryList 情報が見つかりません。");
        }
        else
        {
            Debug.Log("m_ChallengeHistoryList Count : " + m_ChallengeHistoryList.Count);
            battleCamCount = m_ChallengeHistoryList.Count;
        }

        if (battleCamCount > 0)
        {
            m_objListNone.SetActive(false);
            m_objListExist.SetActive(true);
            // Builds the list only when at least one history entry came back.
            CreateHistoryList();
        }
        else
        {
            m_objListNone.SetActive(true);
            m_objListExist.SetActive(false);
            m_txtListNone.text = TextGetter.Get("BattleCampaign_ChampaignHistory_DataNone");
        }
    }

    // [Campaign]対戦履歴通信失敗
    private void OnCampaignHistoryInfoErrorCallback(NetworkAPI_BaseType<BattleCampaignChallengeHistoryData> api)
    {
        Debug.Log("OnCampaignHistoryInfoErrorCallback");
        // Cleared first so the menu can request again after an error.
        m_isConnect = false;

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAnimation());
        }
        else
        {
            MenuManager.CloseTapGuard();
        }

        // The alert's button only dismisses it and nothing is retried.
        MenuManager.Instance.OpenAPIErrorAlert(api, (AlertDialog alert, AlertDialog.eButton which) =>
        {
            alert.Dismiss();
        }, (Dialog d) =>
        {
        });
    }

    /// <summary>
    /// BattleCampaignの対戦履歴テンプレ
    /// </summary>
    private void CreateHistoryList()
    {
        //// リストの作成
        RemakeHistoryList();

        // 作成通知
        m_isCreate = true;
    }

    /// <summary>
    /// 対戦履歴内容作成
    /// </summary>
    private void RemakeHistoryList()
    {
        // Rowの再作成
        m_List.Clear();

        // 対戦履歴作成
        if (m_ChallengeHistoryList != null)
        {
            // m_List is cleared above and then refilled entry by entry, so repeated replies
            // replace the rows instead of stacking them.
            for (int i = 0; i < m_ChallengeHistoryList.Count; ++i)
            {
                m_List.Add(m_ChallengeHistoryList[i]);
            }
        }

        // The component's own IsInit flag decides between the two branches: the first reply
        // initializes the component and later ones refresh it.
        if (m_ListComponent.IsInit)
        {
            // リストの表示更新
            m_ListComponent.Refresh(m_List);
        }
        else
        {
            // チャレンジ中のプレイヤーリストコンポーネントの初期化
            m_ListComponent.Initialize(m_List);
        }
    }

    /// <summary>
    /// BCAnimation待ち
    /// </summary>	
    private IEnumerator WaitAnimation()
    {
        // ↓実処理が終わっていても、Inアニメーションが終わっていない場合があるので、アニメーションが終わるまで待つ
        while (m_IsBCInAnimation || m_IsBCOutAnimation)
        {
            // Yields one frame per loop; the two flags are public and are changed outside this
            // class.
            yield return null;
        }

        // Closes the tap guard opened by BattleCampaignHistoryInfo_API.
        MenuManager.CloseTapGuard();
    }
}
