/*
 * Drives the title screen through splash logos, a preload progress gauge, SDK readiness and login
 * checks, then the game-start or login menu. Initialize, called from OnAwake, clears cached menu
 * data, starts the logo coroutine and calls InitializeTrident, which moves state from Finish to
 * PreLoadDatasCopy and starts the preload install. Each OnPreLoading callback raises m_Numer, and
 * OnUpdate redraws the gauge. Once m_Numer equals the preinstall file count, OnUpdate moves to
 * TridentSDKInitialize and, after the splash ends, checks the SDK once. The maintenance and
 * login-expiry checks then add the final step to m_Numer, which fills the gauge and schedules
 * OnInitialized to show the start screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ASClientOperations;
using UnityEngine.UI;
using Trident;

/// <summary>
/// タイトル画面のメニュークラス
/// </summary>
public class TitleMenu : TorokkoBaseMenu
{
	/// <summary>
	/// 初期化用ステート定義
	/// </summary>
	public enum eInitializeState
	{
		/// <summary>
		/// The states advance in declared order. Finish is both the starting value and the only
		/// value from which InitializeTrident will run again.
		/// </summary>
		PreLoadDatasCopy,		// プリロードデータのコピー
		TridentSDKInitialize,	// TridentSDKDの初期化
		Finish,					// 初期化完了
	}
    
	/// <summary>
	/// 初期化ステート
	/// </summary>
	public eInitializeState state
	{
		get { return m_State; }
		set { m_State = value; }
	}

	/// <summary>
	/// ゲージ最大時の幅
	/// </summary>
	private const float GAUGE_MAX_WIDTH = 600;

	/// <summary>
	/// ゲージ変化速度 ( 0 &lt; n &lt;= 1.0 )
	/// </summary>
	private const float GAUGE_SPEED = 0.4f;

	/// <summary>
	/// ゲージ前回の割合
	/// </summary>
	private float m_PrevRate = -1;

	/// <summary>
	/// ゲージ分子
	/// </summary>
	private int m_Numer = 0;

	/// <summary>
	/// ゲージ分母
	/// </summary>
	private int m_Denom = 0;	

	/// <summary>
	/// line表示物のペアレント
	/// </summary>
	[SerializeField]
	private GameObject m_TitleParent = null;

	/// <summary>
	/// lineplecoロゴの親Object
	/// </summary>
	[SerializeField]
	private GameObject m_LineLogoParent = null;

	/// <summary>
	/// プレコロゴの親Object
	/// </summary>
	[SerializeField]
	private GameObject m_LogoParent = null;

	/// <summary>
	/// Line用タイトル表示物のペアレント
	/// </summary>
	[SerializeField]
	private GameObject m_LineLoginParent = null;

	/// <summary>
	/// ゲーム本編用タイトル表示物のペアレント
	/// </summary>
	[SerializeField]
	private GameObject m_GameLoginParent = null;

	/// <summary>
	/// モーダル
	/// </summary>
	[SerializeField]
	private GameObject m_Mask = null;

    /// <summary>
    /// ゲージ
    /// </summary>
	[SerializeField]
	private GameObject m_GaugeRoot = null;

	/// <summary>
	/// ゲージの電球(テスト用)
	/// </summary>
	[SerializeField]
	private Image m_GaugeForegroundImg = null;

	/// <summary>
	/// ゲージRectTransform
	/// </summary>
	private RectTransform m_GaugeForegroundTrans = null;
    
	/// <summary>
	/// ゲージの下のInfoの文言部分
	/// </summary>
	[SerializeField]
	private Text m_StatusInfoTxt = null;

	/// <summary>
	/// inf情報及びゲージの上のパーセント表示
	/// </summary>
	[SerializeField]
	private Text m_StepInfoTxt = null;

    /// <summary>
    /// ゲーム表示
    /// </summary>
	[SerializeField]
	private GameObject m_GameStartRoot = null;

	/// <summary>
	/// アプリ情報テキスト
	/// </summary>
	[SerializeField]
	private Text m_AppInfoTxt = null;

	/// <summary>
	/// ゲームスタートテキスト
	/// </summary>
	[SerializeField]
	private Text m_GameStartTxt = null;

	/// <summary>
	/// データ転送情報テキスト
	/// </summary>
	[SerializeField]
	private Text m_DataTransferTxt = null;

	/// <summary>
	/// ゲームのスタート可能フラグ
	/// </summary>
	private bool m_IsGameStartEnable = false;

    /// <summary>
    /// キャッシュクリアフラグ
    /// </summary>
    private bool m_IsClearCache = false;

	/// <summary>
	/// スプラッシュアニメーション終了フラグ
	/// </summary>
	private bool m_IsSplashEnd = false;

	/// <summary>
	/// ゲームログインを表示するフラグ
	/// </summary>
	private bool m_IsLineLoginParentEnable = false;

	/// <summary>
	/// 初期化状態
	/// </summary>
	private eInitializeState m_State = eInitializeState.Finish;

	/// <summary>
	/// TridentSDK初期化完了をポーリングするか
	/// </summary>
	private bool m_IsTridentCheckEnable = true;

    /// <summary>
    /// 読み込み時に呼ばれる
    /// </summary>
	public override void OnAwake ()
	{
		// メニュー表示時にMyDataをリセット
		PlayerManager.Instance.SetMyData(0u);
		// UI再レンダリング
		// ハードウェアSWレンダリング Trouble対応用
		InputManager.Instance.ChangeRenderMode(RenderMode.WorldSpace);

		// Runs after MyData is reset to 0 and the render mode is switched, so the whole title flow
		// restarts each time this menu wakes.
		Initialize();
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	public override void OnUpdate()
	{
		// The gauge root is active only from InitializeTrident until OnInitialized, so the polling
		// below runs only during the startup sequence.
		if (m_GaugeRoot.activeSelf)
		{
			// ゲージ更新
			UpdateGauge();

			// プリロードデータのコピーが完了したらTridentSDKの初期化待ちへ
			if (state == eInitializeState.PreLoadDatasCopy && m_Numer == PreLoad.Instance.preinstallFileCount)
			{
				// m_Numer reaching preinstallFileCount means every per-file callback has fired.
				// Because the denominator is one larger, the gauge stops one step short of full
				// until the login checks add the last step; for example, 5 files give 5/6.
				state = eInitializeState.TridentSDKInitialize;
				m_IsTridentCheckEnable = true;
			}

			// スプラッシュ終了後にTridentSDKの初期化をチェック
			if (state == eInitializeState.TridentSDKInitialize && m_IsSplashEnd && m_IsTridentCheckEnable)
			{
				// Cleared before the check so it runs once per entry into this state.
				// InitializeTrident sets it true again when a retry starts.
				m_IsTridentCheckEnable = false;
				TridentSDKInitializeCheck();
			}
		}
	}

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
		// フラグのリセット
        m_IsClearCache = false;

		// Tutorialのマスターデータをリリース
		TutorialController.Instance.Clear();
        // ロビー（メインメニュー）情報をクリア
        PlayerManager.Instance.ClearPreMainMenuApiResult();
        // BattleFrontInfo情報をクリア
        PlayerManager.Instance.ClearPreBattleFrontInfoData();
        // Dungeon情報をクリア
        PlayerManager.Instance.ClearPreDungeonInfoData();
        // BattleMode情報をクリア
        PlayerManager.Instance.ClearPreBattleModeSelectInfoData();
        // Bar情報をクリア
        PlayerManager.Instance.ClearPreBarMenuApiResult();
		// Guild情報をクリア
		PlayerManager.Instance.ClearPreGuildMenuApiResult();
		// GuildMember情報をクリア
		PlayerManager.Instance.ClearPreGuildLoginMemberApiResult();
        // ChatGroupList情報をクリア
        PlayerManager.Instance.ClearPreChatGroupListApiResult();

		// ゲージの電球のTransformコンポーネント取得
		m_GaugeForegroundTrans = m_GaugeForegroundImg.GetRectTransform();
		// 初期Musicアンインストール(直リスナのサンプリングを切り替える)
		UninstallMusic();
		// ゲームスタートボタンの有効化フラグを無効
		m_IsGameStartEnable = false;

		// Push通知登録
		NativeCommunicationManager.Instance.Push.Regist();

		// ゲーム表示を無効
		m_GameStartRoot.SetActive(false);

		// 各シーンへ値受渡を実行するパラメータを解除
        SceneControlManager.Instance.ReleaseAllTransferData();
        
		// マスタ更新中止
		LineConnectManager.Instance.ResetMasterVersion = false;

		// ロゴの表示状態の初期化
		DisplayLogo();

		// 初期化有効化(Trident. PreLoadDatasCopy ⇒ TridentSDKInitialize)
		InitializeTrident();

        // メンテナンスチェック
        CheckMaintenance();

        // The debug object is an optional serialized reference, so the null check lets a scene
        // without it skip hiding it.
        if (m_DebugLanguage != null)
        {
            m_DebugLanguage.SetActive(false);
        }
    }

	/// <summary>
	/// メンテナンスページから呼ばれる初期化処理
	/// </summary>
	public void InitializeCallFromMaintenance()
	{
		// 初期化有効化(Trident. PreLoadDatasCopy ⇒ TridentSDKInitialize)
		InitializeTrident();
	}

	/// <summary>
	/// 外部から呼ばれる初期化処理
	/// </summary>
	public void OutsideInitializeTrident()
	{
		// 初期化有効化(Trident. PreLoadDatasCopy ⇒ TridentSDKInitialize)
		InitializeTrident();
	}

    /// <summary>
    /// 初期化有効化
    /// Initial画面の読み込みを抜けて、TridentSDKの初期化を実行できる様にする
    /// </summary>
    private void InitializeTrident()
	{
		// Prevents re-entry while a run is in progress. Every retry path sets state back to Finish
		// before calling this; from any other state the method only logs an error and returns.
		if (state != eInitializeState.Finish)
		{
			Debug.LogErrorFormat("InvalidOperationException(TitleMenu.InitializeTrident) state == eInitializeState.Finish, currentState = {0}", state);
			return;
		}

        // This tap guard stays open through the whole preload and check sequence and is closed in
        // OnInitialized once the gauge fills.
        OpenTapGuard(0f);
		// モーダル表示
		m_Mask.SetActive(true);
		// ゲージ表示(電球)
		m_GaugeRoot.SetActive(true);
        // タイトルメニュー非表示
		m_LineLoginParent.SetActive(false);
		// ゲームメニュー非表示
		m_GameLoginParent.SetActive(false);
		// ポーリングを有効
		m_IsTridentCheckEnable = true;

		// 初期化ステート（1.PreLoadDatasCopy）
		state = eInitializeState.PreLoadDatasCopy;

		// ゲージの分子
		m_Numer = 0;
		// ゲージの分母
		m_Denom = PreLoad.Instance.preinstallFileCount + 1;
		// ゲージ更新
		UpdateGauge();

		// プリロードデータインストール開始
		PreLoad.Instance.StartInstallPreLoadDatas(OnPreLoading, OnPreloadEnd);
		// Line初期化
		LineConnectManager.Instance.Initialize();
    }

	/// <summary>
	/// データ読込時にコールバックで処理
	/// </summary>
	private void OnPreLoading()
	{
		// Adds one step per preloaded file. The denominator set in InitializeTrident is
		// preinstallFileCount + 1; the extra step comes from LoginExpiredCheck or its callbacks.
		++m_Numer;
	}

	/// <summary>
	/// データの読込完了時にコールバックで処理
	/// </summary>
	private void OnPreloadEnd()
	{
		// ゲージ更新1
		UpdateGauge();

		// 中断データがあるかチェックし存在する場合、ダウンロードデータの初期化を行う
		if(DownloadManager.Instance.CheckDownloadCheckFile())
		{
			// Runs only when DownloadManager reports that its check file exists.
			PlayerManager.DefaultLoadOffset();
		}
		
		// ここでMusicインストール(直リスナのサンプリングを切り替える)
		InstallMusic();
		// Music is installed only after preload ends, which pairs with the UninstallMusic call in
		// Initialize.
		CrossFadeMute();
	}

	/// <summary>
	/// ゲーム開始準備完了時に処理
	/// </summary>
	private void OnInitialized()
	{
		// Reached through the Invoke in UpdateGauge once the rate first hits 1.0, that is, after
		// the login checks have added the final step.
		Debug.Log("+++++ OnInitialize call");

		// モーダル非表示
		m_Mask.SetActive(false);
		// 対空開始警告を表示する
		LineConnectManager.Instance.m_IsAirArmorAlertEnable = true;
		// ゲームスタートボタンを表示
		m_IsGameStartEnable = true;

		// ゲージ表示(電球)非表示
		m_GaugeRoot.SetActive(false);
		// ゲームスタートボタン表示
		m_GameStartRoot.SetActive(true);
		// タイトルメニュー表示/非表示切替
		SwitchTitleRootMenu(m_IsLineLoginParentEnable);

        // タップガード解除
        CloseTapGuard();

		string info = "";
		// バージョン表示
		info += string.Format(TextGetter.Get("Title_InfoFormat"), "1.5.0", PlayerManager.Instance.playerId);
		
		m_AppInfoTxt.text = info;
		// Blinking starts after 1 s and the title BGM after 1.5 s. Both are scheduled by method
		// name through Invoke, so renaming either method breaks its call without a compile error.
		Invoke("BlinkStart", 1f);
		// 音楽開始
		Invoke("PlayTitleBgm", 1.5f);
	}

	/// <summary>
	/// タイトルのBGMを再生する
	/// </summary>
	private void PlayTitleBgm()
	{
        TorokkoSound.PlayBgm(eBgmType.Title);
    }

    /// <summary>
    /// ゲージ更新
    /// </summary>
    private void UpdateGauge()
    {
		float prev = m_PrevRate;
		// The rate is m_Numer divided by m_Denom in float and then clamped into 0..1. For example,
		// 3 of 6 gives 0.5.
		float current = m_Numer / (float)m_Denom;
		float total = prev;

		total = current;

		total = Mathf.Clamp01(total);

		// 変化がなければRecttransformの計算はスキップする
		if ( total != m_PrevRate )
		{
			// 表示は切り捨て
			int ratestr = (int)(total * m_Denom);
			// The text shows whole steps: 0.5 with 6 steps gives (int)3.0, so the label reads
			// "3/6".
			m_StepInfoTxt.text = ratestr + "/" + m_Denom;

			// The width scales linearly with the rate, so 0.5 gives 300 of the 600 maximum.
			m_GaugeForegroundTrans.SetWidth(total * GAUGE_MAX_WIDTH);

			// Stored so that frames with no change skip the redraw, and so that the Invoke below
			// fires only on the frame the rate first reaches 1.0.
			m_PrevRate = total;

			// 終了したらInitializeを終了(PreLoad ⇒ StartUp)
			if (total >= 1.0f)
			{
				// The clamped rate cannot go above 1.0, so this is scheduled at most once until
				// InitializeTrident resets m_Numer and the rate drops again.
				Invoke("OnInitialized", 0.2f);
			}
		}
    }

    /// <summary>
    /// ゲーム開始が可能かチェック true : 可能
    /// </summary>
    private bool CheckEnableGameStart()
    {
		BasePush.eStatus result = NativeCommunicationManager.Instance.Push.Status;
		// Push registration counts as finished whether it succeeded or failed; any other status
		// keeps this false.
		bool isPushDeviceTyoeResult = (result == BasePush.eStatus.Failed || result == BasePush.eStatus.Success) ? true : false;

		// Game start needs both the API-token step and a finished push registration.
		return PlayerManager.Instance.CheckGetApiTokenEnd() && isPushDeviceTyoeResult;
    }


	/// <summary>
	/// ゲームの起動
	/// </summary>
	private void GameStartInitialize()
	{
		// 初期化
		PlayerManager.Instance.GameStartInitialize(InitializeEndCallback, true);
	}
    
	/// <summary>
	/// loading完了
	/// </summary>
	private void InitializeEndCallback()
	{
		// ダウンロード中断データがあるかチェック
		if ( DownloadManager.Instance.CheckDownloadCheckFile() )
		{
			// 画面遷移
			ScreenTransitions(eScreenId.MainMenu, true, false);	// MainMenuへ遷移
		}
		else 
		{
			// 画面遷移
			ScreenTransitions(eScreenId.DownloadMenu, true, false);	// 案内ページへ遷移
		}
	}

	/// <summary>
	/// MasterVersion再取得
	/// </summary>
	private void SetMasterVersion()
	{
		// Closed again in either OnSuccessSetMasterVersion or OnErrorAPI.
		OpenTapGuard(0.5f);

		// マスターバージョンセット
		NetworkAPI_DownloadSetUserMasterVersion api = new NetworkAPI_DownloadSetUserMasterVersion();
		// Used only for existing users in ClearCacheStart. Success continues to the cache clear,
		// while failure clears m_IsClearCache and shows an API error.
		api.Run((int)TMasterManager.eMasterType.Null, OnSuccessSetMasterVersion, OnErrorAPI);
	}

    /// <summary>
    /// キャッシュクリアコールバック
    /// </summary>
    private void ClearCacheCallback()
    {
        CloseTapGuard();
        // Final step of the cache-clear flow, reached from both the new-user and existing-user
        // branches of ClearCacheStart.
        OpenAlert(TextGetter.Get("Popup_Head_CacheClear"),
				TextGetter.Get("Popup_Message_SuccessCacheClear_FromTitle"),
				TextGetter.Get("Popup_Ok"),
				(alert, which) =>
				{
					alert.Dismiss();
				});
    }

	/// <summary>
	/// TitleからGameLayerへの遷移許可状態を取得
	/// </summary>
	public bool TitleGameStartEnable()
	{
		Debug.Log("call Title TitleGameStartEnable m_IsGameStartEnable = " + m_IsGameStartEnable);
		return m_IsGameStartEnable;
	}

	/// <summary>
	/// メンテナンスチェック
	/// </summary>
	private void CheckMaintenance()
	{
		// The coroutine delays the maintenance request by one second after Initialize.
		StartCoroutine(this.CheckMaintenanceCoroutine());
	}

    /// <summary>
    /// メンテナンスチェック
    /// </summary>
    private IEnumerator CheckMaintenanceCoroutine()
	{
		yield return new WaitForSeconds(1.0f);

		NetworkAPI_UserCheckMaintenance api = new NetworkAPI_UserCheckMaintenance();
		api.Run(this.OnSuccessCheckMaintenance, this.OnErrorCheckMaintenance);
	}

	/// <summary>
	/// API通信の成功時に呼ばれるメソッド
	/// </summary>
	/// <param name="api">API返却データ</param>
	private void OnSuccessCheckMaintenance(NetworkAPI_Base api)
	{
	}

	/// <summary>
	/// API通信の失敗時に呼ばれるメソッド
	/// </summary>
	private void OnErrorCheckMaintenance(NetworkAPI_Base api)
	{
	}

	#region Button Events

	/// <summary>
	/// ゲーム起動ボタンを押した
	/// </summary>
	public void OnClickGameStart()
	{
        // Game loading starts only when NativeCommunicationManager reports availability; otherwise
        // an error alert is shown and nothing else changes.
        if (NativeCommunicationManager.Instance.CheckAvailable())
        {
			// 初期化
			GameStartInitialize();
        }
        else
        {
			OpenAlert(TextGetter.Get("Popup_Head_Error"), TextGetter.Get("Popup_Abailable_Check_Ng"), TextGetter.Get("Popup_Ok"), null);
		}
	}

	/// <summary>
	/// キャッシュクリア確認Alertボタンを押した
	/// </summary>
    public void OnClickCacheClear()
    {
        OpenAlert(TextGetter.Get("Popup_Head_CacheClear"),
			TextGetter.Get("Popup_Message_ConfirmCacheClear"),
			TextGetter.Get("Popup_Ok"),
			TextGetter.Get("Popup_Cancel"),
			(alert, which) =>
			{
				alert.Dismiss();
				// The alert is dismissed first in every case. Only the Positive button starts the
				// cache clear; Negative, or any other value, just closes it.
				switch (which)
				{
					case AlertDialog.eButton.Positive:
						ClearCacheStart();
						break;
					case AlertDialog.eButton.Negative:
						break;
				}
			});
    }

	/// <summary>
	/// キャッシュクリアを実際に行う
	/// </summary>
    private void ClearCacheStart()
    {
        // キャッシュクリアフラグを立てる
        this.m_IsClearCache = true;
        // APIトークンをクリアする（新APIトークン発行へ）
        PlayerManager.Instance.SetApiToken(string.Empty);
        // MyDataの情報をリセット
        PlayerManager.Instance.SetMyData(0u);
        // APIトークンの発行が完了して、PlayerId．Statusが最新になるまで待機
        PlayerManager.Instance.UserCreateTokenFromTitle(() =>
		{
			// APIトークンの発行が完了したら、キャッシュクリアにリスナ移動
			if ( PlayerManager.UserId == 0u )
			{
				// A UserId of 0 after token creation means there is no user, so the cache is
				// cleared directly. Otherwise the master version is set first, and the clear
				// follows in OnSuccessSetMasterVersion.
				PreLoad.Instance.CacheClear( ClearCacheCallback );
			}
			else
			{
				// アプリバージョンアップの場合は、UserのMasterVersionチェックを行い(LineLogin等でチェックしないので)その後にキャッシュクリアを行う
				SetMasterVersion();
			}
		}, true);
    }
	#endregion

    #region Login Events

    /// <summary>
    /// Lineログインボタンを押した
    /// </summary>
	public void OnClickLineLogin()
	{
		// Both this button and the first choice of the guest-login alert go through LineLogin. On
		// success it shows the game menu; on error it either restarts initialization or keeps the
		// login menu, and in every outcome it sets state to Finish.
		LineLogin();
	}


	/// <summary>
	/// LineSignIn実行
	/// </summary>
	private void LineLogin()
	{
		// Lineにログイン(通信動作有)
		LineConnectManager.LineUserLogin(() =>
		{
			// Lineタイトルメニューを無効化、Gameタイトルメニュー有効化
			SwitchTitleRootMenu(false);

			// 初期化ステート更新
			state = eInitializeState.Finish;
		},
		(Error _error) => {
			// エラーコードに応じて処理切り分け
			LineConnectManager.OpenTridentAccessTokenError(_error, ()=>{
				// 初期化ステート更新
				state = eInitializeState.Finish;
				
				// Tridentを初期化から
				InitializeTrident();
			}, ()=>{
				// 初期化ステート更新
				state = eInitializeState.Finish;

				// Lineのログインボタンを表示したままにする
				SwitchTitleRootMenu(true);
			});
		},
		true);
	}

	/// <summary>
	/// ゲストでログインボタンを押下
	/// </summary>
	public void OnClickGuestLogin()
	{
		// 確認
		MenuManager.Instance.OpenAlert("", TextGetter.Get("Line_Login_GuestLogin_Pop1"), TextGetter.Get("Line_Login_GuestLogin_ButtonLine"),
		(alert, button) =>
		{
			// アラートを閉じて
			alert.Dismiss();

			// Lineログイン
			LineLogin();

		}, TextGetter.Get("Line_Login_GuestLogin_ButtonGuest"), 
		(alert, button) =>
		{
			// アラートを閉じて
			alert.Dismiss();

			// 確認ダイアログ
			GuestLoginConfirm();
		});

	}


	/// <summary>
	/// ゲストでログインのさいの確認ダイアログ表示
	/// </summary>
	private void GuestLoginConfirm()
	{
		// 確認
		MenuManager.Instance.OpenAlert("",
		TextGetter.Get("Line_Login_GuestLogin_Pop2"), TextGetter.Get("Popup_Yes"),
		(alert, button) =>
		{
			// アラートを閉じて
			alert.Dismiss();

			// ゲストログイン
			GuestLogin();
		},
		TextGetter.Get("Popup_No"),
		(alert, button) =>
		{
			// アラートを閉じて
			alert.Dismiss();

			// 何もせず帰る
		});
	}

	/// <summary>
	/// ゲストログイン実行
	/// </summary>
	private void GuestLogin()
	{
		// ゲストでログインする
		LineConnectManager.LineGuestLogin(()=>{
			// ゲストでログインに成功したらのコールバック

			// Lineタイトルメニューを無効化、Gameタイトルメニュー有効化
			SwitchTitleRootMenu(false);

			// 初期化ステート更新
			state = eInitializeState.Finish;
		},
		(Error _error) => {
			// エラーコードに応じて処理切り分け
			LineConnectManager.OpenTridentAccessTokenError(_error, ()=>{
				// 初期化ステート更新
				state = eInitializeState.Finish;
				
				// Tridentを初期化から
				InitializeTrident();
			}, ()=>{
				// 初期化ステート更新
				state = eInitializeState.Finish;

				// Lineのログインボタンを表示したままにする
				SwitchTitleRootMenu(true);
			});
		},
		true);
	}

	#endregion

	/// <summary>
	/// ロゴの表示
	/// </summary>
	private void DisplayLogo()
	{
		// Started on MenuManager.Instance rather than on this menu, so the coroutine runs on that
		// object.
		MenuManager.Instance.StartCoroutine(DisplayLogoCoroutine());
	}

	/// <summary>
	/// Shows two logo groups in turn and then the title. Each group is revealed by closing the fade
	/// view over 0.5 s and hidden by opening it after a 1 s wait, for about 6 s in total.
	/// </summary>
	private IEnumerator DisplayLogoCoroutine()
	{
		// All three groups are deactivated before the first logo is enabled, so only one group is
		// visible at a time.
		m_LineLogoParent.SetActive(false);
		m_LogoParent.SetActive(false);
		m_TitleParent.SetActive(false);
		m_LineLogoParent.SetActive(true);
		m_LogoParent.SetActive(false);
		m_TitleParent.SetActive(false);
		MenuManager.CloseFadeView(null, 0.5f);
		yield return new UnityEngine.WaitForSeconds(1.0f);

		MenuManager.OpenFadeView(null, 0.5f);
		yield return new UnityEngine.WaitForSeconds(1.0f);
		
		m_LineLogoParent.SetActive(false);
		m_LogoParent.SetActive(true);
		m_TitleParent.SetActive(false);
		MenuManager.CloseFadeView(null, 0.5f);
		yield return new UnityEngine.WaitForSeconds(1.0f);

		MenuManager.OpenFadeView(null, 0.5f);
		yield return new UnityEngine.WaitForSeconds(1.0f);

		m_LineLogoParent.SetActive(false);
		m_LogoParent.SetActive(false);
		m_TitleParent.SetActive(true);

		// Set just as the title appears and before the final fade, which lets OnUpdate start the
		// SDK check while the title is still fading in.
		m_IsSplashEnd = true;
		MenuManager.CloseFadeView(null, 0.5f);
		yield return new UnityEngine.WaitForSeconds(2.0f);
	}

	/// <summary>
	/// Tridentの初期化失敗時のエラーメッセージ生成
	/// </summary>
	/// <returns></returns>
	private string CreateErrorMessageTridentSDKInitializeFailed()
	{
		// This default message is returned only when every listed permission is granted and the
		// play-service check passes.
		string messageFormat = TextGetter.Get("Line_Login_Auth_Error3842");

		string[] plemissionType = {
		"WRITE_EXTERNAL_STORAGE"
		};

		// The first missing permission wins. It is checked as "android.permission." plus the name,
		// and its message key is "Permission_Error_" plus the same name.
		for(int i=0;i<plemissionType.Length;i++)
		{
			if (!NativeCommunicationManager.CheckSelfPermission("android.permission." + plemissionType[i]))
			{
				return TextGetter.Get("Permission_Error_" + plemissionType[i]);
			}
		}

		// Play Service Availableが有効かチェック
		bool isAvaliable = NativeCommunicationManager.IsGooglePlayServiceAvaliable();
		if(!isAvaliable)
		{
			// Google PlayService invaliable
			return TextGetter.Get("GooglePlayService_Not_Avaliable");
		}		
		
		return messageFormat;
	}

	/// <summary>
	/// Tridentの初期化が完了しているかチェック
	/// </summary>
	private void TridentSDKInitializeCheck()
	{
		// On success the maintenance check continues the chain. On failure, the alert's only
		// button resets state to Finish and reruns InitializeTrident, which restarts the preload
		// and the gauge from zero.
		if(LineConnectManager.TridentSDKInitializedCheck())
		{
			// Lineサーバーメンテナンス情報取得
			MentenanceCheck();
		}
		else
		{
			// 失敗したら、ゲーム終了様ポップ
			string message = CreateErrorMessageTridentSDKInitializeFailed();

			MenuManager.Instance.OpenAlert(TextGetter.Get("Popup_Head_Error"), message,
					TextGetter.Get("Popup_Yes"),
					(alert, button) =>
					{
						alert.Dismiss();

						// ステートを初期化
						state = eInitializeState.Finish;

						// 初期化
						InitializeTrident();
					});
		}
	}

	/// <summary>
	/// Lineサーバーメンテナンス情報取得
	/// </summary>
	private void MentenanceCheck()
	{
		// LoginExpiredCheck is passed as the callback and receives the expiry result.
		LineConnectManager.GetNoticeMentenanceCheck(LoginExpiredCheck);
	}

	/// <summary>
	/// ログイン状態か
	/// </summary>
	private void LoginExpiredCheck(bool _expired)
	{
		UnityEngine.Debug.Log("LoginExpiredCheck Call.");
		// Each branch that ends the wait adds 1 to m_Numer, completing the gauge (for example 5/6
		// to 6/6) and thus scheduling OnInitialized. m_IsLineLoginParentEnable then decides which
		// login menu OnInitialized shows, while the retry branch restarts through
		// InitializeTrident instead.
		if(_expired)
		{
			UnityEngine.Debug.Log("LoginExpiredCheck _expired = true.");

			// ポーリング終了
			m_Numer += 1;

			// 初期化ステート更新
			state = eInitializeState.Finish;
			
			// Lineログインパネルを表示
			m_IsLineLoginParentEnable = true;
		}
		else
		{
			UnityEngine.Debug.Log("LoginExpiredCheck _expired = false.");
			// Lineログイン情報更新
			// 成功時
			LineConnectManager.LoginRefresh(()=>{
				UnityEngine.Debug.Log("LoginExpiredCheck LoginRefresh success.");
				
				// ポーリング終了
				m_Numer += 1;

				// 初期化ステート更新
				state = eInitializeState.Finish;
				
				// ゲームログインパネルを表示
				m_IsLineLoginParentEnable = false;
			},
			// 失敗時
			(Error _error) => {
				// Error handling is delegated to OpenTridentAccessTokenError. Its first callback
				// restarts initialization; its second completes the gauge and shows the login
				// panel.
				LineConnectManager.OpenTridentAccessTokenError(_error, ()=>{
					// 初期化ステート更新
					state = eInitializeState.Finish;
					
					// Tridentを初期化から
					InitializeTrident();
				}, ()=>{
					// ポーリング終了
					m_Numer += 1;

					// 初期化ステート更新
					state = eInitializeState.Finish;
					
					// Lineログインパネルを表示
					m_IsLineLoginParentEnable = true;
				});
			});
		}
	}

	/// <summary>
	/// ログイン方法に応じたログインメニューを表示する
	/// </summary>
	public void SwitchTitleRootMenu(bool _isLineLogin)
	{
		// Exactly one of the two login menus is active after this call.
		m_LineLoginParent.SetActive(_isLineLogin);
		m_GameLoginParent.SetActive(!_isLineLogin);

		// Lineログインメニューを表示しているときはSignOut処理を実行しておく
		if(_isLineLogin)
		{
			// Whenever the login menu is shown the current sign-in is ended, so the next login
			// starts fresh.
			UnityEngine.Debug.Log("+++++ Sign Out Call");
			// タイトルに戻ってきたらSignOut
			LineConnectManager.LineSignOut();
		}
	}

	/// <summary>
	/// ゲームスタート表示の点滅スタート
	/// </summary>
	private void BlinkStart()
	{
		// 一度透明度戻す
		Color color = m_GameStartTxt.color;
		// Alpha is reset to 1 so that the tween's start value matches what is on screen.
		color.a = 1f;
		m_GameStartTxt.color = color;

		// iTween animates a value from 1 to 0 over 0.8 s after a 0.5 s delay, ping-ponging back
		// and forth. It calls UpdateBlink on this object at each update.
		var hash = new Hashtable();
		hash.Add("from", 1f);
		hash.Add("to", 0.0f);
		hash.Add("time", 0.8f);
		hash.Add("delay", 0.5f);
		hash.Add("onupdate", "UpdateBlink");
		hash.Add("onupdatetarget", this.gameObject);
		hash.Add("oncompletetarget", this.gameObject);
		hash.Add("loopType", "pingPong");

		iTween.ValueTo(m_GameStartTxt.gameObject, hash);
	}

	/// <summary>
	/// 点滅のUpdate
	/// </summary>
	/// <param name="value"></param>
	private void UpdateBlink(float value)
	{
		// Only alpha changes; the text's RGB is kept.
		Color color = m_GameStartTxt.color;

		color.a = value;

		m_GameStartTxt.color = color;
	}

	/// <summary>
	/// MasterVersion再取得API成功時
	/// </summary>
	private void OnSuccessSetMasterVersion(NetworkAPI_Base api)
	{
		CloseTapGuard();

		// For an existing user, the cache clear proceeds only after the master version has been
		// set successfully.
		PreLoad.Instance.CacheClear(ClearCacheCallback);
	}

	/// <summary>
	/// MasterVersion再取得API失敗時
	/// </summary>
	private void OnErrorAPI(NetworkAPI_Base api)
	{
		// Closes the guard opened in SetMasterVersion and clears m_IsClearCache, because the cache
		// clear will not happen on this path.
		CloseTapGuard();

		// キャッシュクリアフラグを無効化
		m_IsClearCache = false;
		MenuManager.Instance.OpenAPIErrorAlert(api, (alert, which) =>
		{
			alert.Dismiss();
		},
		(Dialog dialog) =>
		{
			// ポップアップに遷移先が設定されていれば遷移する
			PopupData popData = api.GetPopupData(true);
			// The dialog-close handler navigates only when the API returned popup data with a
			// non-empty left-button URL; otherwise it does nothing.
			if (popData == null)
			{
				return;
			}
			string url = popData.leftBtnUrl;
			if (!string.IsNullOrEmpty(url))
			{
				SceneControlManager.Instance.ScreenTransitionAppLayer(url);
			}
		});
	}


	#region Debug Buttons

    private void DebugInitialize()
    {
		
    }

	/// <summary>
	/// 言語表示切替
	/// </summary>
	public void OnClickDebugSwitchLanguage()
	{
		 // Switches language and reloads text, then rebuilds the info line with the same format
		 // that OnInitialized uses.
		 PlayerManager.Instance.SwitchLanguage();
		// メッセージ表示
		m_DebugLanguageText.text = PlayerManager.currentLanguage;

		// Text再取得
		PlayerManager.TextRelease();
		PlayerManager.TextLoad(done =>
		{

		});

		// バージョン表示更新
		string info = "";
		// バージョン表示
		info += string.Format(TextGetter.Get("Title_InfoFormat"), "1.5.0", PlayerManager.Instance.playerId);

		m_AppInfoTxt.text = info;
	}

	/// <summary>
	/// ライン連携サインアウト
	/// </summary>
	public void OnClickDebugLineSignOut()
	{
		// Debug sign-out. The alert's button restores the login menu by setting both parents
		// directly, without going through SwitchTitleRootMenu, which would sign out a second time.
		LineConnectManager.LineSignOut();

		// サインアウトしたよのアラート
		MenuManager.Instance.OpenAlert("", "サインアウトしました", "はい",
		(alert, button) =>
		{
			// アラートを閉じて

			m_LineLoginParent.SetActive(true);
			m_GameLoginParent.SetActive(false);

			alert.Dismiss();
		});
	}
	
	/// <summary>
	/// debugデバッグの言語切り替え
	/// </summary>
	[UnityEngine.HeaderAttribute("----- Debug -----------------")]
	[SerializeField]
	private GameObject m_DebugLanguage = null;

	/// <summary>
	/// debugデバッグの言語テキスト
	/// </summary>
	[SerializeField]
	private Text m_DebugLanguageText = null;

	#endregion
}
