/*
 * Shows a result panel that fades in after a 4-second delay, then counts down from 100 seconds of
 * battle time. The result callback is invoked when the countdown runs out or through
 * OnClickResult. The owner calls Create once and then UpdateData on each frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームリザルト.
/// </summary>
public class BattleGameResult : MonoBehaviour {
	[SerializeField]
	private TorokkoButton m_Button;
	[SerializeField]
	private CanvasGroup m_CanvasGroup;
	[SerializeField]
    private Text m_Text;
	[SerializeField]
    private Text m_ButtonText;

	private int m_GameEndTimer;
	private System.Action mOnClickResult;

	private const float ALPHA_SPEED = 5f;

	enum eState
	{
		None,		//!< なし.
		Show,		//!< 表示なう.
		Idle,		//!< 何もしていない状態.
		End,		//!< 終了.
	}
	private eState m_State;

	/// <summary>
	/// 構築.
	/// </summary>
	/// <param name="onClickResult"></param>
	public void Create(System.Action onClickResult)
	{
		this.mOnClickResult = onClickResult;
		// Milliseconds, so this is 100 seconds; the text shows whole seconds, so 99500 displays as
		// 99.
		this.m_GameEndTimer = 100000;

		this.UpdateText();
		this.m_ButtonText.text = TextGetter.Get("Battle_GameResultButtonText");
		this.m_CanvasGroup.alpha = 0;
		this.m_State = eState.None;
		// The state turns to Show by name after 4 s, and the button stays disabled until the
		// fade-in finishes.
		this.Invoke("SetStateShow", 4);
		this.m_Button.interactable = false;
	}

	private void UpdateText()
	{
		this.m_Text.text = string.Format(TextGetter.Get("Battle_GameResultTextFormat"), m_GameEndTimer / 1000);
	}

	/// <summary>
	/// ステートを表示なうに設定.
	/// </summary>
	private void SetStateShow()
	{
		this.m_State = eState.Show;
	}

	public void UpdateData() {
		switch (m_State) {
		case eState.Show:
			if (m_CanvasGroup.alpha < 1) {
				var alpha = m_CanvasGroup.alpha;
				// At a speed of 5, the fade from 0 to 1 takes 0.2 s of battle time.
				alpha += ALPHA_SPEED * SingletonMonoBehaviour<BattleManager>.Instance.deltaTime;
				alpha = Mathf.Clamp01(alpha);
				m_CanvasGroup.alpha = alpha;
			}
			else 
			{
				m_State = eState.Idle;
				this.m_Button.interactable = true;
			}
			break;
		case eState.Idle:
			var time = SingletonMonoBehaviour<BattleManager>.Instance.deltaTime;
			time *= 1000;
			m_GameEndTimer -= (int)time;
			// Moving to End leaves both switch branches, so the timer invokes the callback only
			// once.
			if (m_GameEndTimer < 0)
			{
				m_State = eState.End;
				this.OnClickResult();
			}
			else
			{
				this.UpdateText();
			}
			break;
		}
	}

	public void OnClickResult() {
		if (this.mOnClickResult != null) {
			this.mOnClickResult();
		}
	}
}
