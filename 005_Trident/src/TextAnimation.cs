/*
 * Shows queued strings one character at a time in a UI Text, using a four-state machine that
 * Update advances once per frame. Idle waits for a queued message, start takes it and clears the
 * text, animation reveals characters on a countdown timer, and stop holds the finished text before
 * going back to idle. SetMessage only enqueues. OnClickStopAnimation, AnimationStop and OnEnable
 * jump an animating message to its full text, and the two registered callbacks report the end of a
 * reveal and the end of the hold.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------
// テキストをゆっくり表示させるマネージャー
//-----------------------------------------------
public class TextAnimation : MonoBehaviour
{

    [SerializeField]
    private float m_fAnimationSec = 0.2f; // 一文字ずつ表示する秒数

    [SerializeField]
    private float m_fStopSec = 2.0f; // テキストを表示して止まらせる秒数 (※連続テキストでない場合にはマイナスで無効)

    [SerializeField]
    private Text m_txtMessage;

    /// <summary>
    /// Messages waiting to be shown, in order; only StartCallback removes from it, one per message.
    /// </summary>
    private Queue<string> m_textReservationList = new Queue<string>();

    private enum eState
    {
        idle,      // 待機中
        start,     // 表示予約開始
        animation, // 表示中
        stop,      // 文字列表示後に一定時間止まる
    }

    private eState m_eState;

    private string m_strNowAnimation;
    private float m_fNowAnimationSec;

    private float m_fStopNowSec;

    /// <summary>
    /// 会話を止めたときに発火するコールバック
    /// </summary>
    private Action talkStopCallback;

    /// <summary>
    /// 処理が完了したときに発火するコールバック
    /// </summary>
    private Action finishCallback;

    /// <summary>
    /// Holds the prefix already revealed; its length tracks how many characters of
    /// m_strNowAnimation are on screen.
    /// </summary>
    private StringBuilder m_RetStr;

    // Use this for initialization
    void Start()
    {
        this.m_eState = eState.idle;
    }

    void Update()
    {
        switch (this.m_eState)
        {
            // 遷移した直後
            case eState.idle:
                this.IdleCallback();
                break;

            // 遷移した後1フレーム待つ
            case eState.start:
                this.StartCallback();
                break;

            // アニメーション処理
            case eState.animation:
                this.AnimationCallback();
                break;
            // テキスト表示が完了し一定時間止まる
            case eState.stop:
                this.StopCallback();
                break;
            default:
                break;
        }
    }

    void OnEnable()
    {
        // Re-enabling in the middle of a reveal shows the whole message at once instead of
        // resuming the reveal.
        if (this.m_eState == eState.animation)
        {
            this.AnimationStop();
        }
        else if (this.m_eState == eState.stop)
        {
            this.AnimationStop();

            // ストックがあれば次をアニメーションさせる
            if (m_textReservationList.Count > 0)
            {
                // AnimationStop may already have set idle through StopCallback; this overrides it
                // and starts the next message in this same call rather than waiting a frame.
                this.m_eState = eState.start;
                this.StartCallback();
            }
            else
            {
                this.m_eState = eState.idle;
            }
        }
    }

    //-------------------------
    // 遷移した直後
    //-------------------------
    void IdleCallback()
    {
        if (this.m_textReservationList.Count > 0)
        {
            m_eState = eState.start;
        }
    }

    //-------------------------
    // 遷移した後1フレーム待つ
    //-------------------------
    void StartCallback()
    {
        this.m_txtMessage.text = string.Empty;
        this.m_fNowAnimationSec = 0.0f;
        this.m_RetStr = new StringBuilder();
        this.m_strNowAnimation = this.m_textReservationList.Dequeue();

        this.m_eState = eState.animation;
    }

    //-------------------------
    // アニメーション処理
    //-------------------------
    void AnimationCallback()
    {
        this.m_fNowAnimationSec -= TimeManager.deltaTime;
        if (this.m_fNowAnimationSec < 0.0f)
        {
            // The next character is taken at the index equal to the length shown so far. With
            // m_fAnimationSec 0.2 and "abc", the timer starts at 0, so "a" appears on the first
            // frame that has elapsed time, "b" about 0.2 s later and "c" about 0.4 s later, which
            // ends the reveal. An empty string skips the append and stops on the first tick.
            if (this.m_txtMessage.text.Length < this.m_strNowAnimation.Length)
            {
                this.m_RetStr.Append(this.m_strNowAnimation[this.m_txtMessage.text.Length]);
            }
            this.m_txtMessage.text = this.m_RetStr.ToString();
            this.m_fNowAnimationSec = this.m_fAnimationSec;

            // 指定の文字数に達したらアニメーションを止める
            // ※最後の終了文字まで表示しきったら一定時間表示しつづける
            //   ここでのfSec 0.5 いになったら一文字が表示されて0.5秒たったあと次の文字に切り替わる
            if (this.m_txtMessage.text.Length >= this.m_strNowAnimation.Length)
            {
                this.m_fStopNowSec = 0.0f;
                this.m_eState = eState.stop;

                if (this.talkStopCallback != null)
                {
                    this.talkStopCallback();
                }
            }
        }
    }

    //-------------------------
    // テキスト表示が完了し一定時間止まる
    //-------------------------
    void StopCallback()
    {
        // m_fStopSecが0未満なら何もしない
        if (m_fStopSec < 0.0f)
        {
            // The state stays at stop, so finishCallback never fires here and queued messages wait
            // until OnEnable moves past stop.
            return;
        }

        // 親のオブジェクトが閉じられていないか
        if (!m_txtMessage.gameObject.activeInHierarchy)
        {
            // While the text or a parent is inactive the hold timer is paused, not reset.
            return;
        }

        this.m_fStopNowSec += TimeManager.deltaTime;
        
        // Strictly greater, so a zero hold ends on the first StopCallback call with any elapsed
        // time.
        if (this.m_fStopNowSec > m_fStopSec)
        {
            if (this.finishCallback != null)
            {
                this.finishCallback();
            }

            m_eState = eState.idle;
        }
    }

    //-------------------------
    // テキストのセット
    //-------------------------
    public void SetMessage(string message)
    {
        this.m_textReservationList.Enqueue(message);
    }

    //-------------------------
    // テキストのセット すぐに見れるように
    // スキップは使いまわしていたり加工してたり
    // かなりリスクあるので、別で用意します
    //-------------------------
    public void SetMessageFast(string message)
    {
        // Does not touch the state or the queue; a running animation completes on its next frame
        // with the new string.
        this.m_RetStr = new StringBuilder(message);
        this.m_txtMessage.text = message;
        this.m_strNowAnimation = message;
    }

    //-------------------------
    // テキストのセット ユーザー操作によるアニメーション無視
    //-------------------------
    public void OnClickStopAnimation()
    {
        // Fires the stop callback before jumping to the full text; if the reveal had already
        // finished, this is its second call for the message.
        if (this.talkStopCallback != null)
        {
            this.talkStopCallback();
        }

        this.AnimationStop();
    }

    //-------------------------
    // アニメーション停止
    //-------------------------
    public void AnimationStop()
    {
        if (this.m_eState == eState.stop)
        {
            // Setting the timer to the limit makes StopCallback's next addition exceed it, ending
            // the hold now as long as the frame time is positive.
            this.m_fStopNowSec = this.m_fStopSec;
            this.StopCallback();
        }
        else
        {
            // Shows the whole current string at once and starts a fresh hold; unlike a finished
            // reveal, this path does not call talkStopCallback.
            this.m_txtMessage.text = this.m_strNowAnimation;

            this.m_eState = eState.stop;
            this.m_fStopNowSec = 0.0f;
            this.StopCallback();
        }
    }
    
    //-------------------------
    // 完了時のコールバックを登録する
    //-------------------------
    public void SetFinishCallback(Action callback)
    {
        this.finishCallback = callback;
    }

    //-------------------------
    // 会話を止めたときのコールバック登録
    //-------------------------
    public void SetTalkStopCallback(Action callback)
    {
        this.talkStopCallback = callback;
    }

    //-------------------------
    // 文字列表示のスピードをを設定する
    //-------------------------
    public void SetAnimationSpeed(float _speed)
    {
        // Seconds per character; takes effect after the character currently being waited on, when
        // the timer is next reset.
        this.m_fAnimationSec = _speed;
    }

}
