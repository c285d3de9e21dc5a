using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ネイティブ通信マネージャ
/// </summary>
public class NativeCommunicationManager : SingletonMonoBehaviour<NativeCommunicationManager>,
	ActivityListener,
	GoogleSignInListener
{
	/// <summary>
	/// メガバイト.
	/// </summary>
	private const ulong MEGA_BYTES = 1024 * 1024;

	/// <summary>
	/// 20メガ.
	/// </summary>
	private const int CHECK_M_BYTES = 20;

    private const string ANDROID_TASK_RUNNING = "taskRunning";

	#region DllImport
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern UInt64 _storageAvailable();

	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void _keyboardNotificationInit();
	#endregion

	#region メンバ変数
	public string m_PollMessage;

	/// <summary>
	/// Googlesignin用変数.
	/// </summary>
	private static AndroidJavaClass s_ServiceUtilClass = null;
	private static AndroidJavaClass s_ConnectionResultClass = null;
    private static AndroidJavaClass s_PermissionUtilClass = null;

	// activitycallback用.
	private Dictionary<int, Action<int, int, AndroidJavaObject>> m_ActivityResultDic = new Dictionary<int, Action<int, int, AndroidJavaObject>>();
	#endregion

	#region 開発者用API
	public BasePush Push { get; private set; }

	public Dictionary<string, string> SchemeData { get; private set; }
	#endregion

	public delegate void RecieveChatMessageDelegate(ChatData chatData);
	private RecieveChatMessageDelegate m_OnRecieveChatMessage;

	private string m_AndroidId;

	/// <summary>
	/// Googlesignin用: 結果を返すコールバックとActivityのリクエストコード.
	/// </summary>
	private Action<int, string> m_OnGoogleSignIn;
	private const int GOOGLE_SIGN_IN_REQUEST_CODE = 9001;

	#region 初期化.
	// ===========================================================
	protected override void OnAwake()
	{
		DontDestroyOnLoad( this );

		Push = new AndroidPush();
		m_AndroidId = GoogleUtil.GetAndroidId();

		ActivityHelper.Prepare( this );
		GoogleSignInHelper.Prepare( this );
		SetActivityResult( GOOGLE_SIGN_IN_REQUEST_CODE, GoogleSignInHelper.OnActivityResult );

        OnInitResumedCount();

		Push.Init( OnRecieveSilentPushInternal );

		this.Push.Regist();

        if(SchemeData == null)
        {
            SchemeData = new Dictionary<string, string>();
        }
	}

	//onreceive silentpush.
	private void OnRecieveSilentPush( string _value )
	{
		Push.OnRecieveSilentPush( _value );
	}

	private void OnRecieveSilentPushInternal( string _key, string _value )
	{
		switch ( _key )
		{
			case "chat":
				{
					if ( m_OnRecieveChatMessage != null )
					{
						ChatData chatData = JsonUtility.FromJson<ChatData>( _value.Replace( '\'', '"' ) );
						m_OnRecieveChatMessage( chatData );
					}
				}
				break;
		}
	}

	public void SetRecieveChatDataDelegate( RecieveChatMessageDelegate onRecieveChatMessage )
	{
		m_OnRecieveChatMessage = onRecieveChatMessage;
	}

	public void ClearRecieveChatDataDelegate()
	{
		m_OnRecieveChatMessage = null;
	}

	public virtual void OnSuccessGetDeviceToken( string _token )
	{
		Push.OnSuccessGetDeviceToken( _token );
	}

	public virtual void OnFailedGetDeviceToken( string _error )
	{
		Push.OnFailedGetDeviceToken( _error );
	}

	public virtual void ReceiveUrlScheme( string _url )
	{
		AppLayerPerser parser = new AppLayerPerser( _url );
		SchemeData = parser.paramData;
	}

	public void SetActivityResult( int _requestCode, Action<int, int, AndroidJavaObject> _callback )
	{
		m_ActivityResultDic[_requestCode] = _callback;
	}

	public void OnRestart()
	{
	}

	public void OnStart()
	{
	}

	public void OnResume()
	{
        OnResumedCount(true);
    }

	public void OnPostResume()
	{
	}

	public void OnPause()
	{
        OnResumedCount(false);
	}

	public void OnStop()
	{
	}

	public void OnActivityResult( int requestCode, int resultCode, AndroidJavaObject data )
	{
		if ( m_ActivityResultDic.ContainsKey( requestCode ) )
		{
			m_ActivityResultDic[requestCode]( requestCode, resultCode, data );
		}
	}

	public void OnNewIntent( AndroidJavaObject intent )
	{
	}

	public void OnReceiveUrlScheme( string url )
	{
		ReceiveUrlScheme( url );
	}

    /// <summary>
    /// onResumeのカウントを0にする.
    /// ※完全にアプリが終了したときにスタート時間が進まないようにするため.
    /// </summary>
    public void OnInitResumedCount()
    {
        AndroidJavaObject appContext = null;
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
            }
        }

        if (appContext != null)
        {
            using (AndroidJavaClass util = new AndroidJavaClass("jp.beldarel.lib.util.PreferenceUtil"))
            {
                using (AndroidJavaObject o = util.CallStatic<AndroidJavaObject>("getInstance", appContext))
                {
                    o.Call("setValue", ANDROID_TASK_RUNNING, 1);
                }
            }
        }
    }

    /// <summary>
    /// onResumeのカウントを更新.
    /// </summary>
    /// <param name="plus">Plus.</param>
    public void OnResumedCount(bool plus)
    {
        AndroidJavaObject appContext = null;
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
            }
        }

        if (appContext != null)
        {
            using (AndroidJavaClass util = new AndroidJavaClass("jp.beldarel.lib.util.PreferenceUtil"))
            {
                using (AndroidJavaObject o = util.CallStatic<AndroidJavaObject>("getInstance", appContext))
                {
                    int count = o.Call<int>("getValue", ANDROID_TASK_RUNNING, 0);
                    if (plus)
                    {
                        count++;
                    }
                    else
                    {
                        count--;
                    }

                    o.Call("setValue", ANDROID_TASK_RUNNING, count);
                }
            }
        }
    }

    // ===========================================================
    #endregion

    #region 端末の容量用
    /// <summary>
    /// 端末の空き領域を返す.
    /// </summary>
    /// <returns>The storage available.</returns>
    public ulong GetStorageAvailable()
	{
		AndroidJavaObject status = new AndroidJavaObject( "android.os.StatFs", Application.temporaryCachePath );
		int blocks = status.Call<int>( "getAvailableBlocks" );
		int bytesPerBlocks = status.Call<int>( "getBlockSize" );
		ulong availableInByte = (ulong)blocks * (ulong)bytesPerBlocks;
		return availableInByte;
	}

	/// <summary>
	/// 渡された入力値と端末の容量の余裕を調べて、何も入力値に指定しない（0）の場合は20メガバイト以上空いていればOK
	/// 入力値指定の場合は、該当のバイト数プラス20メガバイト以上空いていればOK
	/// 20メガ以上の余裕がないとDLがうまくいかない
	/// </summary>
	/// <returns><c>true</c>, if available was checked, <c>false</c> otherwise.</returns>
	/// <param name="_input">Input.</param>
	public bool CheckAvailable( ulong _input = 0 )
	{
		ulong available = GetStorageAvailable();
		if ( available < _input )
		{
			return false;
		}
		if ( ( available - _input ) / MEGA_BYTES < CHECK_M_BYTES )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// キーボードのアニメーションで、keyboard willshow、keyboard willhideを受けれるようにする.
	/// </summary>
	private void KeyboardNotificationInit()
	{
#if UNITY_IOS
        _keyboardNotificationInit();
#endif
    }
	#endregion

	#region Web用のメッセージ受付
	public void ReceiveWebViewMessage( string _message )
	{
		switch ( _message )
		{
			case "StartLoad":
				WebMediator.SetTrueNowLoading();
				break;

			case "EndLoad":
				WebMediator.SetTrueLoadEnd();
				break;

			case "LoadError":
				WebMediator.SetTrueLoadError();
				break;

			default:
				break;
		}
	}
	#endregion

	#region Google SignIn用
	public void SignInGoogle( Action<int, string> onGoogleSignInListener )
	{
		m_OnGoogleSignIn = onGoogleSignInListener;
		GoogleSignInHelper.SignIn( GOOGLE_SIGN_IN_REQUEST_CODE );
	}

	public void OnSignIn( string id )
	{
		if ( m_OnGoogleSignIn != null )
		{
			m_OnGoogleSignIn( 0, id );
		}
	}

	public void OnSignOut()
	{
	}

	public void OnResponse( int code )
	{
		if ( m_OnGoogleSignIn != null )
		{
			m_OnGoogleSignIn( code, null );
		}
	}
	#endregion

	#region Android 拡張用static
	public static bool IsGooglePlayServiceAvaliable()
	{
		if ( s_ServiceUtilClass == null )
		{
			s_ServiceUtilClass = new AndroidJavaClass( "jp.beldarel.lib.util.ServiceUtil" );
			s_ConnectionResultClass = new AndroidJavaClass( "com.google.android.gms.common.ConnectionResult" );
		}

		int status = s_ServiceUtilClass.CallStatic<int>( "isGooglePlayServicesAvailable" );
		int success = s_ConnectionResultClass.GetStatic<int>( "SUCCESS" );

		return status == success;
	}

    public static bool CheckSelfPermission(string permission)
    {
        if( s_PermissionUtilClass == null)
        {
            s_PermissionUtilClass = new AndroidJavaClass("jp.beldarel.lib.util.PermissionUtil");
        }

        return s_PermissionUtilClass.CallStatic<bool>("checkSelfPermission", permission);
    }

	#endregion

	/// <summary>
	/// WKのWebと渡し読みするためにメッセージを送ってポールできるようにする.
	/// </summary>
	/// <param name="_message">メッセージ</param>
	private void SendMessageWKWeb( string _message )
	{
		m_PollMessage = _message;
	}

	public string AndroidId { get { return m_AndroidId; } }
}
