/*
 * Generic base for typed server API calls: Run copies the caller's parameters, may add the API
 * token, registers an indicator code and passes everything to NetworkAPI.StartApi with three
 * private callbacks. When a body arrives, OnSuccessBase parses it into ResponseBase<T> and checks
 * a fixed series of special cases before treating it as success: fatal parse errors, update
 * required, maintenance, download, token expiry, forced transition and server error. Transport
 * failures go through OnErrorBase instead. Subclasses supply GetUrl and may override OnSuccess and
 * OnError, which run before the caller's callbacks. The RetryData snapshot lets a failed call be
 * run again with the same arguments.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// T is the typed result read from the response. m_BaseResData and Response stay unset until a
/// response arrives, so IsError, GetResCode, GetResCodeMsg and GetPopupData can only be used after
/// a call has completed.
/// </summary>
public abstract class NetworkAPI_BaseType <T> where T : BaseResponseData
{
	// ======================================.
	// メンバ変数
	// ======================================.

	//操作時のコールバック.
	private System.Action< NetworkAPI_BaseType<T> > m_OnSuccess;
	/// <summary>
	/// Both callbacks are stored on every Run. If m_OnError is null, a server error reported in the
	/// response body falls back to the default alert.
	/// </summary>
	private System.Action< NetworkAPI_BaseType<T> > m_OnError;

	// レスポンス.
	protected ResponseBase<T> m_BaseResData { get; private set; }

	//リトライ
	public RetryData m_RetryData { get; private set; }

	// 停止フラグ.
	private bool m_Halt = false;

	// ダイアログの管理コード
	private uint m_LastDialogCode = 0;

	protected bool m_useLoginHash = true;

	// ダイアログの表示フラグ管理.
	private Dictionary<uint, bool> m_ShowIndicatorProc = new Dictionary<uint, bool>();

	/// <summary>
	/// Response is set as soon as a body is parsed, before the special-case checks, so it can hold
	/// data even when no callback runs.
	/// </summary>
	public T Response { get; private set; }

	// ======================================.
	// メソッド.
	// ======================================.

	/// <summary>
	/// 実行パスを取得する.
	/// </summary>
	protected abstract string GetUrl();

	/// <summary>
	/// Holds the arguments of one Run call. m_RetryData keeps it until a success clears it, so the
	/// caller can repeat a failed request with m_RetryData.Run(api).
	/// </summary>
	public class RetryData
	{
		private Hashtable parameter;
		private bool retry;
		private System.Action<uint> onEnd;
		private System.Action< NetworkAPI_BaseType<T> > onSuccess;
		private System.Action< NetworkAPI_BaseType<T> > onError;
		private bool showIndicator;
		private string singleton_name = string.Empty;

		public RetryData(Hashtable parameter, bool retry, System.Action< NetworkAPI_BaseType<T> > onSuccess, System.Action< NetworkAPI_BaseType<T> > onError, bool showIndicator, string singleton_name)
		{
			this.parameter = parameter;
			this.retry = retry;
			this.onSuccess = onSuccess;
			this.onError = onError;
			this.showIndicator = showIndicator;
			this.singleton_name = singleton_name;
		}

		public int retryCnt { get; private set; }

		public void Run(NetworkAPI_BaseType< T > api)
		{
			// Counts this attempt, then calls the six-argument Run. That overload always sends the
			// token and replaces the api's m_RetryData with a new snapshot.
			this.retryCnt++;
			api.Run(this.parameter, this.retry, this.onSuccess, this.onError, this.showIndicator, this.singleton_name);
		}
	}

	/// <summary>
	/// 実行する.
	/// </summary>
	public void Run(Hashtable parameter, bool retry, System.Action<NetworkAPI_BaseType<T>> onSuccess, System.Action<NetworkAPI_BaseType<T>> onError, bool showIndicator = true, string singleton_name = "" )
	{
		// This overload always adds the API token, because tokenUse is true.
		this.Run(parameter, true, retry, onSuccess, onError, showIndicator, singleton_name);
	}

	public void Run(Hashtable parameter, bool tokenUse, bool retry, System.Action< NetworkAPI_BaseType<T> > onSuccess, System.Action< NetworkAPI_BaseType<T> > onError, bool showIndicator = true, string singleton_name = "" )
	{
		m_OnSuccess = onSuccess;
		m_OnError = onError;

		m_RetryData = new RetryData(parameter, retry, onSuccess, onError, showIndicator, singleton_name);

		// Hashtableを一旦総取り替え
		m_Parameter.Clear();
		// The caller's table is copied into m_Parameter rather than used directly, so adding the
		// token key below leaves the caller's Hashtable unchanged. A null table sends only the
		// token, if tokenUse asks for it.
		if( parameter != null )
		{
			IEnumerator itr = parameter.Keys.GetEnumerator();
			while ( itr.MoveNext() )
			{
				object key = itr.Current;
				m_Parameter[key] = parameter[key];
			}
		}

		// The token is stored under key "t" and overwrites any caller value with that key.
		if( tokenUse )
		{
			//トークンを追加
			m_Parameter["t"] = SingletonMonoBehaviour< PlayerManager >.Instance.GetApiToken();
		}

		//コードを生成
		uint code = CreateUniqueCode();

		// The code keys the indicator flag so OnConnectionEnd can look it up. Entries stay in the
		// dictionary, and that is what stops CreateUniqueCode from handing out the same code
		// twice.
		m_ShowIndicatorProc[code] = showIndicator;

		if( showIndicator )
		{
		}
		// A non-empty singleton_name sets the singleton flag and is passed along with it. The code
		// is handed back later to OnConnectionEnd.
		NetworkAPI.StartApi(GetUrl(), this.m_Parameter, OnConnectionEnd, OnSuccessBase, OnErrorBase, retry, code, !string.IsNullOrEmpty(singleton_name), singleton_name);
	}


	/// <summary>
	/// 実行完了コールバック.
	/// </summary>
	/// <param name="code">コード.</param>
	private void OnConnectionEnd(uint code)
	{
		// The indexer throws if the code was not registered by Run.
		if(m_ShowIndicatorProc[code])
		{
		}
	}


	/// <summary>
	/// 成功コールバック.
	/// </summary>
	/// <param name="request">リクエスト.</param>
	private void OnSuccessBase(UnityWebRequest request)
	{
		// 停止フラグが立っている場合は、何も行わずに処理を終了する.
		if( m_Halt )
		{
			// The flag drops exactly one result and is then cleared, so the next call is handled
			// normally.
			m_Halt = false;
			return;
		}

		// 処理成功を持つ.
		m_BaseResData = ResponseBase<T>.CreateResponse(request.downloadHandler.text);
		Response = m_BaseResData.Result;
		// Checks run in this order and the first match returns. In every special case before the
		// IsError branch, neither the subclass hooks nor the caller's callbacks are invoked.
		if (m_BaseResData.ApiResponseCode == (int)ResponseData.eApiResponseCode.DataIsNull || m_BaseResData.ApiResponseCode == (int)ResponseData.eApiResponseCode.InvalidJson)
		{
			SingletonMonoBehaviour< MenuManager >.Instance.OpenFatalErrorPopup ();
			return;
		}
		// アプリのバージョンが古い場合
		if (m_BaseResData.ApiResponseCode == 90 || m_BaseResData.ApiResponseCode == 91)
		{
			// Codes 90 and 91 open the update popup with the server's message, button name and
			// button URL.
			MenuManager.Instance.OpenUpdateAppPppup(m_BaseResData.PopupData.Message, m_BaseResData.PopupData.LeftBtnName, m_BaseResData.PopupData.LeftBtnUrl);
			return;
		}

		//メンテナンス
		if (m_BaseResData.IsMaintenance)
		{
			MenuManager.CloseTapGuard ();
			// If a maintenance dialog is already open, nothing new is shown, but the response is
			// still dropped.
			if (!MenuManager.Instance.IsMaintenanceDialogOpen)
			{
				// On the title screen, the server's maintenance URL is shown in a web view. On any
				// other screen a fixed alert is shown, and closing it returns to the title screen.
				if (SceneControlManager.currentScreenState == eScreenId.TitleMenu)
				{
					WebViewPopup.Builder builder = new WebViewPopup.Builder()
						.SetUrl(m_BaseResData.Result.MaintenanceUrl)
						.SetOnCloseListener(WebViewPopupOnClose);
					MenuManager.OpenPopup<MaintenancePopup>((MaintenancePopup v) => {
						v.Init( builder );
					}, null);
				}
				else
				{
					MenuManager.Instance.OpenMaintenancePopup(
						TextGetter.Get("Popup_HeadSystemMaintenance"),
						TextGetter.Get("Popup_SystemMaintenance"),
						TextGetter.Get("Popup_Ok"),
						(AlertDialog alert, AlertDialog.eButton which) => {
							alert.Dismiss();
						},
						(Dialog d) => {
							SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true);
						}
					);
				}
			}
			return;
		}

		//ダウンロード
		if (m_BaseResData.IsDownloadAvailable)
		{
			MenuManager.Instance.OpenDownloadPopup();
			return;
		}

		//トークン失効
		if (m_BaseResData.IsTokenExpired)
		{
			MenuManager.Instance.OpenTokenExpiredPopup(m_BaseResData.PopupData.Message, m_BaseResData.PopupData.LeftBtnName, m_BaseResData.PopupData.LeftBtnUrl, m_BaseResData.ApiResponseCode);
			return;
		}

		//強制遷移通知
		if (m_BaseResData.PopupData != null && (!string.IsNullOrEmpty(m_BaseResData.PopupData.LeftBtnName) && !string.IsNullOrEmpty(m_BaseResData.PopupData.LeftBtnUrl)) )
		{
			// This branch is reached by any response, error or not, whose PopupData has both a
			// button name and a URL. Closing the alert moves to that URL.
			MenuManager.CloseTapGuard ();
			MenuManager.Instance.OpenSystemAlert(
				TextGetter.Get("Popup_Head_Error"),
				m_BaseResData.PopupData.Message,
				m_BaseResData.PopupData.LeftBtnName,
				(AlertDialog alert, AlertDialog.eButton which) => {
					alert.Dismiss();
				},
				(Dialog d) => {
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( m_BaseResData.PopupData.LeftBtnUrl );
				}
			);
			return;
		}

		//エラー時
		if (m_BaseResData.IsError)
		{
			// The subclass hook always runs first. The caller's m_OnError then replaces the
			// default alert rather than adding to it.
			OnError (m_BaseResData);
			//サブクラスでエラー制御を記述していた場合.
			if( m_OnError != null )
			{
				m_OnError( this );
			}
			//記述不足のためデフォルト.
			else
			{
				MenuManager.CloseTapGuard ();
				MenuManager.Instance.OpenSystemAlert(
					TextGetter.Get("Popup_Head_Error"),
					m_BaseResData.PopupData.Message,
					m_BaseResData.PopupData.LeftBtnName,
					(AlertDialog alert, AlertDialog.eButton which) => {
						alert.Dismiss();
					},
					(Dialog d) => {
						// The URL is optional in the default alert; when it is empty, closing the
						// alert only dismisses it.
						if( !string.IsNullOrEmpty(m_BaseResData.PopupData.LeftBtnUrl) )
						{
							SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer( m_BaseResData.PopupData.LeftBtnUrl );
						}
					}
				);
			}
			return;
		}
		//成功時
		else
		{
			// Success drops the retry snapshot, so m_RetryData is null afterwards. On every other
			// path it keeps the arguments of the last Run.
			m_RetryData = null;
			OnSuccess (m_BaseResData);
			//サブクラスで成功時の処理を記述していた場合
			if( m_OnSuccess != null )
			{
				m_OnSuccess (this);
			}
		}
	}

	/// <summary>
	/// 成功時.
	/// </summary>
	/// <param name="resData">レスポンス.</param>
	protected virtual void OnSuccess(ResponseBase<T> resData) {}

	/// <summary>
	/// エラーコールバック.
	/// </summary>
	/// <param name="status">ステータス.</param>
	/// <param name="error">エラー.</param>
	private IEnumerator OnErrorBase(long status, string error)
	{
		// 停止フラグが立っている場合は、何も行わずに処理を終了する.
		if( m_Halt )
		{
			m_Halt = false;
			yield break;
		}

		// Transport failures, given as an HTTP status and error text, are wrapped in an error
		// response so the accessors behave as they do for server errors. Unlike OnSuccessBase, no
		// default alert is shown here when m_OnError is null.
		m_BaseResData = ResponseBase<T>.CreateErrorResponse(status, error);

		//エラー処理 このクラスのエラー処理を実行
		OnError(m_BaseResData);

		//サブクラスでエラー制御を記述していた場合.
		if( m_OnError != null )
		{
			m_OnError( this );
		}
		yield return null;
	}

	/// <summary>
	/// サブクラスでエラー制御を記述する.
	/// </summary>
	protected virtual void OnError(ResponseBase<T> resData)
	{
		if (CheckAppVersion(resData.ApiResponseCode) == false) return;
	}

	public bool CheckAppVersion(int resCode)
	{
		// Integer division maps 90 to 99 onto 9, so those codes return false. For example, 91 / 10
		// = 9 gives false, while 100 / 10 = 10 gives true.
		if (resCode / 10 == 9) return false;
		return true;
	}

	/// <summary>
	/// ユニークなコードを作成する.
	/// </summary>
	/// <returns>作成したコード.</returns>
	private uint CreateUniqueCode()
	{
		// Increments the counter until it reaches a key not yet in m_ShowIndicatorProc. For
		// example, once codes 1 and 2 are registered, the next call returns 3.
		while( true )
		{
			m_LastDialogCode++;
			if( !m_ShowIndicatorProc.ContainsKey( m_LastDialogCode ) )
			{
				break;
			}
		}
		return m_LastDialogCode;
	}

	/// <summary>
	/// Used as the close listener of the title-screen maintenance web view. It goes to the title
	/// screen only if the screen has changed since the popup opened.
	/// </summary>
	private void WebViewPopupOnClose()
	{
		//タイトル以外ならタイトル画面に遷移する
		if (SceneControlManager.currentScreenState != eScreenId.TitleMenu) SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle (true, true);
	}

	/// <summary>
	/// エラーが発生しているかを返す.
	/// </summary>
	/// <returns><c>true</c>, if an error occurred, <c>false</c> otherwise.</returns>
	public bool IsError()
	{
		return m_BaseResData.IsError;
	}

	/// <summary>
	/// APIのレスポンスコードを返す
	/// </summary>
	/// <returns>The res code.</returns>
	public int GetResCode()
	{
		return m_BaseResData.ApiResponseCode;
	}

	/// <summary>
	/// エラーメッセージを返す.
	/// </summary>
	/// <returns>The res error message.</returns>
	public string GetResCodeMsg()
	{
		// Prefers the server's popup message. Otherwise it uses the localized connection-error
		// text, or the fixed English string if that text is empty.
		if (m_BaseResData.PopupData != null)
		{
			return m_BaseResData.PopupData.Message;
		}

		string message = TextGetter.Get("Popup_SystemConnectionError");
		if (string.IsNullOrEmpty(message))
		{
			message = "Connection Error";
		}
		return message;
	}

	public PopupData GetPopupData()
	{
		return m_BaseResData.PopupData;
	}
	
	//通信パラメータ
	private Hashtable m_Parameter = new Hashtable();
}
