using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ArmorSdk.Unity;
using Trident;

public class LineConnectManager : SingletonMonoBehaviour<LineConnectManager>
{

    string m_LineGameServerUrl;
    string m_LineSecureGameServerUrl;

    Action m_CacheClear;

    eInitializeState m_TridentInitialized = eInitializeState.None;

    TridentConfiguration config = new TridentConfiguration("YOUR_TRIDENT_APP_ID");

    bool m_IsMaintenance = false;

    bool m_ResetVersionFlg = false;
    public bool ResetMasterVersion { get { return m_ResetVersionFlg; } set { m_ResetVersionFlg = value; } }
    bool m_TokenCheckFlg = false;
    public bool TokenCheckFlg { get { return m_TokenCheckFlg; } set { m_TokenCheckFlg = value; } }

    bool m_PurchaseFlg = false;
    public bool PurchaseFlg { get { return m_PurchaseFlg; } set { m_PurchaseFlg = value; } }

    bool m_AirArmorAlertOpen = false;
    public List<int> m_AirArmorCallList = new List<int>();

    private string m_MaintenanceTitle = string.Empty;
    public string MaintenanceTitle { get { return m_MaintenanceTitle; } }
    private string m_MaintenanceMessage = string.Empty;
    public string MaintenanceMessage { get { return m_MaintenanceMessage; } }
    private string m_MaintenanceUrl = string.Empty;
    public string MaintenanceUrl { get { return m_MaintenanceUrl; } }
    private bool m_EnableMaintenanceCheck = false;
    public bool EnableMaintenanceCheck { get { return m_EnableMaintenanceCheck; } set { m_EnableMaintenanceCheck = value; } }
    private bool m_IsMaintenancePopupOpen = false;

    public bool m_IsAirArmorWarning = false;
    public bool m_IsAirArmorError = false;
    public bool m_IsAirArmorAlertEnable = false;
    private bool m_IsAppQuit = false;
    public bool m_IsAirArmorCallbackFinish = true;

    private bool m_IsOpenTapGuard = false;

    private bool m_IsAirArmorStart = false;
    public static string UserKey()
    {
        string userKey = null;
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            return authInstance.getUserKey();
        }
    }

    public static string AccessToken()
    {
        string token = null;
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            token = authInstance.getAccessToken();
        }

        return token;
    }

    public static string GameServerUrl()
    {
        return LineConnectManager.Instance.m_LineGameServerUrl;
    }

    public static string LobbyServerUrl()
    {
        return LineConnectManager.Instance.m_LineSecureGameServerUrl;
    }

    protected override void OnAwake()
    {
        config.setApplicationPhase(Phase.ReleasePhase).setDebugLevel(DebugLevel.DebugLevelOff).setOffLineMode(false).setUILanguage(TridentLanguage.TridentJapanese)
            .setLCNoticeTimeoutSeconds(30).setLineAdapterTimeoutSeconds(30).setGuestResetTimeLimit(0)
            .networkConfiguration().setMaximumOperationNumber(4).setTimeout(30).setMaximumCacheSize(5 * 1024 * 1024);

        Initialize();
    }

    void Update()
    {
        if((m_IsAppQuit || m_IsAirArmorError || m_IsAirArmorWarning) && 
            m_IsAirArmorCallbackFinish && 
            !m_AirArmorAlertOpen &&
            m_IsAirArmorAlertEnable &&
            (!MenuManager.FadeIsOpen() || SceneControlManager.isForceAirArmorPopup))
        {
            m_AirArmorAlertOpen = true;

            if (m_IsAppQuit)
            {
                OpenAirArmorDisableAlert();
            }
            else
            {
                if (m_IsAirArmorWarning)
                {
                    OpenAirArmorWarningAlert();
                }
                else if(m_IsAirArmorError)
                {
                    OpenAirArmorErrorAlert();
                }
            }
        }
    }

    void OnDestroy()
    {
        
    }

    void OnApplicationPause(bool pauseStatus)
    {
        

        if (!TridentSDKInitializedCheck())
            return;

        if (!pauseStatus)
        {
            CallAirCheck();

            if (!PlayerManager.Instance.ApiTokenCheck())
                return;

            GetNoticeMentenanceCheck(null);

            if (PurchaseFlg)
                return;

            using (AuthManager authInstance = AuthManager.getInstance())
            {
                if (!authInstance.isAuthorized())
                    return;
                    
                if (!SceneControlManager.IsCurrentMenuType<TitleMenu>() && PlayerManager.UserId != 0)
                {
                    IsOnResumeExpired((bool _expired) =>
                    {
                        if (_expired)
                        {
                            // 別ユーザーでログイン中の場合はタイトルへ戻る
                            if (!SceneControlManager.IsCurrentMenuType<TitleMenu>())
                            {
                                MenuManager.Instance.OpenAlert(string.Empty,TextGetter.Get("Popup_FatalErrBackToTitle"),TextGetter.Get("Popup_Yes"),
                                    (AlertDialog alert, AlertDialog.eButton button) =>
                                    {
                                        SceneControlManager.Instance.ScreenTransitionTitle();
                                    },null
                                );
                            }
                        }
                    });
                }
            }
        }
    }


    public bool Initialize()
    {
        using (TridentSDK tridentSdk = TridentSDK.getInstance())
        {
            if(tridentSdk.isInitializing())
            {
                // 初期化中は何もしない
            }
            else if(tridentSdk.isInitialized())
            {
                
                m_TridentInitialized = eInitializeState.Initialized;
                LineConnectManager.Instance.EnableMaintenanceCheck = true;
                CheckLanMaintenance();
                
                InitializeParams();
                GetTridentInfo();
            }
            else
            {
                tridentSdk.initialize(config, (isSuccess, payload, error) =>
                    {
                        if (isSuccess)
                        {
                            m_TridentInitialized = eInitializeState.Initialized;
                            LineConnectManager.Instance.EnableMaintenanceCheck = true;
                            // check maintenance
                            m_IsMaintenance = payload.getIsMaintenance();
                            GetMaintenanceMessage(payload);
                            
                            InitializeParams();
                            GetTridentInfo();
                        }
                    }, true
                );
            }

            return true;
        }
    }

    void InitializeParams()
    {
        AuthManagerInitialize();
        SetServerUrl();

        if (!m_IsAirArmorStart)
        {
            m_IsAirArmorStart = true;
            InitializeAirArmor();
        }
    }

    public void AuthManagerInitialize()
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            // init callback
            authInstance.setCredentialsChangedCallback((isSignedIn, userKey, providerId, providerKey, providerToken) =>
            {
#if DEBUG
                Debug.Log(string.Format("signed in = {0}, UK = {1}, providerId = {2}, providerKey = {3}", isSignedIn, userKey, providerId, providerKey));
#endif

                if (isSignedIn)
                {
                    m_IsOpenTapGuard = false;
                    TitleMenu _titleMenu = SceneControlManager.AsCurrentMenuType<TitleMenu>();
                    if (_titleMenu == null || _titleMenu.TitleGameStartEnable())
                    {
                        m_IsOpenTapGuard = true;
                        MenuManager.OpenTapGuard(0.5f);
                    }
                    
                    PostClearToken();
                    TuneManager.PostTuneRegistration();
                }

            });

            // guest reset handler
            authInstance.setAuthResetGuestUserHandler((resetCallback) =>
            {
                MenuManager.OpenPopup<LineLoginConfirmDialog>(
                    (LineLoginConfirmDialog v) =>
                    {
                        v.Initialize(LineLoginConfirmDialog.eLoginType.GUEST,
                        ()=>
                        {
                            resetCallback(false);
                        },
                        ()=>
                        {
                        SingletonMonoBehaviour<PreLoad>.Instance.CacheClear(() =>
                        {
                            MenuManager.CloseTapGuard();
                        });
                        resetCallback(true);
                        });
                    }, Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, null, null).SetCancelable(false);
                });

            // account migration handler
            authInstance.setAuthUserDataMigrationOptionHandler((existingUserKey, callback) =>
            {     		
                
                MenuManager.OpenPopup<LineLoginConfirmDialog>(
                (LineLoginConfirmDialog v) =>
                {
                    v.Initialize(LineLoginConfirmDialog.eLoginType.LINE,
                        () =>
                        {
                            callback(AuthUserDataMigrationOption.AuthLoadExistingUserData);
                        },
                        () =>
                        {
                            callback(AuthUserDataMigrationOption.AuthMigrateCurrentUserData);
                        });
                }, Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, null, null).SetCancelable(false);
            });
        }
    }

    void PostClearToken()
    {
        NetworkAPI_UserClearToken api = new NetworkAPI_UserClearToken();
        
        api.Run((resApi) =>
        {
            if(m_IsOpenTapGuard)
            {
                MenuManager.CloseTapGuard();
            }
        },
        (resApi) =>
        {
            MenuManager.Instance.OpenAlert(string.Empty, TextGetter.Get("Popup_RetryError"), TextGetter.Get("Popup_Yes"),
                (AlertDialog alert, AlertDialog.eButton button) =>
                {
                    alert.Dismiss();
                    PostClearToken();
                });
        });
    }

    void SetServerUrl()
    {
        using (TridentSDK tridentSdk = TridentSDK.getInstance())
        {
            if(m_TridentInitialized == eInitializeState.Initialized)
            {
                m_LineGameServerUrl = tridentSdk.getGameServerUrl() + "/torokko/";
                m_LineSecureGameServerUrl = tridentSdk.getSecureGameServerUrl();

                m_LineSecureGameServerUrl = m_LineSecureGameServerUrl.Replace("https://", string.Empty);
                m_LineSecureGameServerUrl += ":4530";
            }
        }
    }

    public static void LineUserLogin(Action _success, Action<Error> _failed, bool _resetVersion = false)
    {
        LineConnectManager.Instance.Initialize();
        
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            LineConnectManager.Instance.ResetMasterVersion = _resetVersion;
            
            authInstance.signIn(AuthProvider.AuthProviderLINE, (isSuccess, error) =>
            {
                if (isSuccess)
                {
                    // Success
                    _success();
                    LineConnectManager.Instance.GetTridentInfo();
                    
                }
                else
                {
                    // Error
                    //Error -62019 ログインをキャンセルした時のエラー
                    if (error.getCode() != -62019)
                    {
                        _failed(error);
                    }
                }
            }, true);
        }
    }

    public static void LineUserRefresh(Action _success, Action<Error> _failed)
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            authInstance.refresh((isSuccess, error) =>
            {
                if (isSuccess)
                {
                    // Success
                    _success();
                    LineConnectManager.Instance.GetTridentInfo();
                }
                else
                {
                    // Error
                    _failed(error);
                }
            }, true);
        }
    }

    public static void LineSignOut()
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            authInstance.signOut();
            LineConnectManager.Instance.GetTridentInfo();
        }

        // logout
    }

    public static void LineGuestLogin(Action _success, Action<Error> _failed, bool _resetVersion = false)
    {
        LineConnectManager.Instance.Initialize();
        
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            LineConnectManager.Instance.ResetMasterVersion = _resetVersion;
            
            authInstance.signIn(AuthProvider.AuthProviderGuest, (isSuccess, error) =>
            {
                if (isSuccess)
                {
                    // Success
                    _success();
                    LineConnectManager.Instance.GetTridentInfo();
                }
                else
                {
                    // Error
                    _failed(error);
                }
            }, true);
        }
    }

    public static void LineGuestRefresh(Action _success, Action<Error> _failed)
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            authInstance.refresh((isSuccess, error) =>
            {
                if (isSuccess)
                {
                    // Success
                    _success();
                    LineConnectManager.Instance.GetTridentInfo();
                }
                else
                {
                    // Error
                    _failed(error);
                }
            }, true);
        }
    }

    public static void LoginRefresh(Action _success, Action<Error> _failed)
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            AuthProvider _provider = authInstance.getProviderId();
            
            if(_provider == AuthProvider.AuthProviderLINE)
            {
                LineUserRefresh(_success,_failed);
            }
            else if(_provider == AuthProvider.AuthProviderGuest)
            {
                LineGuestRefresh(_success,_failed);
            }
        }
    }

    public static void OpenTridentAccessTokenError(Error _error, System.Action _gameRestart, System.Action _operationBack)
    {
        switch (_error.getCode())
        {
            case -544:
                {
                    //無効なアクセストークン
                    string _text = TextGetter.Get("Line_Login_Auth_Error544");
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                    (alert, button) =>
                    {
                        alert.Dismiss();
                        _gameRestart();
                    }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
            case -3842:
                {
                    //ログイン失敗回数が上限に到達
                    string _text = TextGetter.Get("Line_Login_Auth_Error3842");
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                        (alert, button) =>
                        {
                            alert.Dismiss();
                            _gameRestart();
                        }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
            case -61954:
                {
                    //ゲストユーザーの変更に失敗
                    string _text = TextGetter.Get("Line_Login_Auth_Error61954");
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                        (alert, button) =>
                        {
                            alert.Dismiss();
                            _gameRestart();
                        }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
            case -62080:
                {
                    //ゲストユーザーを変更することができない ユーザー作成から5分経過 or API制限回数に到達 
                    string _text = TextGetter.Get("Line_Login_Auth_Error62080");
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                        (alert, button) =>
                        {
                            alert.Dismiss();
                            _operationBack();
                        }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
            case -62081:
                {
                    //前回のゲストリセット処理結果のロールバックに失敗した可能性がある
                    string _text = TextGetter.Get("Line_Login_Auth_Error62081");
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                        (alert, button) =>
                        {
                            alert.Dismiss();
                            _gameRestart();
                        }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
            case -546:
            case -545:
            case -530:
            case -529:
            case -528:
            case -3857:
            case -3856:
            case -62018:
                //何もしない LINESDKのエラー 「キャンセルされた操作」などが値となる
                _operationBack();
                break;
            default:
                {
                    string _text = string.Format("{0}({1})", TextGetter.Get("Line_Login_Auth_ErrorOther"), _error.getCode());
                    MenuManager.Instance.OpenAlert(string.Empty, _text, TextGetter.Get("Popup_Yes"),
                        (alert, button) =>
                        {
                            alert.Dismiss();
                            _gameRestart();
                        }).SetMessageAlignment(TextAnchor.MiddleCenter);
                    break;
                }
        }
    }

    public static bool TridentSDKInitializedCheck()
    {
        using (TridentSDK tridentSdk = TridentSDK.getInstance())
        {
           if(tridentSdk.isInitialized())
            {
                return true;
            }
        }
        
        return false;
    }

    public static void IsExpired(Action<bool> _ret)
    {
        using (AuthManager _authManager = AuthManager.getInstance())
        {
            if (_authManager == null)
            {
                _ret(true);
                return;
            }

            if (string.IsNullOrEmpty(_authManager.getAccessToken()))
            {
                _ret(true);
                return;
            }

            LineConnectManager.Instance.PostCheckAccessToken(_ret);
        }
    }

    void PostCheckAccessToken(Action<bool> _ret)
    {
        NetworkAPI_UserCheckAccessToken api = new NetworkAPI_UserCheckAccessToken();

        api.Run((resApi) =>
        {
            var result = resApi.responce.GetResult();
            bool expired = DataGetter.GetDictData<int>(result, "successFlag", false) != 1;
            _ret(expired);
        },
        (resApi) =>
        {
            MenuManager.Instance.OpenAlert(string.Empty, TextGetter.Get("Popup_RetryError"), TextGetter.Get("Popup_Yes"),
                (AlertDialog alert, AlertDialog.eButton button) =>
                {
                    alert.Dismiss();
                    PostCheckAccessToken(_ret);
                });
        });
    }

    public static void IsOnResumeExpired(Action<bool> _ret)
    {
        using (AuthManager _authManager = AuthManager.getInstance())
        {
            if (_authManager == null)
            {
                _ret(true);
                return;
            }

            if (string.IsNullOrEmpty(_authManager.getAccessToken()))
            {
                _ret(true);
                return;
            }

            NetworkAPI_UserOnResume api = new NetworkAPI_UserOnResume();
            api.Run((resApi) =>
            {
                _ret(false);
            },
            (resApi) =>
            {
                _ret(true);
            });
        }
    }

    public static void GetNoticeMentenanceCheck(Action<bool> _callback)
    {
        
        if (!LineConnectManager.Instance.EnableMaintenanceCheck)
        {
            return;
        }

        LineConnectManager.CheckMaintenance((bool _isMaintenance) =>
        {
            if (_isMaintenance)
            {
                // メンテ中 表示
                // 一つの値、制御用
                if (!LineConnectManager.Instance.m_IsMaintenancePopupOpen)
                {
                    LineConnectManager.Instance.m_IsMaintenancePopupOpen = true;
                    
                    //サムネイルポップアップ全て非表示
                    SingletonMonoBehaviour<MenuManager>.Instance.CloseWebviewPopup(null);
                    
                    if (!SceneControlManager.IsCurrentMenuType<TitleMenu>())
                    {
                        // Title以外では、全画面メンテ中のポップアップを表示
                        SingletonMonoBehaviour<MenuManager>.Instance.OpenMaintenancePopup(
                            TextGetter.Get("Popup_HeadSystemMaintenance"),
                            TextGetter.Get("Popup_SystemMaintenance"),
                            TextGetter.Get("Popup_Ok"),
                            (AlertDialog alert, AlertDialog.eButton button) => {
                                alert.Dismiss();
                                LineConnectManager.Instance.m_IsMaintenancePopupOpen = false;
                            },
                        (Dialog d) => {
                            SceneControlManager.Instance.ScreenTransitionTitle();
                        });
                    }
                    else
                    {
                        // Titleの場合のメンテ中は、共用のアラートで表示
                        // 外部リンクに指定があれば、ブラウザで表示するモードになる
                        string _btnText = TextGetter.Get("Popup_Yes");
                        string _linkUrl = LineConnectManager.Instance.MaintenanceUrl;
                        if (_linkUrl != string.Empty)
                        {
                            _btnText = "ブラウザで開く";
                        }
                        
                        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
                          LineConnectManager.Instance.MaintenanceTitle,
                          LineConnectManager.Instance.MaintenanceMessage,
                          _btnText,
                          (AlertDialog alert, AlertDialog.eButton button) => {
                              
                              if(_linkUrl != string.Empty)
                              {
                                  SceneControlManager.Instance.ScreenTransitionAppLayer(_linkUrl);
                              }
                              alert.Dismiss();
                          },
                        (Dialog d) => {
                            LineConnectManager.Instance.m_IsMaintenancePopupOpen = false;
                            LineConnectManager.GetNoticeMentenanceCheck(_callback);
                        }).SetTitle(LineConnectManager.Instance.MaintenanceTitle);
                    }
                }
            }
            else
            {
                if (_callback != null)
                {
                    LineConnectManager.IsExpired(_callback);
                }
            }
        });
    }
    

    public static void CheckMaintenance(Action<bool> _callback)
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>();
        if (service != null)
        {
            service.getNotice(true, (isSuccess, payload, error) =>
            {
               if (isSuccess)
                {
	                // メンテナンス情報の取得 メンテナンス中の場合はtrue
    	            LineConnectManager.Instance.m_IsMaintenance = payload.getIsMaintenance();

		            LineConnectManager.Instance.GetMaintenanceMessage(payload);
                }
            
                //メンテナンス中のユーザがホワイトリストに含まれているかチェック host-API Request
                if(LineConnectManager.Instance.m_IsMaintenance && LineConnectManager.IsWhiteListUser())
                {
                    LineConnectManager.Instance.m_IsMaintenance = false;
                }
            
                _callback(LineConnectManager.Instance.m_IsMaintenance);
            }, true);
        }
        else
        {
            // fail
#if DEBUG
            Debug.Log("service is null");
#endif
        }
    }

    public static bool IsWhiteListUser() 
    {
	    LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>();
        return service.isWhiteListUser();
    }

    public static void CheckLanMaintenance()
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>();
        if (service != null)
        {
            service.getNotice(true, (isSuccess, payload, error) =>
            {
                if (isSuccess)
                {
	                // メンテナンス情報の取得 メンテナンス中の場合はtrue
    	            LineConnectManager.Instance.m_IsMaintenance = payload.getIsMaintenance();

		            LineConnectManager.Instance.GetMaintenanceMessage(payload);
                }
            }, true);
        }
    }
    
    private void GetMaintenanceMessage(NotificationPayload payload)
    {
        //お知らせ情報リストの取得
        NotificationInfoList _NoticeList = payload.getNotificationInfoList();
        
        foreach (NotificationInfo info in _NoticeList)
        {
            if (info.getType() == NotificationInfo.Type.TypeMaintenance)
            {
                m_MaintenanceTitle = info.getTitle();
                m_MaintenanceMessage = info.getContent();
                m_MaintenanceUrl = info.getLink();
            }
        }
    }
    
    public static void LineBillingInitialize(BillingService.BillingPurchaseCallbackDelegate _callback)
    {
        BillingService _billing = ServiceManager.getInstance().getService<BillingService>();
        if (_billing != null)
        {
            _billing.initialize(_callback, true);
        }
    }

    public static void LineGetProductInfo(string _productId, System.Action _success, System.Action<Error> _failed)
    {
        BillingService _billing = ServiceManager.getInstance().getService<BillingService>();
        if(_billing != null)
        {
            StringList _productList = new StringList(1);
            _productList.Add(_productId);
            _billing.getProductInfo(_productList, new BillingService.BillingProductInfoCallbackDelegate((isSuccess, result, error)=>
                {
                    if(isSuccess)
                    {
                        BillingProductInfoVector _productInfoVect
                            = result.getProductList();
                        foreach(BillingProductInfo _info in _productInfoVect)
                        {
                            var _message
                             = "{\r\n"
                            + "ProductId: "
                            + _info.getProductId()
                            + ",\r\n"
                            + "Currency: "
                            + _info.getCurrency()
                            + ",\r\n"
                            + "Price: "
                            + _info.getPrice()
                            + ",\r\n"
                            + "DisplayPrice: "
                            + _info.getDisplayPrice()
                            + ",\r\n"
                            + "StoreLocation: "
                            + _info.getStoreLocation()
                            + "\r\n"
                            + "}";
                        }
                        _success();
                    }
                    else
                    {
                        _failed(error);
                    }
                }
            ), true);
        }
    }

    public static void LineDoPurchase(string _billingProductId, string _billingCpId, string _billingServiceUrl, string _shopOrderId, BillingService.BillingPurchaseCallbackDelegate _callback)
    {
        string _transactionId = string.Empty;

        BillingService _billing = ServiceManager.getInstance().getService<BillingService>();
        if (_billing != null)
        {
            var _data = new Dictionary<string, object>
            {
                { "shopOrderId", _shopOrderId }
            };

            // 処理は短いので簡易なシリアライズ処理にしている
            var extra = MiniJSON.Json.Serialize(_data);
            LineConnectManager.Instance.PurchaseFlg = true;
            _billing.doPurchase(_billingProductId, _billingCpId, _billingServiceUrl, _callback, extra, _shopOrderId, _transactionId, true);
        }
    }

    public static void ShowBoardHelp()
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>(ServiceType.ServiceLAN);
        if (service != null)
        {
            service.showBoard(LCNoticeServiceBoardCategory.LCNoticeBoardHelp, string.Empty, string.Empty);
        }
    }

    public static void ShowBoardFundSettlement()
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>(ServiceType.ServiceLAN);
        if (service != null)
        {
            service.showBoard(LCNoticeServiceBoardCategory.LCNoticeBoardTerms, eBoard.LGTRK_sikin.ToString(), TextGetter.Get("FundSettlement_Button_Text"));
        }
    }

    public static void ShowBoardTransaction()
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>(ServiceType.ServiceLAN);
        if (service != null)
        {
            service.showBoard(LCNoticeServiceBoardCategory.LCNoticeBoardTerms, eBoard.LGAPP_ebiz_rules.ToString(), TextGetter.Get("Transaction_Button_Text"));
        }
    }

    // Air Armorコールバック
    private class AirCallbackListener : Api.IAirCallbackListener
    {
        public void OnCallback(Api.EAirCallbackType type, int id, string info)
        {
            switch (type)
            {
                case Api.EAirCallbackType.AIR_CALLBACK_DETECTED_ROOTING:
                case Api.EAirCallbackType.AIR_CALLBACK_DETECTED_EMULATOR:
                    LineConnectManager.Instance.m_IsAirArmorWarning = true;
                    break;
                case Api.EAirCallbackType.AIR_CALLBACK_FAILED_CALLING:
                case Api.EAirCallbackType.AIR_CALLBACK_DETECTED_SUSPICIOUS_TOOL:
                case Api.EAirCallbackType.AIR_CALLBACK_REPACKAGED_SUSPICIOUS_APP:
                case Api.EAirCallbackType.AIR_CALLBACK_DETECTED_DEBUGGER:
                case Api.EAirCallbackType.AIR_CALLBACK_INSTALLED_SUSPICIOUS_TOOL:
                    LineConnectManager.Instance.m_IsAirArmorError = true;
                    break;
                case Api.EAirCallbackType.AIR_CALLBACK_DONE:
                    LineConnectManager.Instance.m_IsAirArmorCallbackFinish = true;
                    break;
                default:

                    break;
            }
        }
    }


    void InitializeAirArmor()
    {
        Api.AirSetPhase(Api.EAirPhase.AIR_PHASE_RELEASE);
        Api.AirInitialize(new AirCallbackListener(), 1);
        Api.AirSetUserId(UserKey());

        string _version = Api.AirSdkVersion();
        Debug.Log("AirArmorSDK Ver = " + _version);

        CallAirCheck();
    }


    private void CallAirCheck()
    {
        if(m_IsAirArmorCallbackFinish && !m_IsAppQuit && !m_IsAirArmorWarning && !m_IsAirArmorError)
        {
            m_IsAirArmorCallbackFinish = false;
            Api.AirCheck(1234, 0);
        }
    }

    // 検知時に続行可能なエラー
    void OpenAirArmorWarningAlert()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(string.Empty, TextGetter.Get("Line_AirArmor_WarningMessage"), TextGetter.Get("Line_AirArmor_Warning_Yes"),
            (AlertDialog alert, AlertDialog.eButton button) =>
            {
                alert.Dismiss();
            },
            TextGetter.Get("Line_AirArmor_Warning_No"),
            (AlertDialog alert, AlertDialog.eButton button) =>
            {
                alert.Dismiss();
                LineConnectManager.Instance.m_IsAppQuit = true;
            },
            (Dialog dialog) =>
            {
                LineConnectManager.Instance.m_AirArmorAlertOpen = false;
                LineConnectManager.Instance.m_IsAirArmorWarning = false;
            }).SetLastSiblingIndex();
    }

    void OpenAirArmorErrorAlert()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(string.Empty, TextGetter.Get("Line_AirArmor_ErrorMessage"), TextGetter.Get("Line_AirArmor_Error_Done"),
            (AlertDialog alert, AlertDialog.eButton button) =>
            {
                alert.Dismiss();
                LineConnectManager.Instance.m_IsAppQuit = true;
            },
            (Dialog dialog) =>
            {
                LineConnectManager.Instance.m_AirArmorAlertOpen = false;
                LineConnectManager.Instance.m_IsAirArmorError = false;
            }).SetLastSiblingIndex();
    }

    void OpenAirArmorDisableAlert()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(string.Empty, TextGetter.Get("Line_AirArmor_DisableMessage"), null).SetLastSiblingIndex();
    }

    public bool IsAirArmorCallbackFinish()
    {
        return m_IsAirArmorCallbackFinish;
    }

#region Debug機能
    public enum eBoard
    {
        LGAPP_term,
        LGAPP_privacy,
        LGAPP_ebiz_rules,
        LGTRK_sikin,
        LGAPP_sales,
        LGTRK_chat,
    }

    public enum eAirArmorLevel
    {
        None = 0,
        Warning,
        Error,
    }

    private enum eInitializeState
    {
        None = 0,
        Initializing,
        Initialized,
    }

    string GetTridentInfo()
    {
        string log = string.Empty;

        using (TridentSDK tridentSdk = TridentSDK.getInstance())
        {
            if(m_TridentInitialized == eInitializeState.Initialized)
            {
                log += "-----------------------------------------------\n";
                log += "   SDK Version: " + TridentSDK.SdkVersion + "\n";
                log += "-----------------------------------------------\n";
                log += "AppID:              " + tridentSdk.getAppId() + ";\n";
                log += "Phase:              " + tridentSdk.getPhase().ToString() + ";\n";
                log += "UUID:               " + tridentSdk.getUUID() + ";\n";
                log += "Language:           " + tridentSdk.getUILanguage().ToString() + ";\n";
                log += "-----------------------------------------------\n";
                
                using (AuthManager authInstance = AuthManager.getInstance())
                {
                    log += "Signed in:          " + authInstance.isAuthorized() + ";\n";
                    log += "AccessToken:        " + authInstance.getAccessToken() + ";\n";
                    log += "UserKey:            " + authInstance.getUserKey() + ";\n";
                    log += "ProviderType:       " + ProviderIdToString(authInstance.getProviderId()) + ";\n";
                    log += "ProviderKey:        " + authInstance.getProviderKey() + ";\n";
                    log += "ProviderToken:      " + authInstance.getProviderToken() + ";\n";
                    log += "CreateTime:         " + authInstance.getAccessTokenCreatedTime() + ";\n";
                    log += "ExpireTime:         " + authInstance.getAccessTokenExpireTime() + ";\n";
                    log += "-----------------------------------------------\n";
                }
            }

            log += "Proxy Server:       " + tridentSdk.getPreferedProxyServerHost() + ";\n";
            log += "Game  Server:       " + tridentSdk.getGameServerUrl() + ";\n";
            log += "Secure Game Server: " + tridentSdk.getSecureGameServerUrl() + ";\n";
            log += "CDN   Server:       " + tridentSdk.getCdnServerUrl() + ";\n";
            log += "-----------------------------------------------\n";
            log += "Network cache:      " + (tridentSdk.getCurrentNetworkCacheSize() / 1024) + " KB / " + (tridentSdk.getMaxNetworkCacheSize() / (1024 * 1024)) + " MB;\n";
            log += "-----------------------------------------------\n";
        }
        
        return log;
    }

    void GetAppInfo()
    {
        LCNoticeService service = ServiceManager.getInstance().getService<LCNoticeService>(ServiceType.ServiceLAN);
        if (service != null)
        {
            service.getNotice(true, (isSuccess, payload, error) =>
            {
                if (isSuccess)
                {
                    int addedNoticesCount = payload.getAddedNoticesCount();
                    NotificationAppInfo appInfo = payload.getAppInfo();
#if DEBUG
                    string appLog = "";
                    appLog = string.Format("{{\n" +
                                           "\tversion: {0},\n" +
                                           "\tmarketAppLink: {1},\n" +
                                           "\tmarketBrowserLink: {2},\n",
                        appInfo.getVersion(),
                        appInfo.getMarketAppLink(),
                        appInfo.getMarketBrowserLink());
                    appLog += "\textras: {\n";
                    foreach (var extra in appInfo.getExtras())
                    {
                        appLog += "\t\t" + extra.Key + ": " + extra.Value + ",\n";
                    }

                    appLog += "\t}\n}";
                    Debug.Log("getAppInfo=" + appLog);
#endif
                    NotificationInfoList noticeInfoList = payload.getNotificationInfoList();
#if DEBUG
                    int noticeIndex = 0;
                    string noticeLog = "[\n";
                    foreach (NotificationInfo noticeInfo in noticeInfoList)
                    {
                        string noticeExtrasLog = "{";
                        foreach (var extra in noticeInfo.getExtras())
                        {
                            noticeExtrasLog += "\t\t\t" + extra.Key + ": " + extra.Value + ",\n";
                        }

                        noticeExtrasLog += "\t\t }";

                        noticeLog +=
                            string.Format(
                                "\t[{18}]{{" +
                                "\t\t noticeId:      {0},\n" +
                                "\t\t revision:      {1},\n" +
                                "\t\t status:        {2},\n" +
                                "\t\t type:          {3},\n" +
                                "\t\t title:         {4},\n" +
                                "\t\t content:       {5},\n" +
                                "\t\t contentUrl:    {6},\n" +
                                "\t\t format:        {7},\n" +
                                "\t\t immediately:   {8},\n" +
                                "\t\t startupOnly:   {9},\n" +
                                "\t\t repeat:        {10},\n" +
                                "\t\t interval:      {11},\n" +
                                "\t\t buttonType:    {12},\n" +
                                "\t\t marketAppLink: {13},\n" +
                                "\t\t open:          {14},\n" +
                                "\t\t close:         {15},\n" +
                                "\t\t link:          {16},\n" +
                                "\t\t extras:        {17}\n" +
                                "\t}},\n",
                                noticeInfo.getNoticeId(),
                                noticeInfo.getRevision(),
                                noticeInfo.getStatus(),
                                noticeInfo.getType(),
                                noticeInfo.getTitle(),
                                noticeInfo.getContent(),
                                noticeInfo.getContentUrl(),
                                noticeInfo.getFormat(),
                                noticeInfo.getImmediately(),
                                noticeInfo.getStartupOnly(),
                                noticeInfo.getRepeat(),
                                noticeInfo.getInterval(),
                                noticeInfo.getBtnType(),
                                noticeInfo.getMarketAppLink(),
                                noticeInfo.getOpen(),
                                noticeInfo.getClose(),
                                noticeInfo.getLink(),
                                noticeExtrasLog,
                                noticeIndex++);
                    }
                    noticeLog += "]";
                    Debug.Log("NoticeInfoList=" + noticeLog);
#endif
                }
                else
                {
                    // fail
                }
            }, true);
        }
        else
        {
            // fail
#if DEBUG
            Debug.Log("service is null");
#endif
        }
    }

    public static string ProviderIdToString(AuthProvider providerId)
    {
        string str;
        if (providerId == AuthProvider.AuthProviderNone)
        {
            str = "AuthProviderNone";
        }
        else if (providerId == AuthProvider.AuthProviderGoogle)
        {
            str = "AuthProviderGoogle";
        }
        else
        {
            str = providerId.ToString();
        }
        return str;
    }

    public static AuthProvider GetProviderId()
    {
        using (AuthManager authInstance = AuthManager.getInstance())
        {
            return authInstance.getProviderId();
        }
    }
    #endregion
}
