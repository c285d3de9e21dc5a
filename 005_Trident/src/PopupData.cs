/*
 * Holds one popup's message and the URL and label of its left button. It is filled from a response
 * dictionary, from explicit values, or left empty.
 */
using System.Collections.Generic;

public class PopupData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public PopupData()
	{
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public PopupData(Dictionary<string, System.Object> data)
	{
		// Reads the message, leftBtnUrl and leftBtnName keys from the popupData dictionary that
		// ResponseData.Parse passes in.
		this.message = DataGetter.GetDictData<string>(data, "message", false);

		this.leftBtnUrl = DataGetter.GetDictData<string>(data, "leftBtnUrl", false);
		this.leftBtnName = DataGetter.GetDictData<string>(data, "leftBtnName", false);
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public PopupData(string msg, string btnUrl, string btnText)
	{
		this.message = msg;

		this.leftBtnUrl = btnUrl;
		this.leftBtnName = btnText;
	}

	public string message {
		get; set;
	}

	/// <summary>
	/// ポップアップで表示するボタンURL1
	/// </summary>
	public string leftBtnUrl {
		// The button fields are set only by the constructors; only message can change later.
		get; private set;
	}

	/// <summary>
	/// ポップアップで表示するボタン1のラベル
	/// </summary>
	public string leftBtnName {
		get; private set;
	}
}
