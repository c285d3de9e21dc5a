using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル遊び方画面.
/// </summary>
public class HowToBattlePopup : Popup
{
	/// <summary>
	/// タップが可能か.
	/// </summary>
	private bool m_Clickable = false;

	/// <summary>
	/// つうちテキスト.
	/// </summary>
	[SerializeField]
	private Text m_Text;
	/// <summary>
	/// 表示.
	/// </summary>
	public override void Show()
	{
		// テキスト設定.
		m_Text.text = TextGetter.Get("Tutorial_Battle_STEP_3_2_1");
		// ダイアログの出現アニメーション終了時にタップを可能にします.
		SetOnShowListener((dialog) =>
		{
			// Taps are accepted only after the open animation finishes, so "next" cannot fire
			// while it plays.
			m_Clickable = true;
		});
		base.Show();
	}
	/// <summary>
	/// 非表示.
	/// </summary>
	public override void Dismiss()
	{
		// タップ不可.
		m_Clickable = false;
		base.Dismiss();
	}
	/// <summary>
	/// 「次へ」ボタンタップ時.
	/// </summary>
	public void OnClickNext()
	{
		if (m_Clickable)
		{
			BattleManager.Instance.SendChangeTutorialState();
		}
	}
}
