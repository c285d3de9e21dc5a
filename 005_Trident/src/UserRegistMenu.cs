/*
 * User registration popup. A name typed in the field or entered through the native keyboard is
 * stripped of environment-dependent characters and spaces, then sent with NetworkAPI_UserRegist. A
 * tap guard blocks input while the request runs. On success the view fades out and moves to the
 * download screen; on error the guard closes and the response message is shown. The close button
 * also submits.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UserRegistMenu : BasePopupView
{
	[SerializeField]
	private InputField input;

	[SerializeField]
	private GameObject m_objNativeKeyboardBtn;

	/// <summary>
	/// Maximum name length passed to the native keyboard. The in-scene input field is not limited
	/// here.
	/// </summary>
	private int CONST_USER_NAME_MAX_LENGTH = 8;

	void Awake()
    {
        m_objNativeKeyboardBtn.SetActive(true  );
    }

	public void Initialize()
	{
	}

    private void GetInfo()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("name: " + input.text);
		sb.AppendLine("appVersion: " + "1.5.0");
		sb.AppendLine("deviceCd: " + Util.GetOSType());
		sb.AppendLine("deviceModel: " + SysInfo.deviceModel);
		sb.AppendLine("deviceVersion: " + SysInfo.operatingSystem);
	}

    public void OnClickRegist()
    {
		string name = input.text;

		// Only null or empty text is rejected before sending.
		if( string.IsNullOrEmpty( name ) )
		{
			MenuManager.Instance.OpenAlert( "エラー", "名前を入力してください", "OK", null, null );
			return;
		}

		// The guard is closed in OnRegistError, or inside the fade callback on success, so it
		// covers the whole request.
		MenuManager.OpenTapGuard( 0.5f );
		
        NetworkAPI_UserRegist api = new NetworkAPI_UserRegist();
		api.Run( name, OnRegistSuccess, OnRegistError );
	}

	public void OnClickNativeKeyboard()
	{
		InputManager.StartOpenKeyboard(input.text, InputManager.eKeyboardType.Default, UserNameNativeKeyboardCallback, false, CONST_USER_NAME_MAX_LENGTH,TextGetter.Get("Keyboard_Send_Message_Default"));
	}
	
	void OnRegistSuccess( NetworkAPI_Base api )
	{
		// Clears ResetMasterVersion on LineConnectManager before the screen transition starts.
		LineConnectManager.Instance.ResetMasterVersion = false;
		 
		MenuManager.OpenFadeView(()=>
		{
			MenuManager.CloseTapGuard();
			SceneControlManager.Instance.ScreenTransitionFoward( (int)eScreenId.DownloadMenu, true );
		}, 0.5f);
	}

	void OnRegistError( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();

		MenuManager.Instance.OpenAlert( "エラー", api.GetResCodeMsg(), "OK", null, null );
	}
	
	/// <summary>
	/// ネイティブ側のキーボード処理のコールバック
	/// </summary>
	/// <param name="keyboardInfo">結果情報</param>
	private void UserNameNativeKeyboardCallback(InputManager.KeyBoardCallbackInfo keyboardInfo)
	{
		// OKボタン・タッチ外での入力完了
		if (keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseOK &&
			keyboardInfo.state != InputManager.KeyBoardCallbackInfo.eState.CloseInterruption)
		{
			// 他の動きにはしないので、何もしない
			return;
		}
		
		// 設定中のガードはClose中にしか行わないので、そのまま処理する
		OnInputChangeUserName(keyboardInfo.text);
        // Space removal runs after the environment-character filter, on the field text that filter
        // already cleaned.
        NameChangeEndEditRemoveSpace();
	}
	
	public void OnInputChangeUserName(string text)
	{
        // Replaces the field text with its filtered version, so removed characters never reach
        // registration.
        input.text = TorokkoUtil.GetRemoveEnvironmentChar(text);
    }

    /// <summary>
    /// 名前変更で編集終了したときに、半角スペースを削除して、入力欄の文章を変更する.
    /// </summary>
    public void NameChangeEndEditRemoveSpace()
    {
        input.text = TorokkoUtil.GetRemoveSpace(input.text);
    }

    /// <summary>
    /// Closing plays the submit sound and submits the name, so this override does not dismiss the
    /// popup by itself.
    /// </summary>
    public override void OnClickClose()
    {
        TorokkoSound.PlaySubmitSe();
        OnClickRegist();
    }
}
