/*
 * Pages through the player's unreceived presents and runs the receive flows for one present or for
 * every present on the open page. GetPresentListApi asks the server for the page m_OpenPage, and
 * OnSuccessPresentList fills m_List and the paging controls from the reply. A receive request goes
 * to the server, and the reply passes through an optional experience popup, then the unit level-up
 * callback, then a reward popup. Closing the reward popup fetches the list again. Each server call
 * opens the tap guard and its handler closes it. Several receive paths also recompute the page
 * count and may step m_OpenPage back one page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PresentListComponent : BaseListComponent, ListView.IListController
{
    private delegate int SortAlgorithm(PresentData a, PresentData b);

    /// <summary>
    /// Each list row holds one present, so a row index equals an index into m_List.
    /// </summary>
    private readonly int MAX_CELL = 1;
    /// <summary>
    /// Number of presents per server page; paging maths divides the unreceived count by this.
    /// </summary>
    public const int DISPLAY_ITEM_COUNT = 10;

    /// <summary>
    /// Presents on the open page as last returned by the server; replaced wholesale on each
    /// successful list fetch.
    /// </summary>
    private List<PresentData> m_List;
    private SortAlgorithm m_SortAlgorithm;

    [SerializeField] private Text m_NotreceivedText = null;
    [SerializeField] private Text m_NotreceivedCountText = null;
    [SerializeField] private GameObject m_Indicator = null;
    [SerializeField] private Text m_LeftPageText = null;
    [SerializeField] private Text m_RightPageText = null;
    [SerializeField] private GameObject m_PageNumberRoot = null;
    [SerializeField] private GameObject m_LeftButton = null;
    [SerializeField] private GameObject m_RightButton = null;
    [SerializeField] private GameObject m_ReceiveAllButton = null;

    public int m_NotreceivedCount = 0;

    /// <summary>
    /// Callbacks supplied by the owner: refresh its own buttons after a list load, move its page
    /// selection, receive the new page count, and play unit level-ups before continuing.
    /// </summary>
    private Action m_ActiveChangeButton;
    private Action<int> m_ChanegOpenPage;
    private Action<int> m_UpdatePages;
    private Action<List<GetUnitData>, Action> m_LevelUp;

    private Action m_PlayerLevelUpFinishCallback;

    /// <summary>
    /// Zero-based page sent to the server; m_Pages is the page count derived from the unreceived
    /// total.
    /// </summary>
    private int m_OpenPage = 0;
    private int m_Pages = 0;

    /// <summary>
    /// Must run before any list call, because the handlers below invoke these callbacks without
    /// null checks.
    /// </summary>
    public void Initialize(Action _activeChangeButton, Action<int> _changeOpenPage, Action<int> _updatePages, Action<List<GetUnitData>, Action> _levelUp, Action _playerLevelUpFinishCallback)
    {
        Initialize();

        m_ActiveChangeButton = _activeChangeButton;
        m_ChanegOpenPage = _changeOpenPage;
        m_UpdatePages = _updatePages;
        m_LevelUp = _levelUp;
        m_PlayerLevelUpFinishCallback = _playerLevelUpFinishCallback;

        m_NotreceivedText.text = TextGetter.Get("Present_Not_Received_Text");

        // m_List must exist before the ListView initialisation below, which reads ListItemCount;
        // it starts empty, so the view opens with zero rows.
        m_List = new List<PresentData>();

        m_ListView.Initialize(this, Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), 8, 0f, false);
    }

    /// <summary>
    /// Handed to every row as its receive callback, so tapping a row's button sends that single
    /// present id.
    /// </summary>
    private void PostPresentReceive(PresentData _presentData)
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_PresentReceive api = new NetworkAPI_PresentReceive();
        api.Run(_presentData.presentId.ToString(),
            (ret) => { OnSuccessPresentReceive(ret); },
            (ret) => { OpenErrorPopup(ret); });
    }

    /// <summary>
    /// After a confirming alert, sends every present in m_List in one request, so only the open
    /// page's presents are received.
    /// </summary>
    public void OnClickPresentReceiveAll()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get("Present_Receive_All_Popup_Text"),
            TextGetter.Get("Popup_Yes"), (alert, _) =>
            {
                alert.Dismiss();

                // Ids are comma-joined; presents 5, 7 and 9 give "5,7,9," and the trailing comma
                // is trimmed below. An empty m_List leaves an empty string.
                string ids = string.Empty;
                for(int i = 0; i < m_List.Count; i++)
                {
                    ids += m_List[i].presentId.ToString();
                    ids += ",";
                }

                //最後の','を削除
                if (ids.Length > 0)
                {
                    ids = ids.Remove(ids.Length - 1);
                }

                MenuManager.OpenTapGuard();
                
                NetworkAPI_PresentReceive api = new NetworkAPI_PresentReceive();
                api.Run(ids,
                    (ret) => { OnSuccessPresentReceiveAll(ret); },
                    (ret) => { OpenErrorPopup(ret); });
            },
            TextGetter.Get("Popup_No"), (alert, _) =>
            {
                alert.Dismiss();
            });
    }

    /// <summary>
    /// Closes the tap guard first so the popups that follow can be tapped.
    /// </summary>
    void OnSuccessPresentReceive(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        NetworkAPI_PresentReceive castApi = (NetworkAPI_PresentReceive)api;

        Dictionary<string, object> responce = api.responce.GetResult();

        // With a levelData dictionary in the reply, an experience popup plays first; a missing or
        // non-dictionary entry skips straight to unit level-ups.
        if (responce.ContainsKey("levelData"))
        {
            var levelData = responce["levelData"] as Dictionary<string, object>;

            if (levelData != null)
            {
                ResponceLevelData responceLevelData = new ResponceLevelData(levelData);

                MenuManager.OpenPopup<ExpEffectView>(
                    (v) =>
                    {
                        // The gained amount passed is AfterExp minus BeforeExp, e.g. 1200 − 1000
                        // gives 200.
                        v.Init(responceLevelData.BeforeLevel, responceLevelData.BeforeExp, responceLevelData.AfterExp - responceLevelData.BeforeExp, responceLevelData.NormalExp, responceLevelData.UpRate, () =>
                        {
                            if (m_PlayerLevelUpFinishCallback != null)
                            {
                                m_PlayerLevelUpFinishCallback();
                            }

                            // Runs only when the experience popup finishes, so the player level-up
                            // callback always comes before unit level-ups and the reward popup.
                            LeveUpEffect(castApi, OnSuccessPopup);
                        });
                    },
                    Vector3.zero
                    ).SetCancelable(false);
            }
            else
            {
                LeveUpEffect(castApi, OnSuccessPopup);
            }
        }
        else
        {
            LeveUpEffect(castApi, OnSuccessPopup);
        }
    }

    /// <summary>
    /// Same chain as OnSuccessPresentReceive, but ends in OnSuccessPopupAll, which can show several
    /// rewards.
    /// </summary>
    void OnSuccessPresentReceiveAll(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        NetworkAPI_PresentReceive castApi = (NetworkAPI_PresentReceive)api;

        Dictionary<string, object> responce = api.responce.GetResult();

        if (responce.ContainsKey("levelData"))
        {
            var levelData = responce["levelData"] as Dictionary<string, object>;

            if (levelData != null)
            {
                ResponceLevelData responceLevelData = new ResponceLevelData(levelData);

                MenuManager.OpenPopup<ExpEffectView>(
                    (v) =>
                    {
                        v.Init(responceLevelData.BeforeLevel, responceLevelData.BeforeExp, responceLevelData.AfterExp - responceLevelData.BeforeExp, responceLevelData.NormalExp, responceLevelData.UpRate, () =>
                        {

                            if (m_PlayerLevelUpFinishCallback != null)
                            {
                                m_PlayerLevelUpFinishCallback();
                            }

                            LeveUpEffect(castApi, OnSuccessPopupAll);
                        });
                    },
                    Vector3.zero
                    ).SetCancelable(false);
            }
            else
            {
                LeveUpEffect(castApi, OnSuccessPopupAll);
            }
        }
        else
        {
            LeveUpEffect(castApi, OnSuccessPopupAll);
        }
    }

    /// <summary>
    /// Plays unit level-ups only when the reply lists any units, then shows the reward popup;
    /// otherwise the popup opens at once.
    /// </summary>
    void LeveUpEffect(NetworkAPI_PresentReceive castApi, Action<NetworkAPI_PresentReceive> _popup)
    {
        if (0 < castApi.m_GetUnitDataList.Count)
        {
            m_LevelUp(castApi.m_GetUnitDataList, () =>
            {
                _popup(castApi);
            });
        }
        else
        {
            _popup(castApi);
        }
    }

    /// <summary>
    /// Updates the count and page before any popup, so the refetch from the popup's close callback
    /// asks for a page that still has presents.
    /// </summary>
    void OnSuccessPopupAll(NetworkAPI_PresentReceive api)
    {
        UpdateNotreceivedCount(api.m_presentCount);

        if (m_OpenPage > 0)
        {
            // This test reduces to count ≤ m_OpenPage × 10, meaning the open page is now empty. On
            // page index 2 with 20 left, 30 − 20 = 10 ≥ 10, so the view steps back to index 1;
            // with 21 left, 9 < 10 keeps it.
            if ((m_OpenPage + 1) * DISPLAY_ITEM_COUNT - m_NotreceivedCount >= DISPLAY_ITEM_COUNT)
            {
                m_ChanegOpenPage(m_OpenPage - 1);
                m_OpenPage--;
            }
        }

        // More than one reward uses the multi view, otherwise the single view with the first
        // reward.
        if (api.m_RewardDataList.Count > 1)
        {
            MenuManager.OpenPopup<PresentReceiveMultiView>(
                (v) => { v.Init(api.m_RewardDataList, () => { SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData(); GetPresentListApi(); }, null); },
                Vector3.zero);
        }
        else
        {
            MenuManager.OpenPopup<PresentReceiveSingleView>(
                (v) => { v.Init(api.m_RewardDataList[0], () => { SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData(); GetPresentListApi(); }, null); },
                Vector3.zero);
        }
    }

    /// <summary>
    /// Single-receive counterpart of OnSuccessPopupAll; it always uses the single-reward view.
    /// </summary>
    void OnSuccessPopup(NetworkAPI_PresentReceive api)
    {
        UpdateNotreceivedCount(api.m_presentCount);

        if (m_OpenPage > 0)
        {
            if ((m_OpenPage + 1) * DISPLAY_ITEM_COUNT - m_NotreceivedCount >= DISPLAY_ITEM_COUNT)
            {
                m_ChanegOpenPage(m_OpenPage - 1);
                m_OpenPage--;
            }
        }

        MenuManager.OpenPopup<PresentReceiveSingleView>(
            (v) => { v.Init(api.m_RewardDataList[0], () => { SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData(); GetPresentListApi(); }, null); },
            Vector3.zero);
    }

    /// <summary>
    /// Shared error handler for both receive requests.
    /// </summary>
    void OpenErrorPopup(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        string btnTxt = string.Empty;

        // The server's popup data may name the button; when it does not, the localised OK text is
        // used.
        if (api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty(api.GetPopupData(true).leftBtnName))
        {

            btnTxt = api.GetPopupData(true).leftBtnName;

        }
        else
        {
            btnTxt = TextGetter.Get("Popup_Ok");

        }

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), btnTxt,
            (alert, _) =>
            {
                alert.Dismiss();
            }, (dialog) =>
            {

                // Runs once the alert closes. An expired present still changes the count, so the
                // page is rechecked and the list fetched again; other errors leave the list as it
                // is.
                if (api.responce.ApiResponseCode == (int)ResponseData.eApiResponseCode.PresentExpired)
                {
                    NetworkAPI_PresentReceive castApi = (NetworkAPI_PresentReceive)api;
                    UpdateNotreceivedCount(castApi.m_presentCount);

                    if (m_OpenPage > 0)
                    {
                        if ((m_OpenPage + 1) * DISPLAY_ITEM_COUNT - m_NotreceivedCount >= DISPLAY_ITEM_COUNT)
                        {
                            m_ChanegOpenPage(m_OpenPage - 1);
                            m_OpenPage--;
                        }
                    }

                    GetPresentListApi();
                }
            });

    }

    /// <summary>
    /// Hides the list contents and shows the indicator until a handler answers; the tap guard
    /// opened here is closed by OnSuccessPresentList or OnErrorPresentList.
    /// </summary>
    void GetPresentListApi()
    {
        MenuManager.OpenTapGuard();

        NetworkAPI_PresentList api = new NetworkAPI_PresentList();

        DispSwitch(false, string.Empty);

        m_Indicator.SetActive(true);

        api.Run(m_OpenPage,
            false,
            OnSuccessPresentList, OnErrorPresentList);
    }

    /// <summary>
    /// Public entry for the owner's page changes; stores the page and fetches it.
    /// </summary>
    public void UpdatePresentList(int _opnePage)
    {
        m_OpenPage = _opnePage;

        GetPresentListApi();
    }

    /// <summary>
    /// UpdateNotreceivedCount must come before the paging controls, since it recomputes m_Pages,
    /// which the page labels and button checks read.
    /// </summary>
    void OnSuccessPresentList(NetworkAPI_Base api)
    {
        NetworkAPI_PresentList presntListApi = (NetworkAPI_PresentList)api;

        m_List = presntListApi.m_PresentList;

        UpdateNotreceivedCount(presntListApi.m_Count);

        m_LeftPageText.text = (m_OpenPage + 1).ToString();
        m_RightPageText.text = m_Pages.ToString();

        // Arrows appear only with at least two pages; receive-all and the page label hide when
        // there are no presents at all.
        if (m_Pages <= 1)
        {
            m_LeftButton.SetActive(false);
            m_RightButton.SetActive(false);
        }
        else
        {
            m_LeftButton.SetActive(true);
            m_RightButton.SetActive(true);
        }

        if (m_Pages <= 0)
        {
            m_ReceiveAllButton.SetActive(false);
            m_PageNumberRoot.SetActive(false);
        }
        else
        {
            m_ReceiveAllButton.SetActive(true);
            m_PageNumberRoot.SetActive(true);
        }

        m_Indicator.SetActive(false);

        m_ActiveChangeButton();

        // Shows the "no presents" text when the fetched page is empty.
        DispSwitch(ListItemCount() > 0 ? true : false, TextGetter.Get("List_PresentNone"));

        // Row count is ceil(presents / 1), i.e. one row per present.
        m_ListView.Refresh(Mathf.CeilToInt(ListItemCount() / (float)ListItemCellCount()), true);

        MenuManager.CloseTapGuard();
    }

    /// <summary>
    /// Restores the page label from the current values and shows an error alert; nothing is
    /// refetched.
    /// </summary>
    void OnErrorPresentList(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();

        m_LeftPageText.text = (m_OpenPage + 1).ToString();
        m_RightPageText.text = m_Pages.ToString();

        string btnTxt = string.Empty;

        if (api != null && api.GetPopupData(true) != null && !string.IsNullOrEmpty(api.GetPopupData(true).leftBtnName))
        {
            btnTxt = api.GetPopupData(true).leftBtnName;
        }
        else
        {
            btnTxt = TextGetter.Get("Popup_Ok");
        }

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), btnTxt,
            (alert, _) =>
            {
                alert.Dismiss();
            }, (dialog) => { });
    }

    /// <summary>
    /// Pages are ceil(count / 10): 21 presents give 3 pages, 0 give 0. The count is also pushed to
    /// the owner and to PlayerManager.
    /// </summary>
    void UpdateNotreceivedCount(int _presentCount)
    {
        m_NotreceivedCount = _presentCount;

        m_NotreceivedCountText.text = m_NotreceivedCount.ToString();

        m_Pages = Mathf.CeilToInt(m_NotreceivedCount / (float)DISPLAY_ITEM_COUNT);
        m_UpdatePages(m_Pages);

        SingletonMonoBehaviour<PlayerManager>.Instance.SetPresentCount(_presentCount);
    }

    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh)
    {
    }

    public void OnInitItem(ListView.IListItem listItem)
    {

    }

    /// <summary>
    /// Indexes past m_List return early and leave the row showing whatever it held.
    /// </summary>
    public void OnUpdateItem(int idx, ListView.IListItem listItem)
    {
        // With one cell per row this is just idx.
        int sIdx = idx * ListItemCellCount();

        if (sIdx >= m_List.Count)
        {
            return;
        }

        PresentListItem presentListItem = listItem as PresentListItem;

        presentListItem.Initialize(idx, m_List[sIdx], PostPresentReceive);
    }

    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    protected override int ListItemMaxCount()
    {
        return 0;
    }

    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    private int DefaultSort(PresentData a, PresentData b)
    {
        return 0;
    }


    protected override uint GetResSubGroupId()
    {
        return 11u;
    }
}
