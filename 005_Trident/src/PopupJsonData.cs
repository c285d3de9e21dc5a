using System;
using UnityEngine;

/// <summary>
/// ポップアップデータ【非公開クラス】.
/// </summary>
[Serializable]
public class PopupJsonData : BaseData
{
    [SerializeField]
    string message;
    [SerializeField]
    string leftBtnUrl;
    [SerializeField]
    string leftBtnName;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public PopupJsonData() 
    {
        message = null;
        leftBtnUrl = null;
        leftBtnName = null;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="msg">メッセージ</param>
    /// <param name="btnUrl">ボタンURL</param>
    /// <param name="btnText">ボタン文章</param>
    public PopupJsonData(string msg, string btnUrl, string btnText)
    {
        message = msg;
        leftBtnUrl = btnUrl;
        leftBtnName = btnText;
    }

    /// <summary>
    /// メッセージ.
    /// </summary>
	public string Message { get { return message; } }
    /// <summary>
    /// ボタンURL.
    /// </summary>
	public string LeftBtnUrl { get { return leftBtnUrl; } } 
    /// <summary>
    /// ボタン名.
    /// </summary>
	public string LeftBtnName { get { return leftBtnName; } }

    /// <summary>
    /// Lets a PopupJsonData be passed wherever PopupData is expected; a null source yields null
    /// instead of a popup with empty fields.
    /// </summary>
    public static implicit operator PopupData(PopupJsonData data)
    {
        if(data == null)
        return null;

        return new PopupData(data.Message, data.LeftBtnUrl, data.LeftBtnName);
    }
}
