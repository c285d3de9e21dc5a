/*
 * Runs the overlay menu of a battle replay. A tap fades a CanvasGroup in or out, the menu closes
 * itself after a few idle seconds, and it holds pause, speed and end-replay buttons. ShowMenu,
 * CloseMenu and CloseMenuImmediate only set the target alpha and state, and Update does the
 * frame-by-frame fade and state changes. Speed changes and the end request leave this component
 * only through the callbacks stored by Bind. The speed callback gets 0 while paused and the stored
 * speed otherwise.
 */
using System;
using UnityEngine;
using UnityUI;
using UnityEngine.UI;

/// <summary>
/// 戦闘リプレイ用UIと操作．
/// バトルインスタンスが作られ後から初期化され，
/// コールバックに登録してもらう．
/// </summary>
public class BattleReplay : MonoBehaviour {
    //=============================================================
    [SerializeField] private CanvasGroup m_MenuCanvasGroup = null;
    [SerializeField] private GameObject mPauseObject = null;

    /// <summary> Canvasを表示してから自動消去までの残り時間 </summary>
    [SerializeField] private float mDisimissTimer = 0;


    /// <summary>
    /// Seconds of no menu input before the menu closes itself. ResetTimer sets the countdown to
    /// this value on show, pause and speed taps.
    /// </summary>
    private const float HANDLE_DISMISS_DURATION = 3.0f;
    //=============================================================

    /// <summary> Canvasの表示状態 </summary>    
    public enum eState{
        Invisible = 0,
        Visible,        
        ShowAnimating,
        CloseAnimating,
    }


    //=============================================================

    /// <summary> 表示状態 </summary>
    [SerializeField] private eState mState = eState.Invisible;
    /// <summary> Canvasを徐々に表示するために，目標のアルファ値を記憶 </summary>
    [SerializeField] private float mDestAlpha = 0.0f;
    /// <summary> Canvasを徐々に表示するために，現在のCanvasのアルファ </summary>
    [SerializeField] private float mAlpha = 0;
    [SerializeField] private GameObject m_RootEndObject;

    /// <summary>
    /// Alpha change per second. A full fade between 0 and 1 takes about 0.25 seconds.
    /// </summary>
    private float mAlphaSpeed = 4;
    private const float CLOSE_ALPHA = 0.0f;
    private const float SHOW_ALPHA = 1.0f;

    /// <summary>
    /// Set by CloseMenu(true). CloseMenuImmediate does not clear it, so once set, every later tap
    /// on the hidden screen ends the replay instead of showing the menu.
    /// </summary>
    private bool mForceEnd = false;
    //=============================================================

    private void Awake()
    {
        // Bind has not run yet, so no speed callback fires here. This only sets the pause button
        // sprite and text for the playing state.
        SetPause(false);
        CloseMenuImmediate();
    }

    //=============================================================

    /// <summary>
    /// 表示状態に応じ，Canvasのアルファをゆっくり補間する．
    /// </summary>
    private void Update() {
        //--------------------------------
        //表示アニメ中なら，徐々にCanvas表示
        //--------------------------------
        if (mState == eState.ShowAnimating) {
            // The check runs before the increment, so the overshooting frame is followed by a snap
            // to the target. With deltaTime 0.1 from 0, alpha goes 0.4, 0.8, 1.2, and the next
            // frame sets 1.0, enables raycasts and becomes Visible.
            if (mAlpha >= mDestAlpha) {
                m_MenuCanvasGroup.alpha = mDestAlpha;
                m_MenuCanvasGroup.blocksRaycasts = true;
                mState = eState.Visible;
            }
            if (mAlpha < mDestAlpha) {
                mAlpha += Time.deltaTime * mAlphaSpeed;
                m_MenuCanvasGroup.alpha = mAlpha;
            }
        }

        //--------------------------------
        //閉じるアニメ中
        //--------------------------------
        else if (mState == eState.CloseAnimating) {
            // Once the fade reaches 0, CloseMenuImmediate sets the alpha to exactly 0 and the
            // state to Invisible.
            if (mAlpha <= mDestAlpha) {
                CloseMenuImmediate();
            }
            if (mAlpha > mDestAlpha) {
                mAlpha -= Time.deltaTime * mAlphaSpeed;
                m_MenuCanvasGroup.alpha = mAlpha;
            }
        }

        //表示中、または、表示アニメ中なら
        else if (mState == eState.Visible || mState == eState.ShowAnimating) {
            if (mDisimissTimer > 0) {
                mDisimissTimer -= Time.deltaTime;
            }
            // When the timer reaches zero, CloseMenu starts the fade-out and leaves Visible, so
            // this fires once per display.
            if (mDisimissTimer <= 0.0f) {
                //自動で消す
                CloseMenu();
            }
        }
    }

    //=============================================================

    /// <summary>
    /// 表示するタップ操作を受け付けて，画面を消すまでの時間をリセット．
    /// </summary>
    private void ResetTimer()
    {
        mDisimissTimer = HANDLE_DISMISS_DURATION;
    }

    /// <summary>
    /// Hides the menu at once and shows the end object. mForceEnd is left as it was.
    /// </summary>
    public void ShowEndObject()
    {
        CloseMenuImmediate();
        m_RootEndObject.SetActive(true);
    }

    /// <summary>
    /// Canvasを表示する
    /// </summary>
    private void ShowMenu()
    {
        ResetTimer();
        mDestAlpha = SHOW_ALPHA;
        // Starting from the current alpha lets a show that interrupts a fade-out continue from
        // where it was.
        mAlpha = m_MenuCanvasGroup.alpha;
        mState = eState.ShowAnimating;
    }

    /// <summary>
    /// Canvasを消す．
    /// </summary>
    public void CloseMenu(bool forceEnd = false)
    {
        mForceEnd = forceEnd;
        mDestAlpha = CLOSE_ALPHA;
        mAlpha = m_MenuCanvasGroup.alpha;
        mState = eState.CloseAnimating;
        // Input is blocked as soon as the fade-out starts, not when it finishes.
        m_MenuCanvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// すぐにCanvasを隠す．CloseMenu後，アニメが終了したときにも呼ばれる．
    /// </summary>
    private void CloseMenuImmediate()
    {
        mDestAlpha = CLOSE_ALPHA;
        m_MenuCanvasGroup.alpha = mDestAlpha;
        mState = eState.Invisible;
        m_MenuCanvasGroup.blocksRaycasts = false;
    }
    //=============================================================

    /// <summary> リプレイ終了コールバック </summary>
    private Action mOnEndReplay;
    /// <summary>
    /// Does nothing until Bind has supplied the end callback.
    /// </summary>
    public void OnClickEndReplay()
    {
        if (mOnEndReplay != null)
        {
            mOnEndReplay();
        }
    }


    //=============================================================
    private enum eSpeedMode {
        Play,
        Play2,
        Play4,
        Max,
    }

    private static readonly string BTN_PLAY_IMG_NAME = "btn_replay_play";
    private static readonly string BTN_PAUSE_IMG_NAME = "btn_replay_pause";
    private static readonly string BTN_FAST_ONE_IMG_NAME = "btn_replay_fast1";
    private static readonly string BTN_FAST_TWO_IMG_NAME = "btn_replay_fast2";
    private static readonly string BTN_FAST_FOUR_IMG_NAME = "btn_replay_fast4";

    [SerializeField] private eSpeedMode mSpeedMode = eSpeedMode.Play;
    [SerializeField] private UnityUI.AlphaSplitImage m_PauseImg;
    [SerializeField] private Text m_SpeedText;
    [SerializeField] private UnityUI.AlphaSplitImage m_SpeedImg;
    [SerializeField] private bool mIsPause;
    
    /// <summary>
    /// Speed of the current mode (1, 2 or 4). It is kept while paused and sent again when the pause
    /// is lifted.
    /// </summary>
    private float mPlaySpeed = 1f;
    //再生速度変更コールバック
    private Action<float> mOnChangeReplaySpeed;
        
    public void OnClickPause()
    {
        SetPause(!mIsPause);
        ResetTimer();
    }

    public void SetPause(bool pause)
    {
        mIsPause = pause;

        // The button shows the action a tap will perform: the pause sprite and text while playing,
        // the play ones while paused.
        if (mIsPause != true)
        {

            m_PauseImg.SetSprite(BTN_PAUSE_IMG_NAME);
            m_SpeedText.text = TextGetter.Get("Battle_Replay_Pause");
            mPauseObject.SetActive(false);
        }
        else
        {
            m_PauseImg.SetSprite(BTN_PLAY_IMG_NAME);
            m_SpeedText.text = TextGetter.Get("Battle_Replay_Play");
            mPauseObject.SetActive(true);
        }

        // Pausing sends speed 0 and resuming sends the stored speed.
        if (mOnChangeReplaySpeed != null)
        {
            if (mIsPause)
            {
                mOnChangeReplaySpeed(0);
            }
            else
            {
                mOnChangeReplaySpeed(mPlaySpeed);
            }

        }

    }
    public void OnClickChangeSpeed()
    {
        // Cycles Play to Play2 to Play4 and back. For example, from Play4 the index becomes 3,
        // which equals Max, so it wraps to 0.
        int index = (int)mSpeedMode;
        index++;
        if (index >= (int)eSpeedMode.Max)
        {
            index = 0;
        }
        mSpeedMode = (eSpeedMode)index;

        switch (mSpeedMode)
        {
            case eSpeedMode.Play:
                m_SpeedImg.SetSprite(BTN_FAST_ONE_IMG_NAME);
                mPlaySpeed = 1;
                break;
            case eSpeedMode.Play2:
                m_SpeedImg.SetSprite(BTN_FAST_TWO_IMG_NAME);
                mPlaySpeed = 2;
                break;
            case eSpeedMode.Play4:
                m_SpeedImg.SetSprite(BTN_FAST_FOUR_IMG_NAME);
                mPlaySpeed = 4;
                break;
        }
        // While paused, the new speed is only stored and is sent by the next SetPause(false).
        if (mIsPause != true)
        {
            if (mOnChangeReplaySpeed != null)
            {
                mOnChangeReplaySpeed(mPlaySpeed);
            }
        }

        ResetTimer();
    }

    public void OnClickDisplay()
    {
        // Taps during either fade fall through and are ignored.
        switch (mState)
        {
            case eState.Invisible:
                if (mForceEnd)
                {
                    OnClickEndReplay();
                }
                else
                {
                    ShowMenu();
                }
                break;
            case eState.Visible:
                CloseMenu();
                break;
        }

    }
    /// <summary>
    /// Stores both callbacks, replacing earlier ones. It sends nothing right away, so the receiver
    /// is not told the current pause or speed until the next pause or speed change.
    /// </summary>
    public void Bind(
        Action<float> onChangeReplaySpeed,
        Action onReplayEnd
        )
    {
        mOnChangeReplaySpeed = onChangeReplaySpeed;
        mOnEndReplay = onReplayEnd;
    }

}
