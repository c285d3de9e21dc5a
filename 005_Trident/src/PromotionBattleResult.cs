/*
 * Plays a promotion exam's result screen as a queue of steps: the treasure, MVP and first-clear
 * marks, then the pass or fail banner, then a wait for a tap. Initialize reads the exam outcome
 * into m_PromotionExamKind. That value picks the banner, the units' Win or Lose animation and the
 * jingle, and in OnFinishedResult the next screen. A tap opens the total reward popup and, when
 * experience changed, the gauge, before the queue moves on. PlayJingle, stopJingleCallBack and
 * StopAllSE share the jingle ID in m_SoundID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 昇級結果
/// </summary>
public class PromotionBattleResult : BattleResultBase
{
    /// <summary>
    /// Used both as the fade-close time and as the delay before the first step.
    /// </summary>
    private const float ANIMATION_START_TIME = 0.5f;
    private const float ANIMATION_INTERVAL = 0.1f;
    private const float ANIMATION_TEXT_START_TIME = 0.5f;


    /// <summary>
    /// 昇級結果
    /// </summary>
    public enum ePromotionExamKind
    {
        /// <summary>
        /// None is the value 0; every value other than Pass, None included, takes the failure paths
        /// below.
        /// </summary>
        None,
        Pass,
        Failure
    }

    /// <summary>
    /// アニメーションステータスの追加
    /// </summary>
    const int ANIM_EXAM_RESULT = 5;

    #region SerializeFields

    /// <summary>
    /// 結果表示のテクスチャ
    /// </summary>
    [SerializeField]
    private PromotionExamResultText m_ExamResultText = null;

    #endregion

    /// <summary>
    /// バトル結果メニュー初期化用クラスインスタンスの保存
    /// </summary>
    private BattleResultMenu m_Menu;

    /// <summary>
    /// フレンドユーザーデータ
    /// </summary>
    private ResultFriendData m_FriendData;

    /// <summary>
    /// SE鳴りやみ対象追加
    /// </summary>
    private uint m_SoundID = 0;

    /// <summary>
    /// 昇級検定結果から勝敗を判定
    /// </summary>
    private ePromotionExamKind m_PromotionExamKind;

    /// <summary>
    /// 初回クリア勝利報酬があるか
    /// </summary>
    bool m_IsFirstPass;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="menu"></param>
    public override void Initialize(BattleResultMenu menu, Dictionary<string, object> resultData)
    {
        SoundManager.FadeBGMVolume(BattleResultBase.START_DELAY, TorokkoSound.GetBGMDownVolume(0.3f));

        m_Menu = menu;
        // Reset here so PlayExamResultAnimation and PlayMarkAnimation skip only after the player
        // presses skip during this result.
        m_SkipFlag = false;

        this.m_ResultData = new BattleResultData(resultData);

        // The outcome arrives as an int and is cast straight to ePromotionExamKind: 0 None, 1
        // Pass, 2 Failure.
        this.m_PromotionExamKind = (ePromotionExamKind)DataGetter.GetDictData<int>(resultData, "promotionExamKind", false);

        if (this.m_PromotionExamKind == ePromotionExamKind.Pass)
        {
            // On a pass, the stored promotion exam data is removed from PlayerManager.
            SingletonMonoBehaviour<PlayerManager>.Instance.RemovePromotionExamData();
        }

        // Any reward at all counts as a first pass. For example, one reward item together with
        // Pass sends OnFinishedResult to the battle mode select menu.
        m_IsFirstPass = m_ResultData.rewardList.Count > 0;
        
        //救済IDのユーザデータを更新
        UpdateMyData(resultData);

        // Any exception while reading "memberData" leaves m_FriendData null, and that null is
        // handed to the total reward view.
        try
        {
            m_FriendData = new ResultFriendData(DataGetter.GetDictData<Dictionary<string, object>>(resultData, "memberData", false));
        }
        catch (System.Exception)
        {
            m_FriendData = null;
        }

        InitializeCommon(m_ResultData);

        // Units get no starting animation here; PlayUnitAnimation plays Win or Lose later.
        InitChara(m_ResultData.memberUnitList, unit => { });

        //宝箱演出再生
        AddResultStep(this.ShowResultTreasure);

        //MVP演出再生
        AddResultStep(ShowResultMVP);

        //初回ボーナス演出再生
        AddResultStep(ShowResultFirst);

        // 結果表示
        AddResultStep(PlayExamResultAnimation);

        AddResultStep(()=> 
        {
            // This step never calls StepNext, so the queue waits for OnTapScreen.
            this.SetTapScreenButton(true);
        });
        AddResultStep(()=> 
        {
            Debug.Log("SetTapScreenButton(true) の次");
            // Cuts a jingle that may still be playing once the player taps.
            StopAllSE();
            this.StepNext(); 
        });

        MenuManager.CloseFadeView(null, ANIMATION_START_TIME);
        MenuManager.CloseTips();
        // The queue is started by StepNext with the same 0.5-second delay used to close the fade
        // view.
        StepNext(ANIMATION_START_TIME);
    }

    /// <summary>
    /// 昇級検定結果を表示
    /// </summary>
    private void PlayExamResultAnimation()
    {
        // キャラアニメーションの再生
        this.m_AnimationStatus = ANIM_EXAM_RESULT;

        // The banner's finish callback is StepNext, so the queue resumes when the banner ends or
        // is skipped. A pass starts the units and jingle after 0.3 seconds, a failure after
        // START_DELAY.
        if (m_PromotionExamKind == ePromotionExamKind.Pass)
        {
            m_ExamResultText.PlayPass(StepNext);

            this.PlayUnitAnimation(0.3f);
        }
        else
        {
            m_ExamResultText.PlayFailed(StepNext);

            this.PlayUnitAnimation(BattleResultBase.START_DELAY);
        }

        // If skip was pressed before this step began, the banner is skipped at once, and Skip also
        // runs StepNext through the stored callback.
        if (m_SkipFlag)
        {
            this.m_ExamResultText.Skip();
        }
        return;
    }

    /// <summary>
    /// 勝利・敗北のユニットアニメーションを再生する
    /// </summary>
    /// <param name="delay">遅らせて再生したいとき指定</param>
    private void PlayUnitAnimation(float delay)
    {
        //基本的にスキップは考慮せずに作成
        AppealUnit.eAnimation easingAnimation;

        string strSoundName = string.Empty;

        if (m_PromotionExamKind == ePromotionExamKind.Pass)
        {
            easingAnimation = AppealUnit.eAnimation.Win;
            strSoundName = SoundConst.ResultWin;
        }
        else
        {
            easingAnimation = AppealUnit.eAnimation.Lose;
            strSoundName = SoundConst.ResultLose;
        }

        // SE再生
        PlayJingle(strSoundName, delay);

        int length = m_AppealCharacters.Count;

        for (int i = 0; i < length; i++)
        {
            AppealUnit unit = m_AppealCharacters[i];

            // Units not active in the hierarchy get no animation.
            if (unit.gameObject.activeInHierarchy)
            {
                unit.PlayAnimation(easingAnimation, delay);
            }
        }
        return;
    }

    /// <summary>
    /// 勝利、敗北に応じたアニメーション演出を再生する
    /// </summary>
    /// <param name="mark"></param>
    /// <param name="isSccessed"></param>
    /// <param name="delay"></param>
    /// <param name="onFinished"></param>
    private void PlayMarkAnimation(PromotionResultMark mark, bool isSccessed, float delay, System.Action onFinished)
    {
        // Waits delay seconds through the Delay coroutine before starting the mark; the skip flag
        // is checked only after the animation has been requested.
        StartCoroutine(Delay(delay, () =>
        {
            if (isSccessed)
            {
                mark.PlaySuccessAnimation(onFinished);
            }
            else
            {
                mark.PlayMissAnimation(onFinished);
            }

            if (m_SkipFlag)
            {
                mark.Skip();
            }
        }));
    }

    /// <summary>
    /// スキップボタン押下時の処理
    /// </summary>
    public override void OnClickSkip()
    {
        //基本的にスキップを押してもStepNextは動かさない
        base.OnClickSkip();

        //強制終了のみ
        switch (this.m_AnimationStatus)
        {
            // The base call runs first. After it, only the animation named by m_AnimationStatus is
            // skipped, including ANIM_EXAM_RESULT, which PlayExamResultAnimation sets.
            case (int)Consts.eResultStep.cResultStep_TreasureAnimation:
                this.m_ResultTreasureMark.Skip();
                break;

            case (int)Consts.eResultStep.cResultStep_FirstAnimation:
                this.m_FirstMark.Skip();
                break;

            case (int)Consts.eResultStep.cResultStep_MVPAnimation:
                this.m_MVPMark.Skip();
                break;

            case ANIM_EXAM_RESULT: /*昇級検定結果*/
                this.m_ExamResultText.Skip();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Skips base.OnTapScreen. It shows the mask and opens the total reward popup with rewards
    /// summarised by SummaryRewardDataList. On close it shows the experience gauge only when the
    /// level data reports an experience change; otherwise the queue moves straight on.
    /// </summary>
    public override void OnTapScreen()
    {
        //次のページに遷移
        m_Mask.gameObject.SetActive(true);

        MenuManager.OpenPopup<BattleResultTotalRewardView>(view =>
        {
            view.Initialize(m_ResultData, this.SummaryRewardDataList(this.m_ResultData.rewardList, this.m_ResultData), this.m_FriendData);
        }, 0, _ =>
        {
            if (this.m_ResultData.levelData != null
                && m_ResultData.levelData.IsExpChanged)
            {
                this.ShowExperienceGauge(StepNext);
            }
            else
            {
                StepNext();
            }
        });
    }

    /// <summary>
    /// 編成メニューに遷移できるか
    /// </summary>
    /// <param name="sendGroupingFlg"></param>
    protected override void OnFinishedResult(bool sendGroupingFlg)
    {
        // The base runs first. A passed exam with first-clear rewards then fades to the battle
        // mode select menu. Any other outcome goes to the battle front top menu with
        // eBattleFrontMenu.PromotionExam in the transfer data.
        base.OnFinishedResult(sendGroupingFlg);

        if (m_PromotionExamKind == ePromotionExamKind.Pass && m_IsFirstPass)
        {
            MenuManager.OpenFadeView(() =>
            {
                this.m_Menu.ScreenTransitions(eScreenId.BattleModeSelectMenu, true, false);
            }, 0.5f, true);
            return;
        }

        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.PromotionExam, null));
        this.m_Menu.ScreenTransitions(eScreenId.BattleFrontTopMenu, true, false);
    }

    /// <summary>
    /// ジングル再生
    /// </summary>
    /// <param name="name"></param>
    void PlayJingle(string name, float delay)
    {
        // BGMを消す
        SoundManager.FadeBGMVolume(0f, TorokkoSound.GetBGMDownVolume(0.3f));

        // Passes delay to PlaySE, the same value PlayUnitAnimation gives the unit animations.
        m_SoundID = SoundManager.PlaySE(name
            , 1f
            , new SoundManager.PlayEnd(this.stopJingleCallBack)
            , false
            , delay
            );
    }
    void stopJingleCallBack()
    {

        Debug.Log("called stopJingleCallBack");

        // Restores BGM to the player's master BGM volume when the jingle ends, then clears the ID.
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

        // Stops the tracked jingle early and clears its ID; with nothing tracked, only the base
        // call runs.
        if (m_SoundID != 0)
        {
            Debug.Log("m_SoundID : " + m_SoundID);
            // SE停止
            SoundManager.StopSEDirect(m_SoundID);
            m_SoundID = 0;
        }
    }
}
