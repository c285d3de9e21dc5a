/*
 * Shows the result screen after a battle arena match, using BattleResultBase's step queue.
 * Initialize reads the result dictionary, sets the win or lose layout and fills the reward grid.
 * It then queues steps with AddResultStep in display order: jingle and character pose, tap to
 * continue, stopping sounds, friend reward, experience gauge, cleared missions, the arena point
 * popup and, when the server sent its data, the FairyLanthanum share popup. StartStepping runs the
 * queue. Each step, or its popup's close handler, calls StepNext to advance. OnFinishedResult
 * chooses the next screen, and the SE region tracks the jingle's sound id so it can be stopped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleArenaResult : BattleResultBase
{
    [Header("----- BattleArenaResult -----------------")]
    [SerializeField]
    UnityEngine.UI.GridLayoutGroup m_RewardGridLayout;
    [SerializeField]
    ResultRewardItem m_BAR_RewardListItemPrefab;
    /// <summary>
    /// Cloned for every non-rare reward item.
    /// </summary>
    [SerializeField]
    Animator m_BAR_TreasureRewardGlitter;   // 報酬のグリッター
    /// <summary>
    /// Cloned for every reward item flagged as a rare treasure.
    /// </summary>
    [SerializeField]
    Animator m_BAR_FairyLanthanumRewardGlitter;   // 報酬のグリッター

    /// <summary>
    /// Active only when winCount is above zero. The no-reward root takes its place otherwise.
    /// </summary>
    [SerializeField]
    GameObject m_BAR_RootRewardList;
    [SerializeField]
    GameObject m_BAR_RootNoRewardList;
    
    [SerializeField]
    GameObject m_ObjWinRoot;
    [SerializeField]
    GameObject m_ObjLoseRoot;
    [SerializeField]
    Text m_TxtWin;

    [SerializeField]
    GameObject m_ObjPointRoot;
    [SerializeField]
    GraphicFontText m_TxtAddArenaPoint;
    [SerializeField]
    GraphicFontText m_TxtAddExp;

    BattleResultMenu m_ResultMenu;
    /// <summary>
    /// Null when "memberData" is missing or fails to parse. In that case the friend reward step is
    /// not queued.
    /// </summary>
    ResultFriendData m_FriendData;
    
    /// <summary>
    /// Pool of reward items reused by index across SetRewardData calls.
    /// </summary>
    List<ResultRewardItem> m_BAR_RewardItemList = new List<ResultRewardItem>();

    /// <summary>
    /// Filled from "sendRareTreasureChallenge" and handed to FairyLanthanumView. The lists are
    /// cleared before each fill.
    /// </summary>
    private List<FairyLanthanumUserData> m_FLFriendList = new List<FairyLanthanumUserData>();
    private List<FairyLanthanumUserData> m_FLGuildList = new List<FairyLanthanumUserData>();
    private List<FairyLanthanumUserData> m_FLLineFriendList = new List<FairyLanthanumUserData>();
    /// <summary>
    /// Every branch fades first. A tutorial returns to BattleModeSelectMenu, a grouping request
    /// sets "DUNGEON_INFO_POP" and opens GroupingMenu, and anything else returns to
    /// BattleArenaMenu.
    /// </summary>
    protected override void OnFinishedResult(bool sendGroupingFlg)
    {
        base.OnFinishedResult(sendGroupingFlg);

        // Is Tutorial
        if(TutorialController.Instance.IsTutorial)
        {
            Debug.Log("GetCurrentStep : " + TutorialController.Instance.GetCurrentStep());
            MenuManager.OpenFadeView(() =>
            {
                m_ResultMenu.ScreenTransitions(eScreenId.BattleModeSelectMenu, true);
            });
        }
        else
        {
            if(sendGroupingFlg)
            {
                MenuManager.OpenFadeView(() =>
                {
                    SceneControlManager.Instance.SetTransferData("DUNGEON_INFO_POP", true);
                    m_ResultMenu.ScreenTransitions(eScreenId.GroupingMenu);
                });
            }
            else
            {
                MenuManager.OpenFadeView(() =>
                {
                    m_ResultMenu.ScreenTransitions(eScreenId.BattleArenaMenu);
                });
            }
        }
    }

    public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData)
    {
        // Stepping starts after START_DELAY on a win and without delay on a loss.
        float delaytime = START_DELAY;

        SoundManager.FadeBGMVolume(START_DELAY, TorokkoSound.GetBGMDownVolume());

        m_ResultMenu = menu;

        // Any exception while reading or building the member data leaves m_FriendData null instead
        // of aborting the result screen.
        try
        {
            m_FriendData = new ResultFriendData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData"));
        }
        catch (Exception)
        {
            m_FriendData = null;
        }

        UpdateMyData(resultData);
        InitializeCommon(new BattleResultData(resultData));

        if (m_ResultData.memberUnitList != null)
        {
            // キャラ立ち絵を生成する
            InitChara(m_ResultData.memberUnitList, (chara) =>
            {
                chara.PlayAnimation(AppealUnit.eAnimation.None, 0.0f);
            });
        }

        // BattleArenaResult
        if(m_ResultData.battleArenaPointData.winCount > 0)
        {
            AddResultStep(() =>
            {
                PlayJingle(SoundConst.ResultWin);
                PlayCharaAnimation(AppealUnit.eAnimation.Win);
                StepNext();
            });
        }
        else
        {
            AddResultStep(() =>
            {
                PlayJingle(SoundConst.ResultLose);
                PlayCharaAnimation(AppealUnit.eAnimation.Lose);
                StepNext();
            });

            delaytime = 0.0f;
        }

        // 連勝していれば報酬表示
        if (m_ResultData.battleArenaPointData.winCount > 0)
        {
            m_BAR_RootRewardList.SetActive(true);
            m_BAR_RootNoRewardList.SetActive(false);

            m_ObjWinRoot.SetActive(true);
            m_ObjLoseRoot.SetActive(false);

            // 報酬内容を格納
            SetRewardData();

            // バトルアリーナポイント情報を表示する
            if(m_ResultData.battleArenaPointData.winCount > 1)
            {
                m_TxtWin.text = string.Format("{0}連勝", m_ResultData.battleArenaPointData.winCount);
            }
            else
            {
                m_TxtWin.text = string.Format("1勝");
            }

            // アリーナポイント、経験値
            m_TxtAddArenaPoint.text = string.Format("{0}", m_ResultData.battleArenaPointData.addPoint);
            m_TxtAddExp.text = string.Format("{0}", m_ResultData.battleArenaPointData.addExp);

            m_ObjPointRoot.SetActive(true);
        }
        else
        {
            // 負けてるなら表示なし
            m_BAR_RootRewardList.SetActive(false);
            m_BAR_RootNoRewardList.SetActive(true);

            m_ObjWinRoot.SetActive(false);
            m_ObjLoseRoot.SetActive(true);

            m_ObjPointRoot.SetActive(false);
        }

        // This step does not call StepNext. The queue waits here until OnTapScreen advances it.
        AddResultStep(() =>
        {
            SetTapScreenButton(true);
        });

        AddResultStep(() =>
        {
            StopAllSE();
            StepNext();
        });

        // なかま表示
        if (m_FriendData != null)
        {
            AddResultStep(() =>
            {
                // The mask is shown before the total reward view, which calls StepNext when done.
                m_Mask.gameObject.SetActive(true);
                ShowTotalReward(m_ResultData, m_FriendData, StepNext);
            });
        }

        // プレイヤーの経験値表示
        if (m_ResultData.levelData != null && m_ResultData.levelData.IsExpChanged)
        {
            AddResultStep(() =>
            {
                ShowExperienceGauge(StepNext);
            });
        }

        // ミッション表示
        if (m_ResultData.missionData != null)
        {
            // Queued only if at least one mission has the Clear kind.
            if (m_ResultData.missionData.Find(m => m.clearKind == ResultMissionData.eClearKind.Clear) != null)
            {
                AddResultStep(() =>
                {
                    ShowMissionResult();
                });
            }
        }

        // バトルアリーナポイント
        AddResultStep(() =>
        {
            // Always queued. The popup is not cancelable, so only its close handler advances the
            // queue.
            OpenBattleArenaPointPopup();
        });

        if(resultData.ContainsKey("sendRareTreasureChallenge"))
        {
            // Friend and guild lists may come back null and are then skipped. A missing
            // "lineFriendList" key becomes an empty list. Each entry is cast to a dictionary.
            Dictionary<string, object> sendRareTreasureChallenge = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "sendRareTreasureChallenge", false);
            if(sendRareTreasureChallenge != null)
            {
                List<object> friendList      = DataGetter.GetDictData<List<object>>(sendRareTreasureChallenge, "friendList", false);
                List<object> guildList       = DataGetter.GetDictData<List<object>>(sendRareTreasureChallenge, "guildMemberList", false);
                List<object> lineFriendList;
                if(sendRareTreasureChallenge.ContainsKey("lineFriendList"))
                {
                    lineFriendList = DataGetter.GetDictData<List<object>>(sendRareTreasureChallenge, "lineFriendList", false);
                }
                else
                {
                    lineFriendList = new List<object>();
                }

                m_FLFriendList.Clear();
                m_FLGuildList.Clear();
                m_FLLineFriendList.Clear();

                // データの格納
                if(friendList != null)
                {
                	for(int i = 0; i < friendList.Count; ++i)
                	{
                	    FairyLanthanumUserData flButtonData = new FairyLanthanumUserData((Dictionary<string, object>)friendList[i]);
                	    m_FLFriendList.Add(flButtonData);
                	}
                }
        	    
                if(guildList != null)
                {
                	for(int j = 0; j < guildList.Count; ++j)
                	{
                	    FairyLanthanumUserData flButtonData = new FairyLanthanumUserData((Dictionary<string, object>)guildList[j]);
                	    m_FLGuildList.Add(flButtonData);
                	}
                }

                if(lineFriendList != null)
                {
                    for(int k = 0; k < lineFriendList.Count; ++k)
                    {
                        FairyLanthanumUserData flButtonData = new FairyLanthanumUserData((Dictionary<string, object>)lineFriendList[k]);
                        m_FLLineFriendList.Add(flButtonData);
                    }
                }

                AddResultStep(() =>
                {
                    ShowFairyLanthanum();
                });
            }
        }

        // Runs the queued steps after delaytime and closes any tips shown while loading.
        StartStepping(delaytime);
        MenuManager.CloseTips();
    }

    void SetRewardData()
    {
        // The prefab is deactivated, so new clones start inactive until each one is set up and
        // shown below.
        Transform rootTrans_RewardList = m_RewardGridLayout.transform;
        // PrefabのActiveはOFF
        m_BAR_RewardListItemPrefab.gameObject.SetActive(false);

        // 報酬を格納
        for (int k = 0; k < m_ResultData.battleArenaPointData.battleRewardList.Count; ++k)
        {
            ResultRewardItem item;
            // Pool items are reused first. For example, with two pooled items and three rewards,
            // indices 0 and 1 are reused and index 2 is instantiated and added.
            if (k < m_BAR_RewardItemList.Count)
            {
                item = m_BAR_RewardItemList[k];
            }
            else
            {
                item = Instantiate(m_BAR_RewardListItemPrefab, rootTrans_RewardList);
                m_BAR_RewardItemList.Add(item);
            }

            // Rare
            if(m_ResultData.battleArenaPointData.battleRewardList[k].rareTreasureFlag == true)
            {
                // Every call gives the item a fresh glitter instance chosen by the rare-treasure
                // flag.
                item.SetGlitter(Instantiate(m_BAR_FairyLanthanumRewardGlitter));
            }
            else
            {
                item.SetGlitter(Instantiate(m_BAR_TreasureRewardGlitter));
            }
            item.gameObject.SetActive(true);
            item.Initialize(m_ResultData.battleArenaPointData.battleRewardList[k]);
            item.PlayGetAnimation();
        }
    }

    void OpenBattleArenaPointPopup()
    {
        MenuManager.OpenPopup<BAPointPopup>((BAPointPopup view) =>
        {
            // Passes the point data together with its first and second class to the popup.
            view.Init(m_ResultData.battleArenaPointData, m_ResultData.battleArenaPointData.firstClass, m_ResultData.battleArenaPointData.secondClass, false);
        }, (Dialog dialog) =>
        {
            StepNext();
        }).SetCancelable(false);
    }

    void ShowFairyLanthanum()
    {
        MenuManager.OpenPopup<FairyLanthanumView>((FairyLanthanumView view) =>
        {
            view.Initialize(m_FLFriendList, m_FLGuildList, m_FLLineFriendList, TextGetter.Get("FairyLanthanum_Title"));
        }, 0f, (Dialog dialog) =>
        {
            // The queue resumes when the popup closes.
            StepNext();
        });
    }

    void ShowMissionResult()
    {
        MenuManager.OpenPopup<BattleResultMissionView>((BattleResultMissionView view) =>
        {
            view.Initialize(m_ResultData.missionData);
        }, 0f, (Dialog dialog) =>
        {
            // The queue resumes when the mission popup closes.
            StepNext();
        });
    }

    #region SE
    /// <summary>
    /// Zero means no jingle is being tracked.
    /// </summary>
    uint m_SoundID = 0;

    /// <summary>ジングル再生</summary>
    void PlayJingle(string name, float delay = 0.0f)
    {
        // BGM is lowered at once, and stopJingleCallBack is registered with PlaySE. When invoked,
        // it restores the master BGM volume over START_DELAY and clears the id.
        SoundManager.FadeBGMVolume(0.0f, TorokkoSound.GetBGMDownVolume());
        m_SoundID = SoundManager.PlaySE(name, 1f, stopJingleCallBack, false, delay);
    }

    void stopJingleCallBack()
    {
        SoundManager.FadeBGMVolume(START_DELAY, PlayerManager.Instance.GetMasterVolumeBGM());
        m_SoundID = 0;
    }

    /// <summary>リザルトで鳴らしている全てのSEを止める</summary>
    public override void StopAllSE()
    {
        // Besides the base sounds, stops the tracked jingle directly and resets the id so it is
        // not stopped twice.
        base.StopAllSE();
        if (m_SoundID != 0)
        {
            Debug.Log("m_SoundID : " + m_SoundID);
            SoundManager.StopSEDirect(m_SoundID);
            m_SoundID = 0;
        }
    }
    #endregion

    /// <summary>
    /// Empty override, so the skip button has no effect on this result screen.
    /// </summary>
    public override void OnClickSkip() {

    }

    public override void OnTapScreen() {
        base.OnTapScreen();
        // Advances the queue, which releases the tap-to-continue step.
        StepNext(0);
    }
}
