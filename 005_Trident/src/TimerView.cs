/*
 * A countdown that calls back with the remaining time about every m_callbackSpan seconds.
 * StartTimer resets the state and calls back at once with the full time. Update adds
 * TimeManager.deltaTime each frame until the total reaches the limit, then sends a zero callback
 * and the end callback. Pause only stops Update. When background running is enabled,
 * OnApplicationPause adds the wall-clock time spent away.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一定間隔でCallbackを送出するタイマー
/// </summary>
public class TimerView : MonoBehaviour {
	private float m_startSec;							// 制限と成る秒数
	private float m_totalTime;							// 経過した秒数
	private float m_callbackSpan;						// 何秒毎にCallbackするか
	private System.Action<TimeSpan> m_callback;			// CallbackするFunction
	private System.Action 			m_endCallback;		// Timer終了時にCallbackするFunction
	private bool mRunning = false;						// 開始、停止管理
	private int m_lastDiv = 0;							// 最終除算結果

	private TimeSpan 				m_StartTime;		// 開始時刻
	private bool					m_runnableInBackground;

	private DateTime 		m_tmpNowTime;				// 裏遷移した瞬間の時間

	// Callback送出するTimerを起動
	public void StartTimer(float startSec, float callbackSpan, System.Action<TimeSpan> callback, System.Action onEnd = null, bool runnableInBackground = false) {

		if( callback == null ) {
			// A null callback throws before any timer state is changed.
			throw new CustomException ( "callback is nothing!!" );
		}

		m_runnableInBackground = runnableInBackground;

		// 計測開始
		m_startSec				= startSec;
		m_callback				= callback;
		m_callbackSpan			= callbackSpan;
		m_totalTime				= 0.0f;
		m_lastDiv				= 0;
		mRunning = true;

		// Timer終了時のCallback Function設定
		SetOnEndCallback (onEnd);

		// まずCallbackを呼び出す
		callback (CreateTimeSpan (startSec));
	}

	// Timer終了時のCallback Functionの変更
	public void SetOnEndCallback(System.Action callback){
		m_endCallback = callback;
	}

	// Timer停止
	public void Pause() {
		mRunning = false;
	}

	// Update
	void Update () {
		if (mRunning) {

			// The remaining time is computed before this frame's delta is added. The finishing
			// callbacks run on the first frame after the total reaches m_startSec.
			if (m_startSec > m_totalTime) {
				// 現在何分割したか
				float timeDiv = (m_totalTime / m_callbackSpan);
				if( timeDiv > m_lastDiv ) {
					// A callback fires whenever the quotient passes m_lastDiv. With a span of 1, a
					// quotient of 2.9 sets m_lastDiv to 3, so no callback follows until it passes
					// 3.
					m_lastDiv = (int)(timeDiv + 0.2f);
					// Callback
					m_callback ( CreateTimeSpan(m_startSec - m_totalTime) );
				}
				// TotalTimeを加算
				m_totalTime += TimeManager.deltaTime;
			
			} else {
				// 完了
				mRunning = false;
				// 最後にCallbackを呼び出す
				m_callback (CreateTimeSpan (0));

				if (m_endCallback != null) {
					m_endCallback ();
				}
			}
		}
	}

	// 小数点対応Version
	private TimeSpan CreateTimeSpan(float sec) {

		string orgString = sec.ToString ("0.###", System.Globalization.CultureInfo.InvariantCulture);
		string[] divString = orgString.Split ('.');

		int sec1 = int.Parse (divString[0]);
		// The "0.###" format keeps at most three decimals, and short fractions are padded to
		// milliseconds. For example, 12.5 becomes "12.5", which gives 12 s and 500 ms; 3.25 gives
		// 250 ms.
		int msec = divString.Length == 2 ? int.Parse ( divString[1].Length <= 2 ? divString[1].PadRight(3, '0') : divString[1].Substring(0, 3) ) : 0;

		return new TimeSpan (0, 0, 0, sec1, msec);
	}

	public void OnApplicationPause(bool pauseStatus){
		if (m_runnableInBackground) {
			if (!pauseStatus) {
				// This adds the time since the app went to the background, even while the timer is
				// paused.
				double addSecTime = (System.DateTime.Now - m_tmpNowTime).TotalSeconds;
				m_totalTime += (float)addSecTime;
			} else {
				// The moment the app goes to the background is stored so the time away can be
				// measured on return.
				m_tmpNowTime = DateTime.Now;
			}
		}
	}
}
