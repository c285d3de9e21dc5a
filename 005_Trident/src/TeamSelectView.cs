/*
 * Popup listing the teams offered for one map. After the popup is shown it requests the list from
 * the server behind a tap guard. On success it puts a "new team" entry first, pads the list with
 * empty entries and passes it to m_ListComponent. On failure it shows an alert and may navigate
 * away or close. At a specific tutorial step on the tutorial map it also overlays a mask, balloon
 * and arrow on the random team button, and removes them again when the view is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TeamSelectView : BasePopupView
{
    private static readonly Vector3 TUTORIAL_BALLOON_OFFSET = new Vector3(0, 120, 0);

    private static readonly Vector3 TUTORIAL_ARROW_OFFSET = new Vector3(170, 30, 0);

    private static readonly float UPDATE_BUTTON_DELAY = 1f;

    [SerializeField]
    private OfferTeamListComponent m_ListComponent = null;

    [SerializeField]
    private RectTransform m_RootRandomTeamButton = null;

    private Action m_OnMakeNewTeam = null;

    private Action<OfferTeamListData, Action> m_OnEntryTeam = null;

    private Action<Action> m_OnClickRandomTeam = null;

    private NetworkAPI_TeamOfferTeamList m_GetOfferTeamList = new NetworkAPI_TeamOfferTeamList();

    private uint m_MapID = 0;

    private bool m_FirstFlag = true;

    private bool m_ShowingTutorialFlag = false;

    public bool ShowingTutorialFlag
    {
        get
        {
            return m_ShowingTutorialFlag;
        }
    }

    public override int HelpId
    {
        get
        {
            return 10039;
        }
    }

    /// <summary>
    /// Both overloads only store the map id and callbacks; they must run before OnPostShow, which
    /// requests the list for m_MapID.
    /// </summary>
    public void Initialize(MasterMap.MasterMapData mapData, Action onMakeNewTeam, Action<OfferTeamListData, Action> onEntryTeam, Action<Action> onClickRandomTeam)
    {
        m_MapID = mapData.mapId;
        this.m_OnMakeNewTeam = onMakeNewTeam;
        this.m_OnEntryTeam = onEntryTeam;
        this.m_OnClickRandomTeam = onClickRandomTeam;
    }

    public void Initialize(uint mapId, Action onMakeNewTeam, Action<OfferTeamListData, Action> onEntryTeam, Action<Action> onClickRandomTeam)
    {
        m_MapID = mapId;
        this.m_OnMakeNewTeam = onMakeNewTeam;
        this.m_OnEntryTeam = onEntryTeam;
        this.m_OnClickRandomTeam = onClickRandomTeam;
    }

    private void ShowTutorial()
    {
        var tutorialController = TutorialController.Instance;
        tutorialController.ShowMask(MenuManager.RootPopup);

        // The mask is shown at once, while the balloon, arrow and mask around the random team
        // button are added after 0.2 seconds.
        this.ExecEventDelay(() =>
        {
            tutorialController.ShowBalloon(eTutorialMenuStep.TeamSelect, eTutorialBalloonPosition.Top, 0.5f, m_RootRandomTeamButton, TUTORIAL_BALLOON_OFFSET);
            tutorialController.ShowArrow(eTutorialMenuStep.FreePlay_1_5, m_RootRandomTeamButton, TUTORIAL_ARROW_OFFSET, isRollArrow: true);
            tutorialController.ShowMask(MenuManager.RootPopup, 0f, null, m_RootRandomTeamButton);
        }, 0.2f);
    }

    private void CloseTutorial()
    {
        TutorialController.Instance.DestroyArrow(eTutorialMenuStep.FreePlay_1_5);
        TutorialController.Instance.ClearAllShowingObject();
        TutorialController.Instance.HideMask();
    }

    public override void OnPostShow()
    {
        base.OnPostShow();

        GetOfferTeamList();

        // The tutorial runs only when both the current step and the map match;
        // m_ShowingTutorialFlag then drives StepNext and the cleanup in OnDestroy.
        if (TutorialController.Instance.GetCurrentStep() == eTutorialMenuStep.FreePlay_1_5 &&
            m_MapID == TorokkoConst.TUTORIAL_5_MAP_ID)
        {
            ShowTutorial();
            m_ShowingTutorialFlag = true;
        }
    }

    private void OnDestroy()
    {
        if (m_ShowingTutorialFlag)
        {
            CloseTutorial();
        }
    }
    /// <summary>
    /// フリーバトル一覧を取得する
    /// </summary>
    private void GetOfferTeamList()
    {
        // Input is blocked until one of the two response handlers closes the guard.
        MenuManager.OpenTapGuard(0.0f, false, null);
        m_GetOfferTeamList.Run(m_MapID, OnSuccessGetOfferTeamList, OnErrorGetOfferTeamList);
    }

    private void OnSuccessGetOfferTeamList(NetworkAPI_BaseType<OfferTeamListDataArray> data)
    {
        MenuManager.CloseTapGuard();
        // The guard is closed before this check, so it is released even if the view was destroyed
        // while the request was running.
        if (this == null)
        {
            return;
        }

        if (m_ShowingTutorialFlag)
        {
            TutorialController.Instance.StepNext();
        }

        var offerTeamList = data.Response;
        // Example: with a viewing count of 6 and 2 teams from the server, the list becomes the
        // new-team entry, the 2 teams, and 3 empty entries. Longer lists are not trimmed.
        var listCount = TorokkoConst.TEAM_SELECT_FIRST_VIEWING_COUNT;
        var list = offerTeamList.TeamList;
        if (list == null)
        {
            list = new List<OfferTeamListData>();
        }
        // 新規で作成ボタン
        list.Insert(0, new OfferTeamListData(OfferTeamListData.eDisplayKind.NewTeam, offerTeamList.TeamCreateFlag));
        // リストの上限に満たない場合は、空白データで埋める
        while (list.Count < listCount)
        {
            list.Add(new OfferTeamListData(OfferTeamListData.eDisplayKind.Empty, false));
        }

        // The first response initializes the list component with the callbacks; later responses,
        // from UpdateTeamList, only refresh its data.
        if (m_FirstFlag)
        {
            m_FirstFlag = false;
            m_ListComponent.Initialize(list, m_OnMakeNewTeam, m_OnEntryTeam, m_MapID, listCount);
        }
        else
        {
            m_ListComponent.Refresh(list);
        }

    }

    private void OnErrorGetOfferTeamList(NetworkAPI_BaseType<OfferTeamListDataArray> data)
    {
        MenuManager.CloseTapGuard();
        if (this == null)
        {
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAPIErrorAlert<OfferTeamListDataArray>(data, delegate (AlertDialog alert, AlertDialog.eButton button)
        {
            alert.Dismiss();
        }, delegate (Dialog d)
        {
            // If the error carries a popup URL, the app moves there. Otherwise the view closes
            // only if no list was ever loaded, so a failed refresh keeps the list already on
            // screen.
            if (!GoPopupUrl(data.GetPopupData()))
            {
                if (m_FirstFlag == true)
                {
                    Dismiss();
                }
            }
        });
    }

    /// <summary>
    /// Returns true only when the popup data has a non-empty left button URL and the transition was
    /// started.
    /// </summary>
    private bool GoPopupUrl(PopupData popupData)
    {
        if (popupData == null)
        {
            return false;
        }

        var url = popupData.leftBtnUrl;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(url);
        return true;
    }

    public void OnClickRandomTeam()
    {
        if (m_OnClickRandomTeam != null)
        {
            m_OnClickRandomTeam(() =>
            {
                if (m_ShowingTutorialFlag)
                {
                }
            });
        }
    }

    /// <summary>
    /// Runs the same request again; its result goes through Refresh because m_FirstFlag is already
    /// false.
    /// </summary>
    public void UpdateTeamList()
    {
        GetOfferTeamList();
    }
}
