/*
 * A two-button confirmation popup whose title, message and button labels depend on the login type
 * given to Initialize. Each button plays the submit sound and runs its stored callback if one was
 * given. It then makes the dialog cancelable and dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// LINEログインやログアウトの確認ダイアログ
/// </summary>
public class LineLoginConfirmDialog : BasePopupView
{
	public enum eLoginType
	{
		LINE		= 0,
		GUEST		= 1,
	}
	[SerializeField]
	private Text m_TitleTxt;
	[SerializeField]
	private Text m_MessageTxt;
	[SerializeField]
	private Text m_LeftText;
	[SerializeField]
	private Text m_RightText;

	private System.Action m_LeftCallback;
	private System.Action m_RighCallbackt;

	public void Initialize(eLoginType loginType, System.Action _leftCallback, System.Action _rightCallback)
	{
		m_LeftCallback = _leftCallback;
		m_RighCallbackt = _rightCallback;

		// Any value other than the two listed leaves all four texts unchanged.
		switch (loginType)
		{
			case eLoginType.LINE:
				m_TitleTxt.text = TextGetter.Get("Line_Login_DataMigration_Pop_Title");
				m_MessageTxt.text = TextGetter.Get("Line_Login_DataMigration_Pop");
				m_LeftText.text = TextGetter.Get("Line_Login_DataMigration_ButtonLine");
				m_RightText.text = TextGetter.Get("Line_Login_DataMigration_ButtonGuest");
				break;
			case eLoginType.GUEST:
				m_TitleTxt.text = TextGetter.Get("Line_Login_ResetGuest_Pop_Title");
				m_MessageTxt.text = TextGetter.Get("Line_Login_ResetGuest_Pop");
				m_LeftText.text = TextGetter.Get("Line_Login_ResetGuest_ButtonContinue");
				m_RightText.text = TextGetter.Get("Line_Login_ResetGuest_ButtonReset");
				break;
		}

	}

	public void onClickLeft()
	{
		TorokkoSound.PlaySubmitSe();

		// The callback runs before Dismiss is called, so it executes while the dialog has not yet
		// started closing.
		if(m_LeftCallback != null)
		{
			m_LeftCallback();
		}

		SetCancelable(true);
		Dismiss();
	}

	public void onClickRight()
	{
		TorokkoSound.PlaySubmitSe();

		if (m_RighCallbackt != null)
		{
			m_RighCallbackt();
		}

		SetCancelable(true);
		Dismiss();
	}
}
