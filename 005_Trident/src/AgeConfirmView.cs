/*
 * Shows an age-confirmation popup that asks for a birth year and month and passes them to a
 * callback supplied by the caller. Init fills every label from localized text and stores that
 * callback. Each value is entered through a native number-pad keyboard opened by a button. The
 * keyboard's callback writes the result back into the matching input field only when the keyboard
 * closes with OK or by interruption. Init must run before OnClickOk, because OnClickOk invokes the
 * stored callback directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AgeConfirmView : BasePopupView
{
	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private Text m_MessageText;
	[SerializeField]
	private InputField m_YearInput;
	[SerializeField]
	private Text m_YearText;
	[SerializeField]
	private InputField m_MonthInput;
	[SerializeField]
	private Text m_MonthText;
	[SerializeField]
	private Text m_OkBtnText;
	[SerializeField]
	private Text m_CancelBtnText;
	[SerializeField]
	private GameObject m_YearObjNativeKeyboardBtn;
	[SerializeField]
	private GameObject m_MonthObjNativeKeyboardBtn;

    [SerializeField]
    private Text m_UnderAgeText;
    [SerializeField]
    private Text m_UnderLimitText;
    [SerializeField]
    private Text m_MiddleAgeText;
    [SerializeField]
    private Text m_MiddleLimitText;
    [SerializeField]
    private Text m_UpperAgeText;
    [SerializeField]
    private Text m_UpperLimitText;

    /// <summary>
    /// Receives the year and month as zero-padded strings and is set only by Init.
    /// </summary>
    private Action<string, string> m_OnOk;

	public override void OnPreShow()
	{
		// 年月入力ボタン初期設定
		m_YearObjNativeKeyboardBtn.SetActive(true);
		m_MonthObjNativeKeyboardBtn.SetActive(true);
	}


	public override void OnPostShow()
	{

	}

	public override void OnPreClose()
	{

	}

	public override void OnPostClose()
	{

	}

	public void Init(Action<string, string> _onClickOk)
	{
		m_OnOk = _onClickOk;
		m_TitleText.text = TextGetter.Get("Shop_Popup_Head_AgeConfirm");
		m_MessageText.text = TextGetter.Get("Shop_Popup_AgeConfirm_Info");
		m_YearText.text = TextGetter.Get("Shop_Popup_AgeConfirm_Year");
		m_MonthText.text = TextGetter.Get("Shop_Popup_AgeConfirm_Month");
		m_OkBtnText.text = TextGetter.Get("Popup_Ok");
		m_CancelBtnText.text = TextGetter.Get("Popup_Cancel");
		// The three age bands and their limits are display text only, and this view checks no age
		// against them.
		m_UnderAgeText.text = TextGetter.Get("Shop_Popup_Under_Age");
		m_UnderLimitText.text = TextGetter.Get("Shop_Popup_Under_Limit");
		m_MiddleAgeText.text = TextGetter.Get("Shop_Popup_Middle_Age");
		m_MiddleLimitText.text = TextGetter.Get("Shop_Popup_Middle_Limit");
		m_UpperAgeText.text = TextGetter.Get("Shop_Popup_Upper_Age");
		m_UpperLimitText.text = TextGetter.Get("Shop_Popup_Upper_Limit");
    }

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="se"></param>
	public void PlaySE(string se)
	{
		SoundManager.PlaySE(se);
	}

	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void OnClickOk()
	{
		// An empty year or an empty month each raise their own system alert and return, so the
		// callback runs only when both fields hold text. The year is checked first.
		if (string.IsNullOrEmpty(m_YearInput.text))
		{
			MenuManager.Instance.OpenSystemAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Shop_Popup_AgeConfirm_Null_Year"), TextGetter.Get("Popup_Ok"));
			return;
		}

		if (string.IsNullOrEmpty(m_MonthInput.text))
		{
			MenuManager.Instance.OpenSystemAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Shop_Popup_AgeConfirm_Null_Month"), TextGetter.Get("Popup_Ok"));
			return;
		}

		// Parsing and then reformatting normalizes the digits. A year input of 987 becomes "0987",
		// a month input of 3 becomes "03", and a month input of "007" becomes "07".
		int year = int.Parse(m_YearInput.text);
		int month = int.Parse(m_MonthInput.text);
		m_OnOk(year.ToString("0000"), month.ToString("00"));
	}

	/// <summary>
	/// 年ネイティブキーボード呼び出しのタップ検出
	/// </summary>
	public void OnClickYearInputNativeKeyboard()
	{
		// ネイティブキーボード呼び出し
		InputManager.StartOpenKeyboard(
					m_YearInput.text,
					InputManager.eKeyboardType.NumberPad,
					YearInputNativeKeyboardCallback,
					false,
					4, // 4桁
					TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	/// <summary>
	/// 年ネイティブキーボードのコールバック
	/// </summary>
	private void YearInputNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// Only a confirmed close or an interrupted close copies the keyboard text into the field.
		// Any other state leaves the field as it was.
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
			keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			return;
		}

		m_YearInput.text = keyboardInfo.text;

	}

	/// <summary>
	/// 月ネイティブキーボード呼び出しのタップ検出
	/// </summary>
	public void OnClickMonthInputNativeKeyboard()
	{
		// ネイティブキーボード呼び出し
		InputManager.StartOpenKeyboard(
					m_MonthInput.text,
					InputManager.eKeyboardType.NumberPad,
					MonthInputNativeKeyboardCallback,
					false,
					2, // 2桁
					TextGetter.Get("Keyboard_Send_Message_Default"));
	}

	/// <summary>
	/// 月ネイティブキーボードのコールバック
	/// </summary>
	private void MonthInputNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// Applies the same close-state rule as the year callback, here to the month field.
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
			keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			return;
		}

		m_MonthInput.text = keyboardInfo.text;

	}


}
