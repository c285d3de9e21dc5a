/*
 * Plays a normal battle's result screen as a queue of steps. Initialize adds the steps in display
 * order through AddResultStep and then starts the queue. Each step moves on by calling StepNext,
 * either at once or from a popup or animation callback. The queue pauses at the step that turns on
 * the tap button, and OnTapScreen resumes it. PlayJingle, stopJingleCallBack and StopAllSE share
 * the jingle ID in m_SoundID. OnClickSkip fast-forwards the mark animation named by
 * m_AnimationStatus, and OnFinishedResult picks the next screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalBattleResult : BattleResultBase
{
    private const float LOSE_START_DELAY = 0f;

    /** バトル結果メニュー初期化用クラスインスタンスの保存 */
    private BattleResultMenu m_ResultMenu;
    /** フレンドユーザーデータ */
    private ResultFriendData m_FriendData;
    /** SE鳴りやみ対象追加 */
    uint m_SoundID = 0;

    private bool m_TapScreen = false;

    /// <summary>
    /// Filled only from the "sendRareTreasureChallenge" data in Initialize and shown together by
    /// ShowFairyLanthanum; all three lists are cleared before each refill.
    /// </summary>
    private List<FairyLanthanumUserData> m_FLFriendList = new List<FairyLanthanumUserData>();
    private List<FairyLanthanumUserData> m_FLGuildList = new List<FairyLanthanumUserData>();
    private List<FairyLanthanumUserData> m_FLLineFriendList = new List<FairyLanthanumUserData>();

    /// <summary>
    /// 編成メニューに遷移できるか
    /// </summary>
    /// <param name="sendGroupingFlg"></param>
    protected override void OnFinishedResult(bool sendGroupingFlg)
    {
        // With sendGroupingFlg the fade leads to the grouping menu with the "DUNGEON_INFO_POP"
        // transfer flag set; otherwise it moves forward to the dungeon battle menu and passes
        // dungeonKind as transfer data.
        if (sendGroupingFlg)
        {
            MenuManager.OpenFadeView(() =>
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("DUNGEON_INFO_POP", true);
                this.m_ResultMenu.ScreenTransitions(eScreenId.GroupingMenu, true, false);
            }, 0.5f, true);
            return;
        }
        MenuManager.OpenFadeView(() =>
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.DungeonBattleMenu, true, false);
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_WORLDMAP_SHOW_AREA_DUNGEON_KIND", this.m_ResultData.dungeonKind);
            this.m_ResultMenu.ScreenTransitions(eScreenId.DungeonBattleMenu, true, false);
        }, 0.5f, true);
    }

    private void ShowMissionResult()
    {
        // The popup's close callback advances the queue, so this step lasts until the player
        // closes the mission view.
        MenuManager.OpenPopup<BattleResultMissionView>(view =>
        {
            view.Initialize(m_ResultData.missionData);
        }, 0, _ =>
        {
            StepNext();
        });
    }

    private void ShowFairyLanthanum()
    {
        MenuManager.OpenPopup<FairyLanthanumView>(view =>
        {
            view.Initialize(m_FLFriendList, m_FLGuildList, m_FLLineFriendList, TextGetter.Get("FairyLanthanum_Title"));
        }, 0, _ =>
        {
            StepNext();
        });
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="menu"></param>
    public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData)
    {
        // Turns BGM down to the level from GetBGMDownVolume(0.3f) before any result step starts.
        SoundManager.FadeBGMVolume(BattleResultBase.START_DELAY, TorokkoSound.GetBGMDownVolume(0.3f));

        m_ResultMenu = menu;
        try
        {
            // Any exception while reading "memberData" leaves m_FriendData null, and that null is
            // passed as is to ShowTotalReward later.
            this.m_FriendData = new ResultFriendData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData", false));
        }
        catch (Exception)
        {
            this.m_FriendData = null;
        }
        //救済IDのユーザデータを更新
        UpdateMyData(resultData);

        // 結果表示（Common）の初期化
        this.InitializeCommon(new BattleResultData(resultData));

        // キャラの初期化
        this.InitChara(m_ResultData.memberUnitList, chara => { chara.PlayAnimation(AppealUnit.eAnimation.None, 0f); });

        // 報酬リストの生成
        this.InitReward(m_ResultData.rewardList);

        // 先に演出をスキップするかどうかのフラグ
        float actionnStartTime = BattleResultBase.START_DELAY;

        // For a non-Get result the two conditions below are exact complements. A ranking other
        // than 1 with no MVP, md or ls flag gets the lose jingle and the Lose animation; anything
        // else gets the normal jingle. For example, ranking 2 with mvpFlag set takes the second
        // branch. A Get result adds neither step and uses the win step further down.
        if ((m_ResultData.resultKind != global::BattleResultData.eResultKind.Get)
                && (m_ResultData.ranking != 1) && (!m_ResultData.mvpFlag) && (!m_ResultData.mdFlag) && (!m_ResultData.lsFlag) )
        {
            this.AddResultStep(() =>
            {
                // SE再生
                PlayJingle(SoundConst.ResultLose);

                this.PlayCharaAnimation(AppealUnit.eAnimation.Lose, 0f);
                this.StepNext();
            });
            // When a jingle step comes first, the queue starts with no delay; only a Get result
            // keeps the START_DELAY start.
            actionnStartTime = 0f;
        }
        if ((m_ResultData.resultKind != global::BattleResultData.eResultKind.Get) &&
                ( (m_ResultData.ranking == 1) || (m_ResultData.mvpFlag) || (m_ResultData.mdFlag) || (m_ResultData.lsFlag)))
        {
            this.AddResultStep(() =>
            {
                // SE再生
                PlayJingle(SoundConst.ResultNormal);
                this.StepNext();
            });
            actionnStartTime = 0f;
        }

        //宝箱演出再生
        this.AddResultStep(this.ShowResultTreasure);
        //MVP演出再生
        this.AddResultStep(this.ShowResultMVP);
        //初回ボーナス演出再生
        this.AddResultStep(this.ShowResultFirst);
        //勝利
        if (m_ResultData.resultKind == global::BattleResultData.eResultKind.Get)
        {
            this.AddResultStep(() =>
            {
                // SE再生
                PlayJingle(SoundConst.ResultWin);

                this.PlayCharaAnimation(AppealUnit.eAnimation.Win);

                this.StepNext();
            });
        }
        //スキップ有効
        this.AddResultStep(() =>
        {
            // This step does not call StepNext, so the queue waits here until OnTapScreen advances
            // it.
            this.SetTapScreenButton(true);
        });
        this.AddResultStep(() =>
        {
            Debug.Log("SetTapScreenButton の次");
            // Runs right after the tap, so a jingle that is still sounding is cut before the
            // perfect bonus and reward summary.
            this.StopAllSE();
            this.StepNext();
        });
        //完全決着ボーナスの達成演出
        if (m_ResultData.perfectBonusReward != null)
        {
            // Added only when a perfect bonus reward exists; the popup's close callback moves the
            // queue on.
            this.AddResultStep(this.OpenPerFectBonesPopup);
        }
        //報酬獲得数演出再生
        this.AddResultStep(() =>
        {
            // m_Mask is switched on before the reward summary, and ShowTotalReward receives
            // StepNext as its finish callback.
            this.m_Mask.gameObject.SetActive(true);
            this.ShowTotalReward(this.m_ResultData, this.m_FriendData, new Action(this.StepNext));
        });
        //Lv経験値ゲージ演出再生
        if (m_ResultData.levelData != null
                && m_ResultData.levelData.IsExpChanged)
        {
            this.AddResultStep(() =>
            {
                this.ShowExperienceGauge(new System.Action(this.StepNext));
            });
        }

        // The mission popup step is queued only when at least one mission entry has the Clear
        // kind.
        if (m_ResultData.missionData.Find(m => m.clearKind == ResultMissionData.eClearKind.Clear) != null)
        {
            this.AddResultStep(this.ShowMissionResult);
        }

        if (resultData.ContainsKey("sendRareTreasureChallenge"))
        {
            Dictionary<string, object> data = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "sendRareTreasureChallenge", false);
            if (data != null)
            {
                //協力クエストフレンドIDリスト
                List<object> friendList = DataGetter.GetDictData<List<object>>(data, "friendList", false);
                //協力クエストギルドIDリスト
                List<object> guildList = DataGetter.GetDictData<List<object>>(data, "guildMemberList", false);
                List<object> lineFriendList;
                // A missing "lineFriendList" key gives an empty list; friend and guild lists that
                // come back null are skipped below.
                if (data.ContainsKey("lineFriendList"))
                {
                    lineFriendList = DataGetter.GetDictData<List<object>>(data, "lineFriendList", false);
                }
                else
                {
                    lineFriendList = new List<object>();
                }

                this.m_FLFriendList.Clear();
                this.m_FLGuildList.Clear();
                this.m_FLLineFriendList.Clear();

                if (friendList != null)
                {
                    for (int i = 0; i < friendList.Count; i++)
                    {
                        // Each entry must be a Dictionary<string, object>; any other type makes
                        // the cast throw.
                        FairyLanthanumUserData userData = new FairyLanthanumUserData((Dictionary<string, object>)friendList[i]);

                        this.m_FLFriendList.Add(userData);
                    }
                }

                if (guildList != null)
                {
                    for (int i = 0; i < guildList.Count; i++)
                    {
                        FairyLanthanumUserData userData = new FairyLanthanumUserData((Dictionary<string, object>)guildList[i]);

                        this.m_FLGuildList.Add(userData);
                    }
                }

                if (lineFriendList != null)
                {
                    for (int i = 0; i < lineFriendList.Count; i++)
                    {
                        FairyLanthanumUserData userData = new FairyLanthanumUserData((Dictionary<string, object>)lineFriendList[i]);

                        this.m_FLLineFriendList.Add(userData);
                    }
                }

                // The popup step is added whenever the challenge data exists, even if all three
                // lists end up empty.
                this.AddResultStep(this.ShowFairyLanthanum);
            }
        }

        //リザルト開始
        this.StartStepping(actionnStartTime);

        //ここでリザルトに伴い、ヒント表示終了
        MenuManager.CloseTips();
    }

    /// <summary>
    /// 完全決着ボーナス演出の為のポップアップを表示
    /// </summary>
    private void OpenPerFectBonesPopup()
    {
        // The popup's close callback advances the queue.
        MenuManager.OpenPopup<BattleResultPerfectBonusPopup>(view =>
        {
            view.Init(m_ResultData.perfectBonusReward);
        }, _ =>
        {
            StepNext();
        });
    }

    /// <summary>
    /// スキップボタンを押した時のフラグ処理
    /// </summary>
    public override void OnClickSkip()
    {
        //ここで連続して押せないように制御
        if (!this.SetSkip())
        {
            // SetSkip returning false ends the call here, which stops repeated presses from
            // skipping again.
            return;
        }

        //試験的に強制スキップ
        switch (m_AnimationStatus)
        {
            // Only the mark animation named by m_AnimationStatus is skipped; every other status
            // does nothing here.
            case (int)Consts.eResultStep.cResultStep_TreasureAnimation:
                this.m_ResultTreasureMark.Skip();
                break;

            case (int)Consts.eResultStep.cResultStep_MVPAnimation:
                this.m_MVPMark.Skip();
                break;

            case (int)Consts.eResultStep.cResultStep_FirstAnimation:
                this.m_FirstMark.Skip();
                break;

            case BattleResultBase.NONE:
            case BattleResultBase.GET_GAME_TEXT:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ジングル再生
    /// </summary>
    /// <param name="name"></param>
    void PlayJingle(string name)
    {
        // BGMを消す
        SoundManager.FadeBGMVolume(0f, TorokkoSound.GetBGMDownVolume(0.3f));
        
        // stopJingleCallBack is registered as the end callback so BGM comes back afterwards, and
        // the stored ID lets StopAllSE cut the jingle early.
        m_SoundID = SoundManager.PlaySE(name
            , 1f
            , new SoundManager.PlayEnd(this.stopJingleCallBack)
            , false
            , 0f
            );
    }
    
    void stopJingleCallBack()
    {
        Debug.Log("called stopJingleCallBack");

        // Brings BGM back to the player's master BGM volume once the jingle ends.
        SoundManager.FadeBGMVolume(BattleResultBase.START_DELAY,
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
  
        m_SoundID = 0;
    }

    
    /// <summary>
    /// SE鳴りやみ
    /// </summary>
    /// BattleResultMenu.Modeからコール　リザルト終了時にBGM等を動きに合わせてかけるため
    public override void StopAllSE()
    {
        base.StopAllSE();

        // Does nothing beyond the base call when no jingle is tracked; the ID is cleared after
        // stopping, so a second call also does nothing.
        if (m_SoundID != 0)
        {
            Debug.Log("m_SoundID : " + m_SoundID);
            // SE停止
            SoundManager.StopSEDirect(m_SoundID);
            m_SoundID = 0;
        }
    }

    public override void OnTapScreen()
    {
        base.OnTapScreen();
        // Advances with no delay, releasing the step that waits after the tap button appears.
        this.StepNext(0f);
    }
}
