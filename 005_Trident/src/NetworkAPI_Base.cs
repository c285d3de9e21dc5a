/*
 * Abstract base for one server API call: a subclass supplies the URL and its success handling, Run
 * builds the request parameters and hands them with this object's callbacks to
 * NetworkAPI.StartApi, and the reply comes back through OnSuccessBase or OnErrorBase.
 * OnSuccessBase parses the body into m_baseResData and sends special codes (fatal, app update,
 * maintenance, download, token expiry, server popups with a link) to their own popups. Only the
 * remaining responses reach ExecCommonResponseCallback, which calls the subclass hook and then the
 * caller's callback. Callbacks, response, retry data and the halt flag live in fields, and each
 * Run overwrites them, so a second Run before the first reply replaces the first call's callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public abstract class NetworkAPI_Base
{
    private Action<NetworkAPI_Base> m_onSuccess;

    private Action<NetworkAPI_Base> m_onError;

    /// <summary>
    /// Set by Halt; the next response of either kind is dropped and the flag is cleared, so one
    /// Halt skips exactly one response.
    /// </summary>
    private bool m_Halt;

    /// <summary>
    /// Last code handed out by CreateUniqueCode; each Run takes a fresh one to key
    /// m_showIndicatorProc.
    /// </summary>
    private uint m_lastDialogCode;

    public ResponseData responce
    {
        get
        {
            return this.m_baseResData;
        }
    }

    protected ResponseData m_baseResData { get; private set; }

    /// <summary>
    /// Snapshot of the last Run's arguments so the call can be repeated through RetryData.Run; set
    /// back to null once a response succeeds.
    /// </summary>
    public NetworkAPI_Base.RetryData m_retryData { get; private set; }

    /// <summary>
    /// Maps each request code to whether that request asked for an indicator; entries are added in
    /// Run and read in OnConnectionEnd.
    /// </summary>
    private Dictionary<uint, bool> m_showIndicatorProc;

    protected bool m_useLoginHash;

    protected NetworkAPI_Base()
    {
        this.m_showIndicatorProc = new Dictionary<uint, bool>();
        this.m_useLoginHash = true;
    }

    /// <summary>
    /// Advances the counter until it lands on a code not yet used as a key, e.g. last code 3 with 4
    /// already stored yields 5; uint addition wraps past its maximum to 0 by default.
    /// </summary>
    private uint CreateUniqueCode()
    {
        do
        {
            this.m_lastDialogCode = this.m_lastDialogCode + 1;
        }
        while (this.m_showIndicatorProc.ContainsKey(this.m_lastDialogCode));
        return this.m_lastDialogCode;
    }

    /// <summary>
    /// Returns false only when integer division by 10 gives 9, i.e. codes 90 through 99 (95 / 10 =
    /// 9); 100 gives 10 and -95 gives -9, so both return true.
    /// </summary>
    public bool CheckAppVersion(int resCode)
    {
        if (resCode / 10 == 9)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Final dispatch for responses that no special case in OnSuccessBase caught. On success it
    /// drops the retry snapshot, runs the subclass OnSuccess, then the caller's onSuccess. On error
    /// it runs the subclass OnError, then the caller's onError; only when no onError was given does
    /// it show a generic error alert itself.
    /// </summary>
    private void ExecCommonResponseCallback()
    {
        if (!this.m_baseResData.IsError)
        {
            this.m_retryData = null;
            this.OnSuccess(this.m_baseResData);
            if (this.m_onSuccess != null)
            {
                this.m_onSuccess(this);
                return;
            }
        }
        else
        {
            this.OnError(this.m_baseResData);
            if (this.m_onError != null)
            {
                this.m_onError(this);
                return;
            }
            MenuManager.CloseTapGuard();
            // With the default flag GetPopupData never returns null, so a response without popup
            // data still yields a generic message and OK button.
            PopupData popupData = this.GetPopupData();
            SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(TextGetter.Get("Popup_Head_Error"), popupData.message, popupData.leftBtnName, (AlertDialog ad, AlertDialog.eButton e) => ad.Dismiss(), (Dialog d) => {
                // Runs when the dialog closes and opens the server-given URL only if one was
                // supplied.
                if (!string.IsNullOrEmpty(popupData.leftBtnUrl))
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
                }
            });
            return;
        }
    }

    public int GetResCode()
    {
        return this.m_baseResData.ApiResponseCode;
    }

    /// <summary>
    /// Prefers the server's popup message; otherwise the localized connection-error text, and the
    /// literal fallback when that lookup gives null or empty.
    /// </summary>
    public string GetResCodeMsg()
    {
        if (this.m_baseResData.PopupData != null)
        {
            return this.m_baseResData.PopupData.message;
        }
        string str = TextGetter.Get("Popup_SystemConnectionError");
        if (string.IsNullOrEmpty(str))
        {
            str = "Connection Error";
        }
        return str;
    }

    protected abstract void OnSuccess(ResponseData responseData);

    protected abstract string GetURL();

    public void Halt()
    {
        this.m_Halt = true;
    }

    /// <summary>
    /// With isDefault false the raw popup data is returned and may be null.
    /// </summary>
    public PopupData GetPopupData(bool isDefault = true)
    {
        if (isDefault && this.m_baseResData.PopupData == null)
        {
            return new PopupData(TextGetter.Get("Popup_ApiError"), string.Empty, TextGetter.Get("Popup_Ok"));
        }
        return this.m_baseResData.PopupData;
    }

    public bool IsError()
    {
        return this.m_baseResData.IsError;
    }

    protected virtual void OnError(ResponseData resData)
    {
        if (!this.CheckAppVersion(resData.ApiResponseCode))
        {
            return;
        }
    }

    /// <summary>
    /// Passed to NetworkAPI.StartApi as the end-of-connection callback; the indexer throws
    /// KeyNotFoundException for a code that Run did not register.
    /// </summary>
    public void OnConnectionEnd(uint code)
    {
        if (this.m_showIndicatorProc[code])
        {
        }
    }

    /// <summary>
    /// Given to NetworkAPI.StartApi as an IEnumerator factory, so its body runs only when the
    /// result is iterated. Unless halted, it builds an error ResponseData from the HTTP status and
    /// error text, then calls the subclass OnError and the caller's onError, without the fallback
    /// alert that ExecCommonResponseCallback shows.
    /// </summary>
    private IEnumerator OnErrorBase(long status, string error)
    {
        if (this.m_Halt)
        {
            this.m_Halt = false;
            yield break;
        } else
        {
            this.m_baseResData = ResponseData.CreateErrorResponse(status, error);
            this.OnError(this.m_baseResData);
            if (this.m_onError != null)
            {
                this.m_onError(this);
            }
        }
        yield return null;
    }


    /// <summary>
    /// Checks run in order and the first match wins: unparsable body, codes 90 or 91, maintenance,
    /// download available, token expired, then a server popup carrying both a button name and URL.
    /// These branches show their own popup and skip the subclass and caller callbacks, except
    /// maintenance on the title screen when a maintenance dialog is already open.
    /// </summary>
    protected void OnSuccessBase(UnityWebRequest request)
    {

        if (m_Halt)
        {
            m_Halt = false;
            return;
        }
        m_baseResData = ResponseData.CreateResponse((request.downloadHandler.text));
        if (m_baseResData.ApiResponseCode == (int)ResponseData.eApiResponseCode.DataIsNull || m_baseResData.ApiResponseCode == (int)ResponseData.eApiResponseCode.InvalidJson)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenFatalErrorPopup();
        }
        else if (m_baseResData.ApiResponseCode == 90 || m_baseResData.ApiResponseCode == 91)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenUpdateAppPppup(m_baseResData.PopupData.message, m_baseResData.PopupData.leftBtnName, m_baseResData.PopupData.leftBtnUrl);
        }
        else if (m_baseResData.IsMaintenance)
        {
            MenuManager.CloseTapGuard();
            // On the title screen the maintenance page comes from the result's url entry and is
            // shown in a web view popup, and the title menu's initialization state is set to
            // Finish.
            if (SceneControlManager.currentScreenState == eScreenId.TitleMenu)
            {
                Dictionary<string, object> result = m_baseResData.GetResult();
                string url = (String)result["url"];
                if (SingletonMonoBehaviour<MenuManager>.Instance.IsMaintenanceDialogOpen == false)
                {
                    WebViewPopup.Builder builder = new WebViewPopup.Builder().SetUrl(url);
                    MenuManager.OpenPopup<MaintenancePopup>((MaintenancePopup v) => { v.Init(builder); }, null);
                    TitleMenu titleMenu = SceneControlManager.AsCurrentMenuType<TitleMenu>();
                    if (titleMenu != null)
                    {
                        titleMenu.state = TitleMenu.eInitializeState.Finish;
                    }
                }
                else
                {
                    ExecCommonResponseCallback();
                }
            }
            else
            {
                // Elsewhere a fixed localized maintenance alert is shown, and closing it returns
                // to the title screen.
                SingletonMonoBehaviour<MenuManager>.Instance.OpenMaintenancePopup(TextGetter.Get("Popup_HeadSystemMaintenance"), TextGetter.Get("Popup_SystemMaintenance"), TextGetter.Get("Popup_Ok"), delegate (AlertDialog alert, AlertDialog.eButton which)
                {
                    alert.Dismiss();
                }, (Dialog d) => { SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionTitle(false, true); });
            }
        }
        else if (m_baseResData.IsDownloadAvailable)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenDownloadPopup();
        }
        else if (m_baseResData.IsTokenExpired)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.OpenTokenExpiredPopup(m_baseResData.PopupData.message, m_baseResData.PopupData.leftBtnName, m_baseResData.PopupData.leftBtnUrl, m_baseResData.ApiResponseCode);
        }
        else if (m_baseResData.PopupData != null && !string.IsNullOrEmpty(m_baseResData.PopupData.leftBtnName) && !string.IsNullOrEmpty(m_baseResData.PopupData.leftBtnUrl))
        {
            MenuManager.CloseTapGuard();
            SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(TextGetter.Get("Popup_Head_Error"), m_baseResData.PopupData.message, m_baseResData.PopupData.leftBtnName, delegate (AlertDialog alert, AlertDialog.eButton which)
            {
                alert.Dismiss();
            }, (Dialog d) => { SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(m_baseResData.PopupData.leftBtnUrl); });
        }
        else
        {
            ExecCommonResponseCallback();
        }
    }

    /// <summary>
    /// Shorthand that always attaches the API token.
    /// </summary>
    public void Run(Hashtable parameter, bool retry, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool showIndicator = true, string singleton_name = "")
    {
        this.Run(parameter, true, retry, onSuccess, onError, showIndicator, singleton_name);
    }

    public void Run(Hashtable parameter, bool tokenUse, bool retry, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool showIndicator = true, string singleton_name = "")
    {
        // Callbacks and the retry snapshot are replaced on every call.
        this.m_onSuccess = onSuccess;
        this.m_onError = onError;
        this.m_retryData = new NetworkAPI_Base.RetryData(parameter, retry, onSuccess, onError, showIndicator, singleton_name);
        // Parameters are copied into a new table so adding the token under t leaves the caller's
        // table, which RetryData keeps, unchanged.
        Hashtable requestParams = new Hashtable();
        if (parameter != null)
        {
            foreach (object key in parameter.Keys)
            {
                requestParams[key] = parameter[key];
            }
        }
        if (tokenUse)
        {
            requestParams["t"] = PlayerManager.Instance.GetApiToken();
        }
        // The request code ties the later OnConnectionEnd call back to the indicator setting
        // stored here; a non-empty singleton_name turns on the flag passed beside it.
        uint code = this.CreateUniqueCode();
        this.m_showIndicatorProc[code] = showIndicator;
        NetworkAPI.StartApi(this.GetURL(), requestParams, new Action<uint>(this.OnConnectionEnd), new Action<UnityWebRequest>(this.OnSuccessBase), new Func<long, string, IEnumerator>(this.OnErrorBase), retry, code, !string.IsNullOrEmpty(singleton_name), singleton_name);
    }

    /// <summary>
    /// Holds one Run's arguments so the same request can be sent again.
    /// </summary>
    public class RetryData
    {
        private Hashtable parameter;

        private bool retry;

        private Action<uint> onEnd;

        private Action<NetworkAPI_Base> onSuccess;

        private Action<NetworkAPI_Base> onError;

        private bool showIndicator;

        private string singleton_name = string.Empty;

        public int retryCnt { get; private set; }

        public RetryData(Hashtable parameter, bool retry, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool showIndicator, string singleton_name)
        {
            this.parameter = parameter;
            this.retry = retry;
            this.onSuccess = onSuccess;
            this.onError = onError;
            this.showIndicator = showIndicator;
            this.singleton_name = singleton_name;
        }

        /// <summary>
        /// Counts the attempt and resends through the overload that always attaches the token, with
        /// the same parameters, callbacks and flags.
        /// </summary>
        public void Run(NetworkAPI_Base api)
        {
            this.retryCnt++;
            api.Run(this.parameter, this.retry, this.onSuccess, this.onError, this.showIndicator, this.singleton_name);
        }
    }
}
