/*
 * Plays the birth effect for a list of units one after another and then signals completion through
 * a callback. PlayQueue starts a coroutine that gives each unit, with the atlas and sprite name at
 * the same index, to the shared birth effect. It waits on a flag that the effect's finish callback
 * sets before moving the index on. The skip button is disabled while an effect starts and
 * re-enabled from the effect's callbacks. OnClickNext skips the current animation while units
 * remain, and after the last one it runs the finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>誕生一体ポップアップ</summary>
public class UnitBirthPopup : Popup
{
    [SerializeField]
    private UnitEffectBirth m_EffectBirth; //!< 誕生演出
    [SerializeField]
    private GameObject m_TapToNextText; //!< 誕生キャラ複数の場合に表示
    [SerializeField]
    private Button m_SkipButton; //!< タップ時の誕生スキップボタン

    /// <summary>
    /// Set by PlayQueueInternal; it is run either at the end of the coroutine or by OnClickNext
    /// once every unit has played.
    /// </summary>
    private Action m_OnFinish;
    private List<uint> m_UnitList;
    /// <summary>
    /// Index of the unit now playing; OnClickNext compares it with the list count to choose between
    /// skipping and finishing.
    /// </summary>
    private int m_CurrentIndex = 0;

    /// <summary>
    /// Both durations are zero, so the popup opens and closes with no timed transition.
    /// </summary>
    public override float ClosingDuration
    {
        get { return 0; }
    }

    public override float OpeningDuration
    {
        get { return 0; }
    }

    /// <summary>
    /// 再生処理
    /// </summary>
    public override void Show()
    {
        // Assigned before base.Show, so the base popup treats this popup's own transform as its
        // dialog.
        m_Dialog = transform;

        base.Show();
    }

    /// <summary>
    /// 誕生演出の再生処理
    /// </summary>
    /// <param name="_units">誕生キャラ</param>
    /// <param name="_atlasNames">誕生キャラのアトラス名</param>
    /// <param name="_spriteNames">誕生キャラのスプライト名</param>
    /// <param name="_onFinish">処理の終了時コールバック</param>
    public void PlayQueue(List<uint> _units, List<string> _atlasNames, List<string> _spriteNames, Action _onFinish)
    {
        // 下部のテキストを一時非表示
        if (m_TapToNextText != null) m_TapToNextText.SetActive(false);

        StartCoroutine(PlayQueueInternal(_units, _atlasNames, _spriteNames, _onFinish));
    }

    private IEnumerator PlayQueueInternal(List<uint> _units, List<string> _atlaseNames, List<string> _spriteNames, Action _onFinish)
    {
        bool isFinishWait = false;

        // The atlas and sprite lists are read with the same index as the unit list, so each must
        // hold at least as many entries as the unit list.
        m_UnitList = _units;
        m_OnFinish = _onFinish;

        // 特殊処理
        // モデル取得完了時と待機開始時にスキップボタンを有効化
        m_EffectBirth.OnFinishGetModel = () => SetSkipButton(true);
        m_EffectBirth.OnFinishWaitStart = () => SetSkipButton(true);

        m_CurrentIndex = 0;
        while(m_CurrentIndex < m_UnitList.Count)
        {
            // The flag is reset for each unit, so the inner wait holds until this unit's finish
            // callback runs.
            isFinishWait = false;
            m_EffectBirth.gameObject.SetActive(true);
            SetSkipButton(false);
            m_EffectBirth.Startup(m_UnitList[m_CurrentIndex], _atlaseNames[m_CurrentIndex], _spriteNames[m_CurrentIndex],
            ()=>
            {
            },
            ()=>
            {
                SetSkipButton(true);
                isFinishWait = true;
            });
            
            // 特殊処理
            // 誕生時の処理が終了するまで待機
            while (!isFinishWait) yield return null;
            
            // Every unit except the last one also calls the effect's OnClickNext before the index
            // moves on.
            if (m_CurrentIndex < m_UnitList.Count - 1) m_EffectBirth.OnClickNext();
            m_CurrentIndex++;
        }

        // When tap-to-next text is assigned, finishing is left to OnClickNext. With an empty list
        // the loop never runs, and finish fires here at once if that text is absent.
        if (m_OnFinish != null && m_TapToNextText == null) m_OnFinish();
    }

    /// <summary>
    /// スキップボタンのタップ有効フラグ
    /// </summary>
    /// <param name="isEnabled"></param>
    private void SetSkipButton(bool isEnabled)
    {
        if (m_SkipButton != null) m_SkipButton.enabled = isEnabled;
    }

    /// <summary>
    /// 次の誕生キャラへ繰り上げる時の処理
    /// </summary>
    public void OnClickNext()
    {
        // Once the loop has run past the last unit, m_CurrentIndex equals the count, so a tap
        // reaches the finish branch instead.
        if(m_CurrentIndex < m_UnitList.Count)
        {
            // 特殊処理
            // 複数体誕生時にスキップ中のタップ防止
            SetSkipButton(false);
            m_EffectBirth.SkipAnimation();
        }
        else if(m_OnFinish != null)
        {
            m_OnFinish();
        }
    }
}
