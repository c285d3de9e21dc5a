/*
 * Shows one of three battle banners (join wait, winning streak, retire) and records the current
 * and previous state. A winning streak starts a 7-second timer. The owner must call UpdateData
 * each frame, and that counts the timer down using battle time scaled by play speed. When the
 * timer runs out it switches to the join-wait banner. JoinWaitView does nothing while the timer
 * still has time left, so a streak banner cannot be cut short by a join-wait request.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルメッセージの表示を行うクラス.
/// </summary>
public class BattleMessage : MonoBehaviour {

    /// <summary>
    /// バトルメッセージの状態.
    /// </summary>
    public enum eState {
        NONE = 0,       // 通常
        JOIN_WAIT,      // 参加待ち
        WINNING_STREAK, // 連勝数
        RETIRE,         // リタイア
    }
    
    [SerializeField] private GameObject m_JoinWaitTextObject;  //参加待ち.
    [SerializeField] private GameObject m_RetireTextObject;    //リタイア.
    [SerializeField] private Animator m_RetireAnimator;

    [SerializeField] private GameObject m_WinningStreakTextObject; //連勝テキスト.
    [SerializeField] private Text m_WinningStreakText;
    [SerializeField] private GameObject m_WinningStreakMiddleTextObject;

    [SerializeField] private Animator m_WinningStreakAnimator;

    // バトルメッセージの状態.
    private eState m_State;
    private eState m_PrevState;

    private float m_WinViewTime;
    private readonly float WIN_VIEW_TIME = 7.0f; // 連勝表示時間.


    /// <summary>
    /// 参加待ちの表示.
    /// </summary>
    public void JoinWaitView() {
        // The streak timer acts as a lock: join wait is shown only when no streak time remains.
        if( m_WinViewTime <= 0.0f ) {
            Clear();
            m_JoinWaitTextObject.SetActive( true );
            ChangeState( eState.JOIN_WAIT );
        }
    }

    /// <summary>
    /// 連勝表示.
    /// </summary>
    /// <param name="winningCnt"></param>
    public void WinningStreakView( int winningCnt ) {
        // Each call restarts the full 7 seconds, so back-to-back wins extend the banner.
        m_WinViewTime = WIN_VIEW_TIME;
        m_WinningStreakText.text = winningCnt.ToString();
        m_WinningStreakTextObject.SetActive( true );
        // A single win hides the middle text and narrows the box to 120; two or more show it at
        // 180.
        if( winningCnt == 1 ) {
            m_WinningStreakMiddleTextObject.SetActive( false );
            m_WinningStreakTextObject.GetRectTransform().SetWidth( 120.0f );
        } else {
            m_WinningStreakMiddleTextObject.SetActive( true );
            m_WinningStreakTextObject.GetRectTransform().SetWidth( 180.0f );
        }

        m_WinningStreakAnimator.Play( "WinningStreak" );
        ChangeState( eState.WINNING_STREAK );
    }

    /// <summary>
    /// 逃げた表示.
    /// </summary>
    public void RetireView() {
        // Retire does not hide the other banners or reset the streak timer.
        m_RetireTextObject.SetActive( true );
        m_RetireAnimator.Play( "Retire" );
        ChangeState( eState.RETIRE );
    }

    /// <summary>
    /// クリア.
    /// </summary>
    public void Clear() {
        ChangeState( eState.NONE );
        m_JoinWaitTextObject.SetActive( false );
        m_RetireTextObject.SetActive( false );
        m_WinningStreakTextObject.SetActive( false );
        // Zeroing the timer here lets the next JoinWaitView go through.
        m_WinViewTime = 0.0f;
    }

    // 更新.
    public void UpdateData() {
        switch( m_State ) {
        case eState.WINNING_STREAK:
            UpdateWinningStreak();
            break;
        }
    }

    // 連勝数更新.
    private void UpdateWinningStreak() {
        // For example, a deltaTime of 0.1 at speed 2 removes 0.2 per update, so the 7 seconds end
        // after 35 updates.
        m_WinViewTime -= SingletonMonoBehaviour<BattleManager>.Instance.deltaTime * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed; //時間を減らす.
        // バトルメッセージ終了したたら.
        if( m_WinViewTime <= 0.0f ) {
            // JoinWaitView calls Clear first, so m_PrevState ends up NONE instead of
            // WINNING_STREAK.
            JoinWaitView(); //参加待ちを表示する.
        }
    }

    /// <summary>
    /// 状態遷移.
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState( eState state ) {
        // None of the cases does any work of its own; the method only records the previous and new
        // state.
        m_PrevState = m_State;

        switch( state ) {
        case eState.NONE:
            break;
        case eState.WINNING_STREAK:
            break;
        case eState.JOIN_WAIT:
            break;
        case eState.RETIRE:

            break;
        }

        m_State = state;
    }
}
