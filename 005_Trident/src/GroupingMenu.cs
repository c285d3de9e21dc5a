/*
 * Runs the party-formation screen for main quests on top of BaseGroupingMenu. GetPollingApi and
 * GetBattleReadyApi supply the team requests, and GetGroupingData turns each response dictionary
 * into GroupingData and refreshes the rescue-call button, the bonus markers and balloons for up to
 * four other teams. OnUpdate drives per-frame timers for the NPC ready post, the rescue-button
 * cooldown and the join-wait heading. Back, leave and unit-reselect actions stop polling and queue
 * a server call on m_QuAPICallbacks. Their handlers then either return through GoBackPrevScreen or
 * restore polling. Tutorial steps are advanced from OnSelectUnit, GoBattle, the ready-error
 * handler and FadeOutCheck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// メインクエスト編成画面.
/// </summary>
public class GroupingMenu : BaseGroupingMenu
{

    #region SerializeField

    /// <summary>
    /// StepTutorial anchors the tutorial balloon, arrow and unmasked area to this button.
    /// </summary>
    [Header("----- GroupingMenu -----------------")]
    [SerializeField] RectTransform m_TutorialBattleStartButton = null;

    /// <summary>
    /// OnAwake hides this during the tutorial, unless the tutorial is in free play.
    /// </summary>
    [SerializeField] GameObject m_BackButtonObject = null;
    
    /// <summary>
    /// Shown only when the response carries rareTreasureChallengeFlag equal to 1.
    /// </summary>
    [SerializeField] GameObject m_ObjFairyLanthanum = null;

    /// <summary>
    /// Shown only when the team data's EventStatus equals 10.
    /// </summary>
    [SerializeField] GameObject m_ObjGpBounus = null;

    /// <summary>
    /// FadeOutCheck activates this only on BossSupportBattle maps. GetGroupingData touches the
    /// inner buttons only while this root is active.
    /// </summary>
    [SerializeField]
    private GameObject m_CallRescueButtonRoot = null;
  
    /// <summary>
    /// Setting interactable to false starts the cooldown that OnUpdate counts down.
    /// </summary>
    [SerializeField]
    private TorokkoButton m_AbleCallRescueButton = null;
    
    /// <summary>
    /// Shown in place of the usable button on solo maps, or once every member slot has a unit.
    /// </summary>
    [SerializeField]
    private GameObject m_DisableCallRescueButton = null;

    /// <summary>
    /// Its fill amount is drained from 1 to 0 to show how much cooldown remains.
    /// </summary>
    [SerializeField]
    private Image m_CallRescueButtonMask = null;

    [SerializeField]
    private GameObject m_OtherTeamInfoRootObj = null;

    /// <summary>
    /// One balloon root per other-team slot, 0 to 3. GetGroupingData always indexes four of them.
    /// </summary>
    [SerializeField]
    private GameObject[] m_OtherTeamInfoObj = null;

    [SerializeField]
    private AlphaSplitImage[] m_OtherTeamBackgroundImg = null;

    [SerializeField]
    private AlphaSplitImage[] m_OtherTeamTagImg = null;

    /// <summary>
    /// Two entries per team, indexed as team * 2 + player. For example, team 2, player 1 uses index
    /// 5.
    /// </summary>
    [SerializeField]
    private IconComponent[] m_OtherTeamPlayerIcon = null;

    [SerializeField]
    private Text[] m_OtherTeamPlayerNameText = null;

    /// <summary>
    /// One entry per team, indexed like m_OtherTeamInfoObj.
    /// </summary>
    [SerializeField]
    private Text[] m_OtherTeamStatusText = null;
    
    [SerializeField]
    protected GameObject m_JoinWaitRoot = null;

    #endregion

    #region FieldDefinition

    /// <summary>
    /// Seconds the NPC timer must exceed before PostSetNpcReadyFlag is sent.
    /// </summary>
    private const float NPC_APIPOST_TIME = 3f;

    /// <summary>
    /// Cooldown length of the rescue-call button, in seconds.
    /// </summary>
    private const float CALL_RESCUE_BUTTON_DELAY = 30f;

    /// <summary>
    /// Sprite names indexed by team slot 0 to 3. The _mono variants are used for teams that
    /// ReadyOtherTeam reports as not ready.
    /// </summary>
    private readonly string[] m_arTeamBalloonBackgroundImgName = { "balloon_team_R", "balloon_team_L", "balloon_team_R", "balloon_team_L" };

    private readonly string[] m_arTeamBalloonBackgroundImgMonoName = { "balloon_team_R_mono", "balloon_team_L_mono", "balloon_team_R_mono", "balloon_team_L_mono" };

    private readonly string[] m_arTeamBalloonTeamTagImgName = { "balloon_team_text", "balloon_team_text", "balloon_team_text", "balloon_team_text" };

    private readonly string[] m_arTeamBalloonTeamTagImgMonoName = { "balloon_team_text_mono", "balloon_team_text_mono", "balloon_team_text_mono", "balloon_team_text_mono" };
    
    /// <summary>
    /// Seconds elapsed in the current rescue-button cooldown. OnUpdate resets it to 0 when the
    /// cooldown ends.
    /// </summary>
    private float m_CallRescueDidableTime = 0;
    
    /// <summary>
    /// Persists between polls and is rebuilt only when a response contains otherTeamDataList.
    /// Otherwise the previous list is drawn again.
    /// </summary>
    private List<OtherTeamDataList> m_OtherTeamDataList = new List<OtherTeamDataList>();

    #endregion

    #region UnityMethod

    public override void OnAwake()
    {
        base.OnAwake();

        // チュートリアル中以外又は、ダンジョンチュートリアルの自由挑戦の場合
        var _bIsActive = !TutorialController.Instance.IsTutorial || TutorialController.Instance.IsTutorialFreePlay == true;
        // The back label is toggled together with the button so that neither shows without the
        // other.
        m_BackButtonObject.SetActive(_bIsActive);
        m_BtnBackText.gameObject.SetActive(_bIsActive);
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        base.OnUpdate();

        // The NPC timer advances only while no torokko animation plays, an NPC is assigned and the
        // state is PostTimeUpdate.
        if (!m_IsTorokkoAnimation && m_NpcPlayerId != 0 && m_NpcState == BaseGroupingMenu.eNpcApiPostState.PostTimeUpdate)
        {
            m_NpcApiPostTime += Time.deltaTime;
            if (m_NpcApiPostTime > NPC_APIPOST_TIME)
            {
                PostSetNpcReadyFlag();
            }
        }
        
        // 召集ボタンの処理
        if(m_AbleCallRescueButton.interactable == false)
        {
            m_CallRescueDidableTime += Time.deltaTime;
            // Removes deltaTime / 30 each frame, so a full mask reaches 0 after about 30 seconds,
            // matching CALL_RESCUE_BUTTON_DELAY. At 60 fps each frame removes about 0.00056.
            // Whichever limit is hit first ends the cooldown.
            m_CallRescueButtonMask.fillAmount = m_CallRescueButtonMask.fillAmount - Time.deltaTime * ((1f / 30f) * 1f);
            if(m_CallRescueButtonMask.fillAmount <= 0f || m_CallRescueDidableTime >= CALL_RESCUE_BUTTON_DELAY)
            {
                // Re-enables the button and restores the mask fill and timer, so the next press
                // starts a full 30-second cooldown.
                m_AbleCallRescueButton.interactable = true;
                m_CallRescueButtonMask.gameObject.SetActive(false);
                m_CallRescueButtonMask.fillAmount = 1f;
                m_CallRescueDidableTime = 0f;
            }
        }

        // The heading shows only when the first two ready kinds both count as entries, the fade
        // animation has not ended, and the map is a GuildCompetitionBattle. It is hidden in every
        // other case, including when there is no map data.
        if(m_JoinWaitRoot != null && MasterMapData != null)
        {
            // 合流見出ししか必要なくなったので
            if(IsEntry(mGroupingData.IsReadyKind[0]) && IsEntry(mGroupingData.IsReadyKind[1]) && !IsAnimationFadeEnd && MasterMapData.battleKind == (uint)(eMapBattleKind.GuildCompetitionBattle))
            {
                m_JoinWaitRoot.gameObject.SetActive(true);
            }
            else
            {
                m_JoinWaitRoot.gameObject.SetActive(false);
            }
        }
        else if (m_JoinWaitRoot != null)
        {
            m_JoinWaitRoot.gameObject.SetActive(false);
        }
  
    }

    /// <summary>
    /// Ready-kind values 0, 1 and 2 count as not entered. Every other value, including negatives,
    /// counts as entered.
    /// </summary>
    private bool IsEntry(int mode)
    {
        switch(mode)
        {
            case 0:
            case 1:
            case 2:
                return false;

            default:
                return true;
        }
    }

    #endregion

    #region Callback

    public override void OnClickBack()
    {
        // Input is ignored while the torokko animation runs.
        if (m_IsTorokkoAnimation)
        {
            return;
        }

        // ユニット選択に戻る
        PostSelectUnit();
    }

    /// <summary>
    /// Unlike OnClickBack, this has no animation guard.
    /// </summary>
    public void OnClickBackUnitSelect()
    {
        // 編成しなおし
        PostSelectUnit();
    }

    protected override void OnSelectUnit()
    {
        base.OnSelectUnit();

        // The tutorial step is re-shown after the base class handles the unit selection.
        StepTutorial();
    }

    /// <summary>
    /// Updates one of three button sets: solo, party leader or party member. isReady picks the
    /// sprite, the label key and a spacing of 750 or 0. SetSprite is called only when the current
    /// sprite name differs from the target.
    /// </summary>
    private void SetReadyButton()
    {
        var isReady = mGroupingData.IAmReadyKind == (int)eReadyKind.OK;
        var BtnSpriteName = isReady ? "button_type_07_D8BC9E" : "button_type_07_F0FF5C";

        // ソロプレイマップ
        if (mMasterMapData.multiFlag == false)
        {
            if (m_ImgSoloReadyButton.CurrentSprite.name != BtnSpriteName)
            {
                m_ImgSoloReadyButton.SetSprite(BtnSpriteName, false);
            }

            m_TxtSoloReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") :
                                                  TextGetter.Get("Grouping_ReadyButton_Start");

            m_SpaceSoloReadyButton.spacing = isReady ? 750 : 0;
        }
        // マルチプレイマップ
        else
        {
            // パーティリーダー
            if (mGroupingData.LeaderUserId == PlayerManager.UserId)
            {
                if (m_ImgLeaderReadyButton.CurrentSprite.name != BtnSpriteName)
                {
                    m_ImgLeaderReadyButton.SetSprite(BtnSpriteName, false);
                }

                m_TxtLeaderReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") :
                                                        TextGetter.Get("Grouping_ReadyButton_Start");

                m_SpaceLeaderReadyButton.spacing = isReady ? 750 : 0;
            }
            else
            // パーティメンバー
            {
                if (m_ImgMemberReadyButton.CurrentSprite.name != BtnSpriteName)
                {
                    m_ImgMemberReadyButton.SetSprite(BtnSpriteName, false);
                }

                m_TxtMemberReadyButton.text = isReady ? TextGetter.Get("Grouping_ReadyButton_Cancel") :
                                                        TextGetter.Get("Grouping_ReadyButton_Start");

                m_SpaceMemberReadyButton.spacing = isReady ? 750 : 0;
            }
        }
    }

    /// <summary>
    /// バトル画面へ遷移
    /// </summary>
    protected override void GoBattle()
    {
        // チュートリアル
        TutorialController tutorial = TutorialController.Instance;
        if (tutorial.IsTutorial && !TutorialController.Instance.IsTutorialFreePlay)
        {
            // Advances one tutorial step only if the tutorial is still before Battle_1. Then it
            // clears the shown objects and mask before the base class moves to battle.
            if (tutorial.GetCurrentStep() < eTutorialMenuStep.Battle_1)
            {
                tutorial.StepNext();
            }
            tutorial.ClearAllShowingObject();
            tutorial.HideMask();
        }

        base.GoBattle();
    }

    /// <summary>
    /// 出撃チェック API取得
    /// </summary>
    /// <returns></returns>
    protected override NetworkAPI_BaseTeamSetReadyFlag GetBattleReadyApi()
    {
        return new NetworkAPI_TeamSetReadyFlag();
    }

    /// <summary>
    /// バトルレディAPI通信エラー
    /// </summary>
    /// <param name="api"></param>
    protected override void OnErrorBattleRead(NetworkAPI_Base api)
    {
        // After the error popup closes, a server-requested return leaves the screen. Otherwise the
        // tutorial prompt is re-shown and the polling timestamp and flag are reset so polling
        // resumes from now.
        OpenErrorPopup(api, () =>
        {
            if (ServerErrorScreenBack(api))
            {
                GoBackPrevScreen();
            }
            else
            {
                // チュートリアル
                TutorialController tutorial = TutorialController.Instance;
                if (tutorial.IsTutorial && !TutorialController.Instance.IsTutorialFreePlay)
                {
                    StepTutorial();
                }

                mLastPollingExecTime = Time.realtimeSinceStartup;
                mPollingExecFlag = false;
                SetConnectingEnable(false);
            }
        });
    }

    /// <summary>
    /// 全員のReadyが完了してバトル開始する時の処理
    /// </summary>
    protected override void OnBattleStart(BaseGroupingData baseGroupingData)
    {
        // Records the map's dungeon kind on the player before the battle starts.
        PlayerManager.Instance.SetStartDungeonKind(MasterMapData.dungeonKind);
    }

    #endregion

    #region API

    private void PostSelectUnit()
    {
        // Polling is stopped first, and the request is queued on m_QuAPICallbacks so it runs in
        // queue order with the other calls. A tap guard of 0.5 seconds blocks input meanwhile.
        SetPollingEnable(false);
        MenuManager.OpenTapGuard(0.5f);
        m_QuAPICallbacks.Enqueue(() =>
        {
            NetworkAPI_TeamSelectUnit api = new NetworkAPI_TeamSelectUnit();
            api.Run(ret =>
            {
                OpenSuccessSelectUnit(ret);
            }, ret =>
            {
                OpenErrorSelectUnit(ret);
            });
        });
    }

    /// <summary>
    /// isPopupOpend prevents a second unit-select popup. Polling stays off and member animations
    /// are paused while the popup is open.
    /// </summary>
    private void OpenSuccessSelectUnit(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        if (!isPopupOpend)
        {
            isPopupOpend = true;
            SetPollingEnable(false);
            for (int i = 0; i < mMemberItemList.Count; i++)
            {
                mMemberItemList[i].PauseAnimation();
            }
            OpenUnitSelectPopup(null);
        }
        SetConnectingEnable(false);
    }

    private void OpenErrorSelectUnit(NetworkAPI_Base api)
    {
        MenuManager.CloseTapGuard();
        // Polling is re-enabled only after the alert closes and the server did not request a
        // return.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), api.GetResCodeMsg(), TextGetter.Get("Popup_Yes"), (alert, which) =>
        {
            alert.Dismiss();
        }, d =>
        {
            if (ServerErrorScreenBack(api))
            {
                GoBackPrevScreen();
            }
            else
            {
                SetPollingEnable(true);
                SetConnectingEnable(false);
            }
        });
    }

    #endregion

    #region TorokkoCallRescueButton

    public void OnClickCallRescueButton()
    {
        // A tap guard with delay 0 blocks input until either callback closes it.
        MenuManager.OpenTapGuard(0f);
        NetworkAPI_GuildCompetitionRequestCooperation _CommandApi = new NetworkAPI_GuildCompetitionRequestCooperation();

        _CommandApi.Run(
            (ret) =>
            {
                MenuManager.CloseTapGuard();

                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get("GuildCompetition_Success_Call_Rescue_Massage"), TextGetter.Get("Popup_Ok"), (alert, which) =>
                {
                    alert.Dismiss();
                }, dialog => 
                {
                    // The cooldown starts only if the disabled button has not replaced the usable
                    // one in the meantime.
                    if(m_DisableCallRescueButton.activeSelf == false)
                    {
                        m_CallRescueButtonMask.gameObject.SetActive(true);
                        m_AbleCallRescueButton.interactable = false;
                    }
                });
            },
            (ret) =>
            {
                MenuManager.CloseTapGuard();
                SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, _CommandApi.GetResCodeMsg(), TextGetter.Get("Popup_Ok"), (alert, which) =>
                {
                    alert.Dismiss();
                }, null);

            });

    }

    #endregion

    /// <summary>
    /// Polling API 取得
    /// </summary>
    /// <returns></returns>
    protected override NetworkAPI_BaseTeamInfo GetPollingApi()
    {
        return new NetworkAPI_TeamInfo();
    }

    /// <summary>
    /// Dungeon battles (viewFlag2 == 1) need both icon ids set. Otherwise only the first is
    /// checked. For example, icons 5 and 0 with viewFlag2 == 1 give false, while icon1 = 5 with
    /// viewFlag2 == 0 gives true.
    /// </summary>
    private bool ReadyOtherTeam(OtherTeamDataList team)
    {
        // ダンジョン戦
        if(team.viewFlag2 == 1)
        {
            if(team.iconId1 != 0 && team.iconId2 != 0)
            {
                return true;
            }
        }
        else
        {
            if(team.iconId1 != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// パーティー情報取得
    /// </summary>
    /// <param name="data"></param>
    /// <returns>The grouping data.</returns>
    protected override BaseGroupingData GetGroupingData(Dictionary<string, object> data)
    {
        // Only the teamData sub-dictionary feeds GroupingData. The other keys are read directly
        // from data below.
        GroupingData groupingData = new GroupingData(DataGetter.GetDictData<Dictionary<string, object>>(data, "teamData"));

        // On tutorial maps, every member's unit gets isLevelFix set. Members without a unit are
        // skipped.
        if (TorokkoUtil.IsTutorialMap(groupingData.MapId))
        {
            for (int ii = 0; ii < groupingData.MemberList.Count; ++ii)
            {
                var master = groupingData.MemberList[ii];
                if (master.UserUnitData != null)
                {
                    var unitData = master.UserUnitData;
                    unitData.isLevelFix = true;
                }
            }
        }

        bool isKoseido = false;
        bool isGuildAllready = false;
        if (data.ContainsKey("rareTreasureChallengeFlag"))
        {
            isKoseido = DataGetter.GetDictData<int>(data, "rareTreasureChallengeFlag") == 1 ? true : false;
        }

        isGuildAllready = groupingData.EventStatus == 10 ? true : false;

        m_ObjFairyLanthanum.SetActive(isKoseido);
        m_ObjGpBounus.SetActive(isGuildAllready);
        
        // 自身が編成完了してたらもう使わないので終了
        if (m_CallRescueButtonRoot.activeSelf == true)
        {
            bool _HelpThisMission = true;
            for(int i = 0; i < groupingData.MemberList.Count; ++i)
            {
                if (groupingData.MemberList[i].UserUnitData == null)
                {
                    _HelpThisMission = false;
                    break;
                }
            }
            
            // 応援したので ボタン無効化
            if (_HelpThisMission == true)
            {
                m_AbleCallRescueButton.gameObject.SetActive(false);
                m_AbleCallRescueButton.interactable = true;
                m_DisableCallRescueButton.SetActive(true);
                m_CallRescueButtonMask.gameObject.SetActive(false);
                m_CallRescueButtonMask.fillAmount = 1f;
            }
            else
            {
                m_AbleCallRescueButton.gameObject.SetActive(true);
                m_DisableCallRescueButton.SetActive(false);
            }
        }

        if (data.ContainsKey("otherTeamDataList"))
        {
            // The old list is cleared and rebuilt in server order, which fixes each team's slot
            // index.
            List<object> otherTeamDataList = data["otherTeamDataList"] as List<object>;
            m_OtherTeamDataList.Clear();
            for (int ii = 0; ii < otherTeamDataList.Count; ++ii)
            {
                m_OtherTeamDataList.Add(new OtherTeamDataList(otherTeamDataList[ii] as Dictionary<string, object>));
            }
        }

        // All four balloons are hidden first. Only slots that have data are shown again, so stale
        // teams disappear.
        for (int ii = 0; ii < 4; ++ii)
        {
            m_OtherTeamInfoObj[ii].SetActive(false);
        }

        for (int ii = 0; ii < m_OtherTeamDataList.Count; ++ii)
        {
            if (ReadyOtherTeam(m_OtherTeamDataList[ii]))
            {
                // Ready teams get the colored balloon and tag sprites, and the others get the
                // _mono ones.
                m_OtherTeamBackgroundImg[ii].SetSprite(m_arTeamBalloonBackgroundImgName[ii], false);
                m_OtherTeamTagImg[ii].SetSprite(m_arTeamBalloonTeamTagImgName[ii], false);
            }
            else
            {
                m_OtherTeamBackgroundImg[ii].SetSprite(m_arTeamBalloonBackgroundImgMonoName[ii], false);
                m_OtherTeamTagImg[ii].SetSprite(m_arTeamBalloonTeamTagImgMonoName[ii], false);
            }

            uint[] viewFlag = { m_OtherTeamDataList[ii].viewFlag1, m_OtherTeamDataList[ii].viewFlag2 };
            uint[] iconId = { m_OtherTeamDataList[ii].iconId1, m_OtherTeamDataList[ii].iconId2 };
            string[] name = { m_OtherTeamDataList[ii].name1, m_OtherTeamDataList[ii].name2 };
            // Each of the two players gets an icon and name only if its view flag is 1 and its
            // icon id is non-zero. Otherwise the icon is hidden and the placeholder "ＷＡＩＴ..." is
            // shown.
            for(int jj = 0; jj < 2; ++jj)
            {
                if (viewFlag[jj] == 1 && iconId[jj] != 0)
                {
                    m_OtherTeamPlayerIcon[ii * 2 + jj].Initialize(MasterUserIcons.GetIconName(iconId[jj]), MasterUserIcons.GetAtlasName(), false, GetUserIconAtlas);
                    m_OtherTeamPlayerIcon[ii * 2 + jj].gameObject.SetActive(true);
                    m_OtherTeamPlayerNameText[ii * 2 + jj].text = name[jj];
                }
                else
                {
                    m_OtherTeamPlayerIcon[ii * 2 + jj].gameObject.SetActive(false);
                    m_OtherTeamPlayerNameText[ii * 2 + jj].text = "ＷＡＩＴ...";
                }
            }

            // 選出済みなら白いろ
            if (ReadyOtherTeam(m_OtherTeamDataList[ii]))
            {
                // Both name texts turn white when the team is ready and grey (192) otherwise,
                // including hidden second-player slots.
                m_OtherTeamPlayerNameText[ii * 2 + 0].color = new Color32(255, 255, 255, 255);
                m_OtherTeamPlayerNameText[ii * 2 + 1].color = new Color32(255, 255, 255, 255);
            }
            else
            {
                m_OtherTeamPlayerNameText[ii * 2 + 0].color = new Color32(192, 192, 192, 255);
                m_OtherTeamPlayerNameText[ii * 2 + 1].color = new Color32(192, 192, 192, 255);
            }

            // ステータスも決まってきます。
            if (ReadyOtherTeam(m_OtherTeamDataList[ii]))
            {
                m_OtherTeamStatusText[ii].color = new Color32(255, 243, 128, 255);
            }
            else
            {
                m_OtherTeamStatusText[ii].color = new Color32(192, 192, 192, 255);
            }
            m_OtherTeamStatusText[ii].text = m_OtherTeamDataList[ii].teamStatusName;

            // ダンジョン戦には 2PLも居ます。
            if(m_OtherTeamDataList[ii].viewFlag2 == 0)
            {
                m_OtherTeamPlayerIcon[ii * 2 + 1].gameObject.SetActive(false);
                m_OtherTeamPlayerNameText[ii * 2 + 1].gameObject.SetActive(false);
            }

            // The balloon is re-enabled only after all of its contents are set.
            m_OtherTeamInfoObj[ii].SetActive(true);
        }

        // The other-team area is hidden in campaign and tutorial battles regardless of the data
        // above.
        if (PlayerManager.BattleKind == eBattleKind.BattleCampaign
            || PlayerManager.BattleKind == eBattleKind.TutorialBattle)
        {
            m_OtherTeamInfoRootObj.SetActive(false);
        }
        else
        {
            m_OtherTeamInfoRootObj.SetActive(true);
        }

        return groupingData;
    }

    /// <summary>
    /// パーティー情報設定処理
    /// </summary>
    protected override void OnSetGroupingInfo()
    {
        // Ready kind i covers the 1-based member slots i*2+1 and i*2+2. For example, i = 1 covers
        // slots 3 and 4. Slots above MaxUnitCount are skipped.
        for (int i = 0; i < this.GroupingData.IsReadyKind.Length; i++)
        {
            // In solo play only the first two ready kinds, covering slots 1 to 4, are applied.
            if (!IsMultiPlay && i >= 2) break;

            int memberIndex = i * 2 + 1;
            if (MaxUnitCount >= memberIndex)
            {
                GetMemberItem((byte)memberIndex).SetLoading(this.GroupingData.IsReadyKind[i]);
            }

            memberIndex = i * 2 + 2;
            if (MaxUnitCount >= memberIndex)
            {
                GetMemberItem((byte)memberIndex).SetLoading(this.GroupingData.IsReadyKind[i]);
            }
        }

        // The ready button is refreshed after the member loading states, on every grouping update.
        SetReadyButton();
    }

    /// <summary>
    /// 1つ前の画面に戻る
    /// </summary>
    public override void GoBackPrevScreen()
    {
        // Clears the stored team data and sets mIsTranslating. It then stores transfer data for
        // the previous screen and fades out before switching screens.
        base.GoBackPrevScreen();

        // データを消去
        PlayerManager.Instance.SetTeamData(null);

        // 画面遷移後にダンジョンを開く可能性がある場合、切替ロードにする必要がある
        bool isChangeMap = true;

        mIsTranslating = true;


        switch (m_ePrevBackMenu)
        {
            // ※ダンジョン情報送る。
            case eScreenId.DungeonListMenu:
                // The dungeon list receives the dungeon kind, a popup flag of 1 and whether the
                // map is a tutorial map, as 1 or 0. Nothing is stored without map data.
                if (mMasterMapData != null)
                {
                    // ダンジョンリストを開く為のデータ.
                    SceneControlManager.Instance.SetTransferData(
                        "KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND",
                        MasterMapData.dungeonKind);
                    SceneControlManager.Instance.SetTransferData(
                        KeyConst.KEY_WORLDMAP_SHOW_AREA_DUNGEON_POPUP,
                        1);

                    SceneControlManager.Instance.SetTransferData(
                        KeyConst.KEY_WORLDMAP_SHOW_AREA_TUTORIAL,
                        TorokkoUtil.IsTutorialMap(mGroupingData.MapId) ? 1 : 0 );
                }
                isChangeMap = true;
                break;

            case eScreenId.BattleFrontTopMenu:
                // Both battle-front screens get the same stored transfer data back.
                SceneControlManager.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, m_BattleFrontTranferData);
                isChangeMap = false;
                break;

            case eScreenId.BattleCampaignMenu:
                SceneControlManager.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, m_BattleFrontTranferData);
                isChangeMap = false;
                break;
            default:
                break;
        }

        if (isChangeMap && !MenuManager.FadeIsOpen())
        {
            // After a 0.5-second fade, the screen switches and team chat is cleared.
            MenuManager.OpenFadeView(() =>
            {
                ScreenTransitions(m_ePrevBackMenu, true, false);
                m_ChatMenu.Clear(BaseChatMenu.eChatKind.Team);
            }, 0.5f, true);
        }
        else
        {
            MenuManager.OpenFadeView(() =>
            {
                ScreenTransitions(m_ePrevBackMenu, true, false);
                m_ChatMenu.Clear(BaseChatMenu.eChatKind.Team);
            }, 0.5f, true);            
        }
    }

    /// <summary>
    /// 自分退出
    /// </summary>
    public override void OnPersonalLeave()
    {
        // Ignored during the torokko animation.
        if (m_IsTorokkoAnimation)
        {
            return;
        }

        // The current polling state is saved so that an error which does not force a return can
        // restore it.
        var enable = this.PollingEnable;
        SetPollingEnable(false);
        MenuManager.OpenTapGuard(0.5f);
        m_QuAPICallbacks.Enqueue(() =>
        {
            var api = new NetworkAPI_TeamLeave();
            // Sends the Personal leave code. Success closes the tap guard and returns to the
            // previous screen.
            api.Run(NetworkAPI_TeamLeave.eLeaveCd.Personal, ret =>
            {
                MenuManager.CloseTapGuard();
                GoBackPrevScreen();
            }, ret =>
            {
                OpenErrorPopup(ret, () =>
                {
                    if (ServerErrorScreenBack(api))
                    {
                        GoBackPrevScreen();
                    }
                    else
                    {
                        SetPollingEnable(enable);
                        SetConnectingEnable(false);
                    }
                });
            });
        });
    }

    #region Tutorial

    /// <summary>
    /// Only the Grouping_1_1 step has an action here. It shows a balloon above the battle start
    /// button and an arrow beside it. The mask leaves only the button, balloon and arrow uncovered.
    /// </summary>
    private void StepTutorial()
    {
        TutorialController tutorial = TutorialController.Instance;
        var step = tutorial.GetCurrentStep();
        switch (step)
        {
            case eTutorialMenuStep.Grouping_1_1:
                {
                    var balloon = tutorial.ShowBalloon(
                        eTutorialMenuStep.Grouping_1_1,
                        eTutorialBalloonPosition.Top, 0.5f,
                        m_TutorialBattleStartButton, new Vector3(-4.0f, 70f, -800),0.0f);

                    var arrow = tutorial.ShowArrow(
                        eTutorialMenuStep.Grouping_1_1,
                        m_TutorialBattleStartButton,
                        new Vector3(30f, 0, -800), true);

                    tutorial.ShowMask(MenuManager.RootUI, 0f, null,
                        new Transform[] { m_TutorialBattleStartButton, 
                        balloon.CachedTransform, arrow.CachedTransform });
                }
                break;
        }
    }

    #endregion Tutorial

    #region MemberUnitDetail

    protected override void ShowUnitDetail(UserUnitData data, uint userId, string userName, bool isChangeUnitMode, bool isLoading)
    {

        // The list stays empty, so the detail view is initialized with no action buttons.
        List<ButtonData> buttonDatas = new List<ButtonData>();

        var dismissCallback = new System.Action(() =>
            {
                isDetailOpend = false;
                m_UnitDetailView = null;
            });

        // An open view is re-initialized in place. The dismiss callback clears m_UnitDetailView so
        // the next call opens a new popup.
        if (m_UnitDetailView == null)
        {
            m_UnitDetailView = MenuManager.OpenPopup<UnitDetailView>(v =>
            {

                v.Init(data, userId, userName , buttonDatas.ToArray(), isLoading);

            }, Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, d =>{

                dismissCallback();
            });
        }
        else
        {
            m_UnitDetailView.Init(data, userId, userName,  buttonDatas.ToArray(), isLoading);
        }

    }

    #endregion UnitDetail

    #region Override

    protected override bool FadeOutCheck()
    {
        // Stops with false whenever the base check fails, before any of the setup below runs.
        if (base.FadeOutCheck() == false)
        {
            return false;
        }

        TutorialController tutorial = TutorialController.Instance;

        if (m_CallRescueButtonRoot != null && MasterMapData != null)
        {
            // The rescue root shows only for BossSupportBattle maps. On solo maps it shows the
            // disabled button.
            m_CallRescueButtonRoot.SetActive(MasterMapData.battleKind == (uint)eMapBattleKind.BossSupportBattle);
            if (m_CallRescueButtonRoot.activeSelf == true && mMasterMapData.multiFlag != true)
            {
                m_AbleCallRescueButton.gameObject.SetActive(false);
                m_DisableCallRescueButton.SetActive(true);
            }
        }

        // ここチュートリアル
        if (tutorial.IsTutorial && !TutorialController.Instance.IsTutorialFreePlay &&!isPopupOpend)
        {
            // Offer, none and joined statuses step into the grouping tutorial sequence and show
            // its prompt. Any other status steps into the battle tutorial sequence.
            switch (this.GroupingData.Status)
            {
                case eBattleStatus.FriendOffer:
                case eBattleStatus.PublicOffer:
                case eBattleStatus.NoneOffer:
                case eBattleStatus.None:
                case eBattleStatus.Joined:

                    tutorial.StepTo(TorokkoConst.GROUPING_MENU_TUTORIAL_STEP_ARRAY);
                    StepTutorial();
                    break;
                default:

                    tutorial.StepTo(TorokkoConst.BATTLE_MENU_TUTORIAL_STEP_ARRAY);
                    break;
            }
        }
        return true;
    }

    // チャット ///////////////////////////////////////////////////////////////////////
    protected override void InitChat()
    {
        base.InitChat();

        // コールバック処理定義
        m_ChatMenu.OnSuccessGetChatAPI = (ulong groupId, List<ChatData> chatDataList) =>
        {
            if (!isFirstRecieveChat)
            {
                for (int i = 0; i < chatDataList.Count; i++)
                {
                    if (m_ChatMenu.IsChatKind(chatDataList[i].ChatGroupId, BaseChatMenu.eChatKind.Team))
                    {
                        ShowChatOnMember(chatDataList[i]);
                    }
                }
            }

            if (isFirstRecieveChat && m_ChatMenu.IsChatKind(groupId, BaseChatMenu.eChatKind.Team)) isFirstRecieveChat = false;
        };

        // Pushed messages are shown immediately, but only for the team chat group.
        m_ChatMenu.OnRecieveChatDataByPush = (ChatData chatData) =>
        {
            if (m_ChatMenu.IsChatKind(chatData.ChatGroupId, BaseChatMenu.eChatKind.Team))
            {
                ShowChatOnMember(chatData);
            }
        };

    }

    protected override void DestroyChatCallback()
    {
        base.DestroyChatCallback();
        // Both callbacks are detached after the base cleanup, so the lambdas above stop
        // referencing this menu.
        m_ChatMenu.OnSuccessGetChatAPI = null;
        m_ChatMenu.OnRecieveChatDataByPush = null;
    }

    #endregion

}
