/*
 * A serializable holder for the back-button label, the title and the subtitle of a menu popup.
 * SetTitle looks up each key in localized text and passes the results to SetTitleDirect.
 * SetTitleDirect shows each label with its string, or hides the label when the string is null or
 * empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューポップアップのタイトル表記
/// </summary>
[Serializable]
public class MenuPopupTitle
{
	/// <summary>
	/// パネル左上の戻るボタンの文言.
	/// </summary>
	[SerializeField]
	private Text m_BackTitleText;

	/// <summary>
	/// タイトル表示部位.
	/// </summary>
	[SerializeField]
	private Text m_TitleText;

	/// <summary>
	/// サブタイトル表示部位.
	/// </summary>
	[SerializeField]
	private Text m_SubTitleText;

	/// <summary>
	/// タイトルのテキストを設定する
	/// </summary>
	public void SetTitle(string titleKey, string subTitleKey, string backButtonKey)
	{
		SetTitleDirect(TextGetter.Get(titleKey), TextGetter.Get(subTitleKey), TextGetter.Get(backButtonKey));
	}

	/// <summary>
	/// タイトルのテキストを設定する　
	/// 直接引数に文字列を入れるver
	/// </summary>
	public void SetTitleDirect(string title, string subTitle, string backButton)
	{
		Action<string, Text> setText = (str, text) =>
		{
			// An unassigned Text slot is skipped, so a popup may leave any of the three slots
			// empty.
			if (text == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(str))
			{
				text.gameObject.SetActive(true);
				text.text = str;
			}
			else
			{
				text.gameObject.SetActive(false);
			}
		};

		setText(backButton, m_BackTitleText);
		setText(title, m_TitleText);
		setText(subTitle, m_SubTitleText);
	}
}
