/*
 * Wraps a Toggle that may belong to a ToggleGroup. It reports each change to the caller as (id,
 * isOn) and recolours the background and label for the on and off states.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleComponent : MonoBehaviour
{
	private static readonly Color	IMAGE_COLOR_ON	= new Color32(255, 255, 255, 255);
	private static readonly Color	IMAGE_COLOR_OFF	= new Color32(128, 128, 128, 255);
	private static readonly Color	TEXT_COLOR_ON	= new Color32(255, 243, 128, 255);
	private static readonly Color	TEXT_COLOR_OFF	= new Color32(127, 127, 106, 255);

	[SerializeField]
	private Toggle	m_Toggle;
	[SerializeField]
	private Image	m_Background;
	[SerializeField]
	private Text	m_Text;

	private int							mId;
	private System.Action<int, bool>	mOnValueChanged;
		
	public void Initialize(ToggleGroup group, int id, bool isOn, string text, System.Action<int, bool> onValueChanged)
	{
		// This clears only listeners added by script. Calling Initialize again on a reused item
		// therefore leaves exactly one handler instead of stacking them.
		m_Toggle.onValueChanged.RemoveAllListeners();
		m_Toggle.onValueChanged.AddListener(OnValueChanged);

		mId = id;
		m_Text.text = text;
		mOnValueChanged = onValueChanged;

		m_Toggle.group = group;

		SetToggle(isOn);
		// The layout is applied directly because the toggle reports no change when isOn already
		// had this value. Without this, the colours could be stale.
		SetToggleLayout(isOn);
	}

	/// <summary>
	/// 値更新時
	/// <param name="isOn">true/false</param>
	/// </summary>
	private void OnValueChanged(bool isOn) {
		if (mOnValueChanged != null) {
			// In a group, switching one toggle on also switches the previous one off. Each of the
			// two reports its own change with its own id.
			mOnValueChanged(mId, isOn);
		}

		SetToggleLayout(isOn);
	}

	/// <summary>
	/// トグルの見た目制御
	/// </summary>
	/// <param name="isOn"></param>
	private void SetToggleLayout(bool isOn)
	{
		if (isOn)
		{
			m_Background.color = IMAGE_COLOR_ON;
			m_Text.color = TEXT_COLOR_ON;
		}
		else
		{
			m_Background.color = IMAGE_COLOR_OFF;
			m_Text.color = TEXT_COLOR_OFF;
		}
	}

	/// <summary>
	/// 値書き換え（OnValueChangedは発信しない）
	/// </summary>
	/// <param name="isOn"></param>
	public void SetToggle(bool isOn)
	{
		m_Toggle.isOn = isOn;
	}
}
