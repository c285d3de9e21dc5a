/*
 * Drives screen and scene changes as a state machine that Update advances once per frame. Forward
 * and back requests are taken only while idle and not animating; ScreenTransitionBase records the
 * target. When the target's scene id differs from the current one, it fades and loads that Unity
 * scene (asynchronously if App.HasProLicense is true) until the sceneLoaded event ends the load;
 * otherwise it changes the page inside the current scene. StateTransitionEnd pushes the screen
 * left behind onto mScreenList for stacked requests and returns through Init to Idle. A key/object
 * dictionary carries data to the next screen, and app-layer URLs become transitions or browser
 * opens.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene control manager.
/// </summary>
public class SceneControlManager : SingletonMonoBehaviour<SceneControlManager>
{
    // シーン定義
    public enum eSceneId : byte
    {
        /// <summary>
        /// Values are the scene part of a screen id (see GetSceneId); apart from Debug, their names
        /// are the Unity scene names loaded in StateSceneLoadStart.
        /// </summary>
        Debug = 0, // デバック
        Title, // タイトル
        UserRegist, // 会員登録
        Download, // ダウンロードシーン
        Main, // メインメニュー
        Quest, // クエスト
        Battle, // バトルフェーズ
        Bar, // バー
        Guild, //ギルド関連
        BattleFront, // バトル関連共通メニュー
		BattleModeSelect, //勝負モード選択メニュー
        BattleArenaMenu, //勝負モード・闘技場メニュー
        DungeonBattleMenu, //ダンジョンバトルメニュー
    };

    /// <summary>
    /// Current step of the transition state machine; Update dispatches on it each frame.
    /// </summary>
    [SerializeField]
    private eTransitionState mTransitionState;

    // スタック用シーンIDリスト
    [SerializeField]
    private List<int> mScreenList;

    // 現在のシーン
    private BaseScene mCurrentScene;

    // ローディング用オプジェクト
    private AsyncOperation mAsyncOperation;

    // シーンクラスの戻り値用変数
    private bool mSetStack;

    // 遷移時の遷移前のシーン
    private int mPrevScreenId;

    // 引渡しドロップアウトフラグ
    private bool mIsHidden;

    // 遷移先シーン
    private int mTransitionScreenId;

    /// <summary>
    /// 一時引渡情報
    /// </summary>
    private Dictionary<string, object> mTemporaryDict;

    // 直前残留用
    private int mOldScreenId;


    // 遷移状態
    public enum eTransitionState : byte
    {
        /// <summary>
        /// Init is entered after every completed transition and resets the per-transition fields
        /// before Idle; only Idle accepts new requests.
        /// </summary>
        Init = 0,

        Idle = 10,

        TransitionStart = 20,

        SceneLoadStart = 30,
        SceneLoadWait = 31,
        SceneLoadEnd = 32,
        /// <summary>
        /// SceneLoadEndWait has no handler; only OnSceneLoaded moves it on to TransitionEnd.
        /// </summary>
        SceneLoadEndWait = 33,

        ScreenLoadStart = 40,

        TransitionEnd = 60,

        Error = 100,
    };

    /// <summary>
    /// 遷移状態.
    /// </summary>
    public eTransitionState transState
    {
        get { return mTransitionState; }
    }

    public int oldScreenId
    {
        get { return mOldScreenId; }
    }

    /// <summary>
    /// 現在のシーン
    /// </summary>
    /// <value>The current scene.</value>
    public static BaseScene currentScene
    {
        get { return Instance.mCurrentScene; }
    }

    /// <summary>
    /// 現在の画面
    /// </summary>
    public static BaseMenu currentMenu
    {
        get
        {
            if (Instance.mCurrentScene == null)
            {
                return null;
            }
            return Instance.mCurrentScene.GetCurrentMenu();
        }
    }

    /// <summary>
    /// 現在の画面(Idのみ)
    /// </summary>
    private int currentScreenId
    {
        get
        {
            if (mCurrentScene == null)
            {
                // 0 until a scene has been set.
                return 0;
            }

            return mCurrentScene.GetCurrentScreenNo();
        }
    }

    static bool s_IsAutoFadeOut = false;

    /// <summary>
    /// 画面遷移前の処理
    /// </summary>
    public static bool isAutoFadeOut
    {
        get
        {
            BaseMenu menu = currentMenu;
            if (menu != null)
            {
                // The static copy keeps the last value read from a menu, so while no menu exists
                // the previous answer is returned.
                s_IsAutoFadeOut = menu.IsAutoFadeOut;
            }
            return s_IsAutoFadeOut;
        }
    }

    static bool s_IsForceAirArmorPopup = false;

    public static bool isForceAirArmorPopup
    {
        get
        {
            BaseScene scene = currentScene;
            if (scene != null)
            {
                // Same caching as isAutoFadeOut: the last value seen is returned while no scene
                // exists; the other static-backed properties below work the same way.
                s_IsForceAirArmorPopup = scene.IsForceAirArmorPopup;
            }
            return s_IsForceAirArmorPopup;
        }
        set
        {
            currentScene.IsForceAirArmorPopup = value;
        }
    }

    static eScreenId s_CurrentScreenState = eScreenId.None;

    public static eScreenId currentScreenState
    {
        get
        {
            BaseMenu menu = currentMenu;
            if (menu != null)
            {
                s_CurrentScreenState = menu.screenState;
            }
            return s_CurrentScreenState;
        }
    }

    public static int currentScreenNo
    {
        get
        {
            BaseMenu menu = currentMenu;
            if (menu != null)
            {
                s_CurrentScreenNo = menu.m_ScreenNo;
            }

            return s_CurrentScreenNo;
        }
    }

    static int s_CurrentScreenNo = 0;

    /// <summary>
    /// 現シーンのアニメ再生中かどうか
    /// </summary>
    public static bool isAnimating
    {
        get
        {
            //モーダルやダイアログがアニメ再生中ではなくサブシーン側のアニメ再生中かを見ている
            BaseScene scene = Instance.mCurrentScene;
            if( scene != null )
            {
                s_IsAnimating = scene.IsAnimating;
            }
            return s_IsAnimating;
        }
    }

    //判定が同じなものを繋げて使えるように
	static bool s_IsAnimating = false;

    /// <summary>
    /// 遷移中かどうか.
    /// </summary>
    public bool isTranslating
    {
        // Every state other than Idle counts as transitioning, Init included; in Idle the answer
        // is whether the scene is animating.
        get { return mTransitionState == eTransitionState.Idle ? isAnimating : true; }
    }

    /// <summary>
    /// 現在の画面が指定の型かどうか
    /// </summary>
    public static bool IsCurrentMenuType<T>() where T : BaseMenu
    {
        return currentMenu is T;
    }

    /// <summary>
    /// 現在の画面を指定の型で取得する
    /// </summary>
    public static T AsCurrentMenuType<T>() where T : BaseMenu
    {
        return currentMenu as T;
    }

    protected override void OnAwake()
    {
        // Keeps the manager and its screen stack alive across scene loads; OnDestroy removes the
        // sceneLoaded subscription again.
        DontDestroyOnLoad( this );
        mScreenList = new List<int>();
        mTemporaryDict = new Dictionary<string, object>();

        mTransitionState = eTransitionState.Init;

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void Update()
    {
        switch( mTransitionState )
        {
            // 初期化
            case eTransitionState.Init:
                StateInit();
                break;
            // 待機中
            case eTransitionState.Idle:
                StateIdle();
                break;
            // 画面遷移開始
            case eTransitionState.TransitionStart:
                StateTransitionStart();
                break;
            // Juiceシーン読み込み開始
            case eTransitionState.SceneLoadStart:
                StateSceneLoadStart();
                break;
            // Juiceシーン読み込み待機中
            case eTransitionState.SceneLoadWait:
                StateSceneLoadWait();
                break;
            // 画面読み込み開始
            case eTransitionState.ScreenLoadStart:
                StateScreenLoadStart();
                break;
            // Juiceシーン読み込み済み
            case eTransitionState.SceneLoadEnd:
                StateSceneLoadEnd();
                break;
            case eTransitionState.SceneLoadEndWait:
                break;
            // 遷移終了
            case eTransitionState.TransitionEnd:
                StateTransitionEnd();
                break;
            // エラー発生
            case eTransitionState.Error:
                StateError();
                break;
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Runs for every scene load: the menu manager gets the new scene name, unused assets are
        // released and a garbage collection is forced before the transition finishes on the next
        // Update.
        MenuManager.Instance.OnSceneLoaded (scene.name);
        Resources.UnloadUnusedAssets ();
        GC.Collect ();
        mTransitionState = eTransitionState.TransitionEnd;
    }

    #region STATE

    /// <summary>
    /// 初期化
    /// </summary>
    private void StateInit()
    {
        // Clears what the last transition used; mSetStack goes back to false here, so a later back
        // transition, which never sets it, does not push onto the stack.
        mSetStack = false;
        mPrevScreenId = 0;
        mTransitionScreenId = 0;
        mAsyncOperation = null;
        mIsHidden = false;
        currentScene.IsForceAirArmorPopup = false;

        mTransitionState = eTransitionState.Idle;
    }

    /// <summary>
    /// 待機中
    /// </summary>
    private void StateIdle()
    {
    }

    /// <summary>
    /// 画面遷移開始
    /// </summary>
    private void StateTransitionStart()
    {

    }

    /// <summary>
    /// Juiceシーン読み込み開始
    /// </summary>
    private void StateSceneLoadStart()
    {
        DebugLogView.Instance.AddLog("シーン読み込み開始", Color.white);
        // The target scene comes from the screen id, e.g. screen 6005 gives 6005 / 1000 % 100 = 6,
        // Battle, loaded by the name "Battle".
        int sceneId = GetSceneId(mTransitionScreenId);
        string sceneName = string.Empty;
        switch (sceneId)
        {
            case (int)eSceneId.Title: // タイトル
            case (int)eSceneId.UserRegist: // 会員登録
            case (int)eSceneId.Download: // ダウンロードシーン
            case (int)eSceneId.Main: // メインシーン
            case (int)eSceneId.Quest: // クエスト
            case (int)eSceneId.Battle: // バトル
            case (int)eSceneId.Bar: // バー
            case (int)eSceneId.Guild: // ギルド
            case (int)eSceneId.BattleFront: // バトル共通メニュー
            case (int)eSceneId.BattleModeSelect: // 闘技場・フレンド対戦
            case (int)eSceneId.BattleArenaMenu: // 闘技場
            case (int)eSceneId.DungeonBattleMenu: // 冒険バトルメニュー
                sceneName = ((eSceneId)((byte)sceneId)).ToString();
                break;
            // Debug and any id outside eSceneId end in Error without loading.
            default:
                DebugLogView.Instance.AddLog("画面遷移のstate が Error になりました。", UtilColor.White);
                mTransitionState = eTransitionState.Error;
                return;
        }
        
		mTransitionState = eTransitionState.SceneLoadWait;
        System.GC.Collect();
        // On the async path activation is held back, so SceneLoadWait can see the load finish
        // before ReadyNextScene runs; the other path calls ReadyNextScene first and loads at once.
        if (App.HasProLicense())
        {
            mAsyncOperation = App.LoadLevelAsync(sceneName);
            mAsyncOperation.allowSceneActivation = false;
        }
        else
        {
            if (currentScene != null)
            {
                currentScene.ReadyNextScene();
            }
            App.LoadLevel(sceneName);
        }
    }

    /// <summary>
    /// Juiceシーン読み込み待機中
    /// </summary>
    private void StateSceneLoadWait()
    {
        // Unity's AsyncOperation stops at progress 0.9 while allowSceneActivation is false, so 0.9
        // means loaded but not yet active; with no operation this state simply waits until
        // OnSceneLoaded sets TransitionEnd.
        if (mAsyncOperation != null && mAsyncOperation.progress == 0.9f)
        {
            mTransitionState = eTransitionState.SceneLoadEnd;
            DebugLogView.Instance.AddLog("シーン読み込み完了", Color.white);
        }
    }

    /// <summary>
    /// Juiceシーン読み込み済み
    /// </summary>
    private void StateSceneLoadEnd()
    {
        if (currentScene != null)
        {
            currentScene.ReadyNextScene();
        }
        // Letting activation proceed completes the load; OnSceneLoaded then sets TransitionEnd.
        mAsyncOperation.allowSceneActivation = true;
        mTransitionState = eTransitionState.SceneLoadEndWait;
    }

    /// <summary>
    /// 画面読み込み開始
    /// </summary>
    private void StateScreenLoadStart()
    {
        // Same-scene change: dialogs are closed and the page is swapped inside the current scene,
        // with no scene load.
        MenuManager.Instance.CloseAllDialog();
        
        mCurrentScene.ChangePage(mTransitionScreenId, mIsHidden, delegate
        {
        });

        // The page-change callback is empty, so the transition ends on the next Update without
        // waiting for ChangePage to report back.
        mTransitionState = eTransitionState.TransitionEnd;
    }

    /// <summary>
    /// 画面遷移終了
    /// </summary>
    private void StateTransitionEnd()
    {
        // 遷移終わったタイミング
        ChangeScreenTransitionsEndAction(mTransitionScreenId, mPrevScreenId);
        
        // The screen left behind is pushed only for stacked forward transitions, so
        // ScreenTransitionBack can return to it.
        if (mTransitionScreenId != (int)eScreenId.None && mSetStack)
        {
            mScreenList.Add(mPrevScreenId);
        }

        // Tips and fade are closed only when the new menu, or the last cached value, asks for auto
        // fade-out.
        if( isAutoFadeOut )
        {
            if( MenuManager.TipsIsOpen() )
            {
                MenuManager.CloseTips();
            }
            if( MenuManager.FadeIsOpen() )
            {
                MenuManager.CloseFadeView(null, 0.5f);
            }
        }

        DebugLogView.Instance.AddLog("画面遷移完了", Color.white);
        // Back to Init, which resets the fields and moves to Idle on the next frame.
        mTransitionState = eTransitionState.Init;
    }

    /// <summary>
    /// エラー発生
    /// </summary>
    private void StateError()
    {

    }

    #endregion

    #region SCREEN TRANSITION
    // シーン遷移関連

    /// <summary>
    /// 画面遷移フォワード.
    /// </summary>
    /// <param name="screenId">Screen identifier.</param>
    /// <param name="setQueue">セットキュー.</param>
    public void ScreenTransitionFoward(int screenId, bool setQueue)
    {
        // The two-argument form always passes isHidden as true.
        ScreenTransitionFoward(screenId, true, setQueue);
    }

    public void ScreenTransitionFoward(uint screenId, bool setQueue)
    {
        ScreenTransitionFoward((int)screenId, setQueue);
    }

    public void ScreenTransitionFoward(eScreenId screenId, bool setQueue)
    {
        ScreenTransitionFoward((int)screenId, setQueue);
    }

    /// <summary>
    /// 画面遷移フォワード.
    /// </summary>
    /// <param name="screenId">Screen identifier.</param>
    /// <param name="isHidden">前の画面に表示半透明中央を表示するか.</param>
    /// <param name="setStack">セットキュー.</param>
    public void ScreenTransitionFoward(int screenId, bool isHidden, bool setStack)
    {
        DebugLogView.Instance.AddLog("画面遷移命令実行: " + mTransitionState, Color.white);
        // Requests made while a transition or scene animation is running are ignored, not queued.
        if (!isTranslating)
        {
            DebugLogView.Instance.AddLog("画面遷移開始", Color.white);
            mTransitionState = eTransitionState.TransitionStart;
            mSetStack = setStack;
            ScreenTransitionBase(screenId, isHidden);
        }
    }

    /// <summary>
    /// 画面遷移バック.
    /// </summary>
    /// <param name="screenId">Screen identifier.</param>
    /// <param name="isHidden">前の画面に表示半透明中央の表示継承をするか.</param>
    public void ScreenTransitionBack(int screenId = 0, bool isHidden = true)
    {
        DebugLogView.Instance.AddLog("ScreenTransitionBack => " + screenId + ": "+ mTransitionState, Color.white);
        // Pops entries until the requested id comes off the stack; with eScreenId.None the first
        // pop is the target. With stack [A, B, C] and screenId A, the code pops C, B and A and
        // shows A; popped screens are discarded.
        if (!isTranslating && mScreenList.Count > 0)
        {
            mTransitionState = eTransitionState.TransitionStart;
            int beforeScreenId = 0;
            do
            {
                if (mScreenList.Count - 1 < 0)
                {
                    // Reached when the stack empties before the id is found.
                    mTransitionState = eTransitionState.Error;
                    DebugLogView.Instance.AddLog("指定画面がバック画面リストに見つかりません。遷移に関しての実装を見直してください。", Color.white);
                    return;
                }
                else
                {
                    beforeScreenId = mScreenList[mScreenList.Count - 1];
                    mScreenList.RemoveAt(mScreenList.Count - 1);
                }
            } while (beforeScreenId != screenId && screenId != (int)eScreenId.None);

            ScreenTransitionBase(beforeScreenId, isHidden);
        }
    }

    public void ScreenTransitionPreMainMenuBack()
    {
        // The flag is set before the back transition so the main menu can read it with
        // GetTransferData.
        SetTransferData("KEY_PRE_MAINMENU", 1);
        ScreenTransitionBack((int)eScreenId.MainMenu);
    }

    /// <summary>
    /// 画面遷移実行.
    /// </summary>
    private void ScreenTransitionBase(int screenId, bool isHidden)
    {
        DebugLogView.Instance.AddLog((eScreenId)screenId + "に遷移.", Color.white);

        // 特定の画面はスタック画面の掃除が必要(今のところトップ画面のみ)
        if (screenId == (int)eScreenId.TitleMenu)
        {
            // タイトルに戻った際はAPIトークン発行が必要
            SingletonMonoBehaviour<PlayerManager>.Instance.SetDesableNeedApiToken();
            // Returning to the title empties the whole back stack.
            mScreenList.Clear();
        }

        mTransitionScreenId = screenId;
        // Both ids are taken before the change; mOldScreenId outlives the transition and drives
        // IsReturnScene and GetOldScene.
        mPrevScreenId = currentScreenNo;
        mOldScreenId = currentScreenNo;
        mIsHidden = isHidden;
        int currentSceneId = GetSceneId(currentScreenNo);
        int targetSceneId = GetSceneId(screenId);
        // シーン遷移するかどうか
        if (currentSceneId != targetSceneId)
        {
            // The current scene decides whether a fade covers the load; with a fade, FadeEnd runs
            // 0.5 s later through Invoke.
            if (mCurrentScene.IsAutoFadeIn(targetSceneId))
            {
                MenuManager.OpenFadeView(null, 0.5f, false);
                Invoke("FadeEnd", 0.5f);
            }
            else
            {
                FadeEnd();
            }
        }
        else
        {
            // Same scene: no load, the page change happens in StateScreenLoadStart.
            mTransitionState = eTransitionState.ScreenLoadStart;
        }
    }

    /// <summary>
    /// STATEをシーン非同期読み込みに移行
    /// </summary>
    private void FadeEnd()
    {
        // Invoke calls this method by its name string, so renaming it stops the delayed start.
        mTransitionState = eTransitionState.SceneLoadStart;
    }

    /// <summary>
    /// 画面遷移により処理
    /// </summary>
    private void ChangeScreenTransitionsEndAction(int screenNo, int prevScreenNo)
    {
        MenuManager.Instance.ScreenChangeChatMenu(screenNo, prevScreenNo);
        MenuManager.Instance.ScreenChangeHeaderMenu(screenNo, prevScreenNo);
    }

    /// <summary>
    /// Juiceシーンのセット
    /// </summary>
    /// <param name="baseScene">Base scene.</param>
    public void SetCurrentScene(BaseScene baseScene)
    {
        // ルートUI配下の画面を破棄する
        Transform root = MenuManager.RootUI;
        List<GameObject> rootChilds = new List<GameObject>();

        // Children are collected first and destroyed afterwards, since destroying them while
        // iterating the transform would change what is being enumerated.
        foreach (Transform transform in root.transform)
        {
            // The chat menu and background panels survive scene changes.
            if (null != MenuManager.Instance.GetChatMenu() && MenuManager.Instance.GetChatMenu().GetRectTransform() == transform)
            {
                continue;
            }

            // 背面はチャット以外消さない
            if (MenuManager.Instance.IsBackground(transform as RectTransform))
            {
                continue;
            }

            rootChilds.Add(transform.gameObject);
        }
        for (int i = rootChilds.Count - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(rootChilds[i].gameObject);
        }

        // 強制ダイアログが出ていてSceneが変わった時の処理
        if (baseScene is TitleScene)
        {
            MenuManager.Instance.SetDismissDisableAllDialog();
        }
        MenuManager.Instance.CloseAllDialog();

        mCurrentScene = baseScene;
        // The new scene opens on the screen this transition targets, so this runs within a
        // transition after ScreenTransitionBase has set mTransitionScreenId.
        mCurrentScene.SetTopScreen(mTransitionScreenId);
        mCurrentScene.SceneInitialize(() => { });
    }
    #endregion

    #region SCREENID

    /// <summary>
    /// 現ScreenIdからSceneIdを取得する
    /// </summary>
    /// <returns>The scene I.</returns>
    /// <param name="screenId">Screen identifier.</param>
    private int GetSceneId(int screenId)
    {
        // The scene sits in the thousands and ten-thousands digits: 4012 gives 4 (Main), and
        // 112034 gives 112 % 100 = 12 (DungeonBattleMenu).
        return screenId / 1000 % 100;
    }
    #endregion

    #region MENU BACK

    // メニューバック

    /// <summary>
    /// バトル共通トップメニューへのバック
    /// </summary>
    public void ScreenTransitionPreBattleFrontTopMenuBack()
    {
        SetTransferData(KeyConst.KEY_PRE_BATTLEFRONT, 1);

        // These helpers set a flag for the target screen and then run a stacked forward
        // transition, so the current screen is pushed rather than popped.
        ScreenTransitionFoward((int)eScreenId.BattleFrontTopMenu, true, true);
    }

	/// <summary>
	/// ダンジョン一覧画面メニューへのバック
	/// </summary>
	public void ScreenTransitionPreDungeonListMenuBack()
	{
		SetTransferData("KEY_PRE_DUNGEON_LIST_MENU", 1);
		
		ScreenTransitionFoward((int)eScreenId.DungeonSelectMenu, true, true);
	}

    /// <summary>
    /// バー画面メニューへのバック
    /// </summary>
    public void ScreenTransitionPreBarMenuBack()
    {
        SetTransferData(KeyConst.KEY_PRE_BAR, 1);

        ScreenTransitionFoward((int)eScreenId.BarMenu, true, true);
    }

    /// <summary>
    /// ギルド画面メニューへのバック
    /// </summary>
    public void ScreenTransitionPreGuildMenuBack()
    {
        SetTransferData(KeyConst.KEY_PRE_GUILD, 1);
        SetTransferData(KeyConst.KEY_PRE_GUILD_LOGIN_MEMBER, 1);
        SetTransferData(KeyConst.KEY_PRE_CHAT_MEMBER_LIST, 1);

        ScreenTransitionFoward((int)eScreenId.GuildTopMenu, true, true);
    }

    /// <summary>
    /// バトルモード選択画面メニューへのバック
    /// </summary>
    public void ScreenTransitionPreBattleModeSelectMenuBack()
    {

        SetTransferData(KeyConst.KEY_PRE_BATTLEMODESELECT, 1);

        ScreenTransitionFoward((int)eScreenId.BattleModeSelectMenu, true, true);
    }

    /// <summary>
    /// バトル闘技場メニューへのバック
    /// </summary>
    public void ScreenTransitionPreBattleArenaMenuBack()
    {
        SetTransferData(KeyConst.KEY_PRE_BATTLEARENA, 1);

        ScreenTransitionFoward((int)eScreenId.BattleArenaMenu, true, true);
    }

    /// <summary>
    /// バトルダンジョンバトルメニューへのバック
    /// </summary>
    public void ScreenTransitionPreDungeonBattleMenuBack()
    {
        SetTransferData(KeyConst.KEY_PRE_DUNGEONBATTLE, 1);

        ScreenTransitionFoward((int)eScreenId.DungeonBattleMenu, true, true);
    }

	#endregion

    #region TransferData

    /// <summary>
    /// 遷移元から遷移先へデータを渡す
    /// </summary>
    public void SetTransferData(string key,object data)
    {
        // Adds or overwrites; the value stays until read with deleteFlg true or until
        // ReleaseAllTransferData.
        if(!mTemporaryDict.ContainsKey(key))
        {
            mTemporaryDict.Add(key,data);
        }
        else
        {
            mTemporaryDict[key] = data;
        }
    }

    /// <summary>
    /// 遷移先では、遷移元から渡されたデータを受け取る
    /// </summary>
    /// <param name="deleteFlg">画面遷移実行後にデータを破棄するか</param>
    public object GetTransferData(string key,bool deleteFlg = true)
    {
        // Missing keys give null, so a stored null looks the same as no data; by default a read
        // consumes the entry.
        object targetData = null;
        if(mTemporaryDict.ContainsKey(key))
        {
            targetData = mTemporaryDict[key];
            if(deleteFlg)
            {
                mTemporaryDict.Remove(key);
            }
        }
        return targetData;
    }

    /// <summary>
    /// 渡されているデータを全て破棄する
    /// </summary>
    public void ReleaseAllTransferData()
    {
        mTemporaryDict.Clear();
    }
    #endregion

    public void ScreenTransitionTitle( bool _isBack = false, bool _isSetStack = false )
    {
        if( _isBack == true )
        {
            // A back request pops to the title entry, and ScreenTransitionBase then clears the
            // stack for it.
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack( (int)eScreenId.TitleMenu );
        }
        else
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward( (int)eScreenId.TitleMenu, _isSetStack );
        }
    }

    /// <summary>
    /// URLからパースして、画面が遷移やConnectManager内での処理をする
    /// </summary>
    /// <param name="url">URL</param>
    public void ScreenTransitionAppLayer( string url )
    {
        AppLayerPerser perser = new AppLayerPerser( url );
        // The scheme test is case-sensitive; any other scheme opens the original URL in a browser
        // after 0.5 s.
        if( perser.scheme.Equals( "AppLayer" ) )
        {
            // AppLayerコンテンツ
            if( perser.basePath.Equals( "WebView" ) )
            {
            }
            else
            {
                // 画面遷移
                eScreenId screen = eScreenId.None;
                try
                {
                    // The base path must name an eScreenId member; a failed parse is swallowed and
                    // leaves None, so nothing happens.
                    screen = (eScreenId)Enum.Parse( typeof( eScreenId ), perser.basePath );
                }
                catch( SystemException ) { }

                if( screen != eScreenId.None )
                {
                    bool isBack = false;
                    if( screen != eScreenId.TitleMenu && 
                       perser.paramData.ContainsKey( "isBack" ) && 
                       perser.paramData["isBack"].Equals("true") )
                    {
                        isBack = true;
                    }
                    bool _isSetStack = false;
                    if( perser.paramData.ContainsKey( "setStack" ) &&
                        perser.paramData["setStack"].Equals("true") )
                    {
                        _isSetStack = true;
                    }

                    if( screen == eScreenId.TitleMenu )
                    {
                        ScreenTransitionTitle( isBack, _isSetStack );
                    }
                    // バック遷移 or 新規遷移
                    else if( isBack == true )
                    {
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionBack( (int)screen );
                    }
                    else
                    {
						SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionFoward( (int)screen, _isSetStack );
                    }
                }
            }
        }
        else
        {
            StartCoroutine( OpenBrowser( perser.originUrl ) );
        }
    }

    IEnumerator OpenBrowser( string url )
    {
        yield return new WaitForSeconds( 0.5f );

        App.OpenURL( url );
    }

    /// <summary>
    /// シーンスタックから指定の画面リストを削除します。
    /// </summary>
    public void RemoveAllScreenIds( eScreenId screenId )
    {
        if( mScreenList.Count > 0 )
        {
            // Iterating backwards lets RemoveAt drop every match without skipping the entry that
            // shifts into place.
            for( int i = mScreenList.Count - 1; i >= 0; --i )
            {
                int id = mScreenList[i];
                if( id == (int)screenId )
                {
                    mScreenList.RemoveAt( i );
                }
            }
        }
    }


    /// <summary>
    /// タイトル、クエスト、フレンド、闘技場、バー、ギルド
    /// から戻ってきたかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsReturnScene()
    {
        // Looks at the scene of the screen left by the last transition; Main, Download,
        // UserRegist, Battle and Debug give false.
        switch( GetSceneId( mOldScreenId ) )
        {
            case (int)eSceneId.Title:     // タイトル
            case (int)eSceneId.Quest:     // クエスト
            case (int)eSceneId.BattleFront:     // バトル共通メニュー
            case (int)eSceneId.BattleModeSelect:     // 勝負モード選択
            case (int)eSceneId.BattleArenaMenu:     // 闘技場
            case (int)eSceneId.DungeonBattleMenu:     // ダンジョンバトル
            case (int)eSceneId.Bar:       // バー
            case (int)eSceneId.Guild:      // ギルド
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// クエスト、フレンド、闘技場、バー、ギルドシーンから遡った場合を判定する
    /// </summary>
    /// <returns></returns>
    public eSceneId GetOldScene()
    {
        // The byte cast follows eSceneId's underlying type; a scene id with no member still casts,
        // e.g. 50 gives an unnamed value.
        return (eSceneId)(byte)GetSceneId( mOldScreenId );
    }
}
