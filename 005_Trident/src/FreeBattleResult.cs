/*
 * Runs the free-battle result screen. Initialize wraps the raw result dictionary, sets up shared
 * data and characters, and queues the result steps in order: treasure, MVP, first-clear, the
 * units' win or lose animation with its jingle, and a last step that stops sound and moves on. The
 * base class's StepNext walks through this queue; taps and the last step call it again. A skip is
 * passed to whichever mark matches the current animation state. The jingle's sound ID is kept so
 * that StopAllSE can cut it. When the result ends, the screen returns to the battle front top menu
 * on its free-battle tab.
 */
using UnityEngine;

/// <summary>
/// フリーバトルリザルト.
/// </summary>
public class FreeBattleResult : BattleResultBase
{
    private const float FOUR_UNITS_SPACING     = 50f;
    private const float TWO_UNITS_SPACING      = 200f;
    /// <summary>
    /// The same delay is used for the first StepNext and for closing the fade view, so the first
    /// step starts as the fade closes.
    /// </summary>
    private const float ANIMATION_START_TIME   = 0.5f;
    private const float ANIMATION_INTERVAL     = 0.1f;
    /// <summary>
    /// Used both as the units' animation delay and as the argument for how far the BGM is lowered.
    /// </summary>
    private const float ANIMATION_UNIT_DELAY   = 0.3f;

    /// <summary> リザルトメニュー </summary>
    private BattleResultMenu m_Menu = null;
    
    /// <summary> 友達UIのデータ表示 </summary>
    private ResultFriendData m_FriendData = null;

    /// <summary>ジングル再生中のIDを保持する.</summary>
    private uint m_SoundID;

    #region パブリックメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(BattleResultMenu menu, System.Collections.Generic.Dictionary<string, object> resultData)
    {

        SoundManager.FadeBGMVolume(START_DELAY, TorokkoSound.GetBGMDownVolume(ANIMATION_UNIT_DELAY));

        m_Menu = menu;

        // Skip starts out allowed and the tap button hidden; OnFinishedAnimation later swaps the
        // two.
        m_SkipFlag = false;
        SetSkipButtonActive(true);
        SetTapScreenButton(false);

        // Must be built before UpdateMyData, InitializeCommon and InitChara, which read it or the
        // same dictionary.
        m_ResultData = new BattleResultData(resultData);

        UpdateMyData(resultData);
        InitializeCommon(m_ResultData);

        InitChara(m_ResultData.memberUnitList, u => { });

        // 結果ステップの設定
        this.AddResultStep(this.ShowResultTreasure);
        this.AddResultStep(this.ShowResultMVP);
        this.AddResultStep(this.ShowResultFirst);
        this.AddResultStep(delegate ()
        {
            this.PlayUnitAnimation(ANIMATION_UNIT_DELAY);
        });
        this.AddResultStep(delegate ()
        {
            Debug.Log("SetTapScreenButton(true) の次");

            // StepNext では、SE停止できないので、ジングル停止
            this.StopAllSE();
            // This step moves straight on to whatever follows it instead of waiting for input.
            this.StepNext();
        });
        
        // The first step, the treasure result, runs after ANIMATION_START_TIME (0.5 s).
        this.StepNext(ANIMATION_START_TIME);
        MenuManager.CloseFadeView(null, ANIMATION_START_TIME);
        // tips消す
        MenuManager.CloseTips();
    }

    /// <summary>
    /// アニメーション終了時.
    /// </summary>
    private void OnFinishedAnimation() {
        // アニメーション終了
        this.m_AnimationStatus = ANIM_END;
        SetSkipButtonActive(false);
        // This is called right after the unit animations are scheduled, so the skip button hides
        // and tapping becomes possible at once, not when the animations end.
        SetTapScreenButton(true);
    }

    /// <summary>
    /// ユニット達のアニメーション開始.
    /// </summary>
    /// <param name="delay">ディレイ(秒)</param>
    private void PlayUnitAnimation(float delay)
    {
        AppealUnit.eAnimation nextAnimationId;
        string soundName = string.Empty;

        // Only the Get result kind counts as a win; every other kind plays the lose animation and
        // jingle.
        if(m_ResultData.resultKind == BattleResultData.eResultKind.Get){
            nextAnimationId = AppealUnit.eAnimation.Win;
            soundName = SoundConst.ResultWin;
        }
        else{
            nextAnimationId = AppealUnit.eAnimation.Lose;
            soundName = SoundConst.ResultLose;
        }

        // 勝敗ジングル再生
        this.PlayJingle(soundName, delay);

        for (int i = 0; i < m_AppealCharacters.Count; i++)
        {
            var unit = m_AppealCharacters[i];
            // Units that are not active in the hierarchy are skipped, so empty slots play nothing.
            if (!unit.gameObject.activeInHierarchy)
            {
                continue;
            }

            // 指定したアニメーションを再生
            unit.PlayAnimation(nextAnimationId, delay);
        }

        // アニメーション終了時の処理
        this.OnFinishedAnimation();
    }

    /// <summary>
    /// 達成判定マークのアニメーション
    /// </summary>
    /// <param name="mark">対象のマーク</param>
    /// <param name="isSccessed">達成?達成でないか</param>
    /// <param name="delay">ディレイ</param>
    /// <param name="onFinished">終了後関数</param>
    private void PlayMarkAnimation(PromotionResultMark mark, bool isSccessed, float delay, System.Action onFinished)
    {
        // Delay runs the block after the given seconds, so the mark animation starts late.
        this.StartCoroutine(Delay(delay, () =>
        {
            if (isSccessed)
            {
                mark.PlaySuccessAnimation(onFinished);
            }
            else
            {
                mark.PlayMissAnimation(onFinished);
            }

            // If skip was already pressed, the mark's animation is started and then jumps straight
            // to its end.
            if (m_SkipFlag)
            {
                mark.Skip();
            }
        }));
    }

    #endregion

    #region オーバーライド関数

    /// <summary>
    /// スキップ時
    /// </summary>
    public override void OnClickSkip()
    {
        // The base class runs first; then the mark for the current animation state is skipped. Any
        // other state does nothing here.
        base.OnClickSkip();

        // スキップ
        switch(m_AnimationStatus){
            case ANIM_TREASURE: m_ResultTreasureMark.Skip(); break;
            case ANIM_FIRST:    m_FirstMark.Skip();         break;
            case ANIM_MVP:      m_MVPMark.Skip();           break;
        }
    }

    /// <summary>
    /// ジングルの再生
    /// </summary>
    /// <param name="name">名前</param>
    /// <param name="delay"></param>
    private void PlayJingle(string name, float delay)
    {
        // Here the BGM is lowered at once (fade time 0), unlike the START_DELAY fade used in
        // Initialize.
        SoundManager.FadeBGMVolume(0f, TorokkoSound.GetBGMDownVolume(ANIMATION_UNIT_DELAY));
        // The ID is kept so that StopAllSE can stop this jingle directly.
        m_SoundID = SoundManager.PlaySE(name, 1f, this.stopJingleCallBack, false, delay);
    }

    /// <summary>
    /// ジングル停止ジングル後やること
    /// </summary>
    private void stopJingleCallBack()
    {
        Debug.Log("called stopJingleCallBack");
		// After the jingle the BGM fades back to the player's master volume over START_DELAY.
		SoundManager.FadeBGMVolume(START_DELAY, PlayerManager.Instance.GetMasterVolumeBGM());
        m_SoundID = 0;
    }

    /// <summary>
    /// 停止命令
    /// 複数直で飛ばない感じの命令のもの
    /// </summary>
    public override void StopAllSE()
    {
        base.StopAllSE();

        // Only a jingle that is still tracked gets stopped, and the ID is cleared so it is not
        // stopped twice.
        if (m_SoundID != 0)
        {
            Debug.Log("m_SoundID : " + m_SoundID);
            SoundManager.StopSEDirect(m_SoundID);
            m_SoundID = 0;
        }
    }

    /// <summary>
    /// スクリーンタップ
    /// </summary>
    public override void OnTapScreen()
    {
        // A tap moves the result on to its next step.
        base.OnTapScreen();
        this.StepNext();
    }
    #endregion

    #region オーバーライド関数

    /// <summary>
    /// 結果終了時.
    /// </summary>
    /// <param name="sendGroupingFlg">グループチャットへの報告を行うかどうか.</param>
    protected override void OnFinishedResult(bool sendGroupingFlg)
    {
        base.OnFinishedResult(sendGroupingFlg);
        
        // The transfer data must be set before the screen changes so that the battle front top
        // menu can open on FreeBattleTop.
        SceneControlManager.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
        m_Menu.ScreenTransitions(eScreenId.BattleFrontTopMenu);
    }
    #endregion
}
