/*
 * Drives the battle campaign result screen as a queue of steps. Initialize reads friend data, its
 * own data, the common result and the campaign point data, sets up characters and rewards, then
 * queues the jingles, the treasure, MVP and first displays, a wait for a tap, optional bonus
 * popups, the reward and experience displays, the mission result and the set result popup, and
 * starts them with StartStepping. Each step moves on through StepNext, called directly or from a
 * popup's close callback. Update shows each campaign point label once its reward animation ends,
 * and OnFinishedResult picks the next screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニバースバトル：キャンペーンの結果画面クラス
/// </summary>
public class BattleCampaignResult : BattleResultBase
{

    const float LOSE_START_DELAY = 0f;
    [SerializeField] GraphicFontText m_txtTreasurePt;
    [SerializeField] GraphicFontText m_txtMvpPt;
    [SerializeField] GraphicFontText m_txt1stPt;
    
    BattleResultMenu m_ResultMenu;      //バトルリザルトメニュー
	ResultFriendData m_FriendData;
	BattleCampaignPointData m_PointData;
    /// <summary>
    /// Nonzero only while a jingle started by PlayJingle is tracked; cleared when the jingle ends
    /// or is stopped.
    /// </summary>
    uint m_SoundID = 0;     //ジングルのサウンドID

    /// <summary>
    /// リザルト終了時の画面遷移
    /// </summary>
    protected override void OnFinishedResult(bool sendGroupingFlg)
    {
        // With grouping requested, a fade runs first and the grouping menu is told to return to
        // the battle-front top menu; otherwise that top menu opens directly. Both paths pass
        // transfer data selecting eBattleFrontMenu.BattleCampaign.
        if (sendGroupingFlg)
        {
            MenuManager.OpenFadeView(() =>
            {
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_GROUPING_BACKMENU", eScreenId.BattleFrontTopMenu);
                SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign, null));
                m_ResultMenu.ScreenTransitions(eScreenId.GroupingMenu, true, false);
            }, 0.5f, true);
        }
        else
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.BattleCampaign, null));
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward((int)eScreenId.BattleFrontTopMenu, true, false);
        }
    }

    public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData)
    {
        SoundManager.FadeBGMVolume(START_DELAY, TorokkoSound.GetBGMDownVolume(0.3f));
        m_ResultMenu = menu;

        m_txtTreasurePt.gameObject.SetActive(false);
        m_txtMvpPt.gameObject.SetActive(false);
        m_txt1stPt.gameObject.SetActive(false);

        // Any exception while reading member data leaves m_FriendData null, and the rest of the
        // result still builds.
        try
        {
            m_FriendData = new ResultFriendData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData", false));
        }
        catch (System.Exception)
        {
            m_FriendData = null;
        }
        UpdateMyData(resultData);

        //----------------------
        // リザルトデータ解析/初期化
        //----------------------
        InitializeCommon(new BattleResultData(resultData));

        // The dictionary indexer throws if the key is absent, so the result data must carry
        // battleCampaignPointData.
        m_PointData = new BattleCampaignPointData(resultData["battleCampaignPointData"] as Dictionary<string, object>);

        // キャラ初期化
        InitChara( m_ResultData.memberUnitList, (chara) =>
        {
            //勝敗判定前なのでIdleでのみ対応している
            chara.PlayAnimation(AppealUnit.eAnimation.None);
        });

        // 報酬初期化
        InitReward( m_ResultData.rewardList );

        //------------------
        // リザルト表示開始
        //------------------
        float fFirstDelay = START_DELAY;

        //敗北時
        if ( m_ResultData.resultKind != BattleResultData.eResultKind.Get
            && m_ResultData.ranking != 1
            && !m_ResultData.mvpFlag
            && !m_ResultData.mdFlag
            && !m_ResultData.lsFlag )
        {
            // The two jingle checks split every non-win result: with no first place and no MVP, md
            // or ls flag the lose jingle plays, otherwise the normal one, and either way stepping
            // starts with no delay. A win keeps START_DELAY and plays its jingle after the
            // treasure, MVP and first steps.
            AddResultStep(() => {
                PlayJingle(SoundConst.ResultLose);
                PlayCharaAnimation(AppealUnit.eAnimation.Lose);

                StepNext();
            });

            //演出順番が違うので調整
            fFirstDelay = LOSE_START_DELAY;
        }

        //1st/MVP/奴隷解放
        if ( m_ResultData.resultKind != BattleResultData.eResultKind.Get ) {
            if ( m_ResultData.ranking == 1 || m_ResultData.mvpFlag || m_ResultData.mdFlag || m_ResultData.lsFlag ) {
                AddResultStep(() => {
                    PlayJingle(SoundConst.ResultNormal);

                    StepNext();
                });
                //演出順番が違うので調整
                fFirstDelay = LOSE_START_DELAY;
            }
        }

        //宝箱取得表示
        AddResultStep(ShowResultTreasure);
        //MVP取得表示
        AddResultStep(ShowResultMVP);
        //1st取得表示
        AddResultStep(ShowResultFirst);
        //勝利時
        if (m_ResultData.resultKind == BattleResultData.eResultKind.Get )
        {
		    AddResultStep(() => {
                PlayJingle(SoundConst.ResultWin);
                PlayCharaAnimation(AppealUnit.eAnimation.Win);

                StepNext();
            });
        }

        // This step never calls StepNext; the queue waits here until OnTapScreen advances it.
        AddResultStep(() => {
            //タップボタンの表示
            SetTapScreenButton(true);
        });

        // Stops the jingle before the popups and reward displays that follow.
        AddResultStep(() => {
            Debug.Log("SetTapScreenButton の次");
            //ジングルを停止
            StopAllSE();
            StepNext();
        });

        //　スペシャルボーナス達成というポップアップ
        if (m_ResultData.perfectBonusReward != null)
        {
            AddResultStep(OpenPerFectBonesPopup);
        }
        
        //報酬表示
        AddResultStep( () => {
            //レベルゲージが表示される分だけ
            m_Mask.gameObject.SetActive(true);

            ShowTotalReward(m_ResultData, m_FriendData, () =>
            {
                StepNext();
            });
        });
        
        //レベルゲージ表示
        if( m_ResultData.levelData != null && m_ResultData.levelData.IsExpChanged )
        {
            AddResultStep(() => {
                ShowExperienceGauge(() =>
                {
                    StepNext();
                });
            });
        }

        // The mission popup is queued only when at least one mission has clear kind Clear.
        if (m_ResultData.missionData.Find(delegate (ResultMissionData m)
        {
            return m.clearKind == ResultMissionData.eClearKind.Clear;
        }) != null)
        {
            AddResultStep(ShowMissionResult);
        }
        
        //BC獲得BP数を表示
        if (m_PointData.battleSetResultFlag != 0)
        {
            // Last queued step; the queue moves on when this popup's dialog closes.
            AddResultStep(OpenBattleSetResultPopup);
        }

        StartStepping(fFirstDelay);

        //Tips非表示
        MenuManager.CloseTips();
    }
    /// <summary>
    /// ミッション達成リザルト
    /// </summary>
    private void ShowMissionResult()
    {
        MenuManager.OpenPopup<BattleResultMissionView>(view =>
        {
            view.Initialize(m_ResultData.missionData);
        }, LOSE_START_DELAY, dialog =>
        {
            StepNext();
        });
    }
    /// <summary>
    /// 獲得報酬の表示を管理
    /// </summary>
    private void Update()
    {
        // Does nothing until result data exists, and nothing at all for results without a set
        // result.
        if (m_ResultData == null)
        {
            return;
        }

        if( m_PointData.battleSetResultFlag == 0)
        {
            return;
        }

        //宝箱を獲得したかどうか
        if (m_TreasureExpReward != null && m_TreasureExpReward.IsAnimationFinished
            && !m_txtTreasurePt.gameObject.activeSelf)
        {
            // Each point label appears once its reward item's animation has finished; the
            // activeSelf check keeps it from being set again on later frames.
            m_txtTreasurePt.text = string.Format("+{0}", m_PointData.treasurePoint);
            m_txtTreasurePt.gameObject.SetActive(true);
        }

        //MVPをとったかどうか
        if (m_MVPRewardItem != null && m_MVPRewardItem.IsAnimationFinished
            && !m_txtMvpPt.gameObject.activeSelf)
        {
            m_txtMvpPt.text = string.Format("+{0}", m_PointData.mvpPoint);
            m_txtMvpPt.gameObject.SetActive(true);
        }

        //1stをとったかどうか
        if (m_FirstRewardItem != null && m_FirstRewardItem.IsAnimationFinished
            && !m_txt1stPt.gameObject.activeSelf)
        {
            m_txt1stPt.text = string.Format("+{0}", m_PointData.firstPoint);
            m_txt1stPt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// スキップ
    /// </summary>
    public override void OnClickSkip()
    {
        // Marks are skipped only when SetSkip allows it; status 1, 2 and 3 map to the treasure,
        // MVP and first marks, and any other value needs nothing.
        if (!SetSkip())
        {
            return;
        }
        //通常の表示に遷移中なら即時表示させる
        switch (m_AnimationStatus)
        {
            case 1:
                //宝箱
                m_ResultTreasureMark.Skip();
                break;
            case 2:
                //MVP
                m_MVPMark.Skip();
                break;
            case 3:
                //1st
                m_FirstMark.Skip();
                break;
            case 0:
            case 9999:
            default:
                break;
        }
    }

    void PlayJingle( string name )
    {
        //ボリュームオフの分を考慮してBGMの音量を変更する
        SoundManager.FadeBGMVolume(0f, TorokkoSound.GetBGMDownVolume(0.3f));
        // The BGM drops at once; stopJingleCallBack brings it back to the master volume over
        // START_DELAY and clears the ID when the jingle ends.
        m_SoundID = SoundManager.PlaySE(name, 1f, stopJingleCallBack);
    }
    private void stopJingleCallBack()
    {
        Debug.Log("called stopJingleCallBack");
        SoundManager.FadeBGMVolume(START_DELAY, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
        m_SoundID = 0;
    }
    /// <summary>
    /// 全SEを停止
    /// </summary>
    public override void StopAllSE()
    {
        // Besides the base stop, the tracked jingle is stopped by its ID and forgotten, so a later
        // call doesn't stop it again.
        base.StopAllSE();
        
        // オリジナルの奴を止める
        if ( m_SoundID != 0 )
        {
            Debug.Log("m_SoundID : " + m_SoundID);
            SoundManager.StopSEDirect(m_SoundID);
            m_SoundID = 0;
        }
    }

    /// <summary>
    /// タップ
    /// </summary>
    public override void OnTapScreen()
    {
        base.OnTapScreen();
        // Advances the queue right away, which is how the tap-wait step moves on.
        StepNext(0f);
    }

    /// <summary>
    /// バトルセット終了時のポップ表示
    /// </summary>
    private void OpenBattleSetResultPopup()
    {
        // Opens BCPointResultPopup with the point data; it can't be cancelled, and the steps
        // continue when it closes.
        MenuManager.OpenPopup<BCPointResultPopup>(
            view => view.Init(m_PointData),
            dialog => StepNext()).SetCancelable(false);
    }

    private void OpenPerFectBonesPopup()
    {
        // Shows the perfect bonus reward; closing the popup advances the steps.
        MenuManager.OpenPopup<BattleResultPerfectBonusPopup>
            (view => { view.Init(m_ResultData.perfectBonusReward); },
                    dialog => StepNext());
    }
}
