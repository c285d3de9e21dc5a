/*
 * Drives a scene's menu screens. It caches and preloads screen objects by number, steps frame by
 * frame through a transition between them, and swaps the background image. Start registers the
 * scene with SceneControlManager, starts preloading, then calls the subclass's OnStart. Every
 * Update advances CheckAnimState by at most one state. ChangePage only records a target;
 * CheckAnimState then has the new menu prepare, plays the old menu's out animation, then the new
 * menu's in animation, each time waiting for PreActionFinish, CallbackScreenOut or
 * CallbackScreenIn to move the state on. Subclasses create screens through SetScreen, and
 * backgrounds fade through iTween callbacks named by string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// BaseScene.cs
/// 画面遷移直接的な制御
/// 
/// </summary>

/// <summary>
/// Scene制御基底クラス
/// </summary>
public abstract class BaseScene : MonoBehaviour {

    /// <summary>
    /// The numeric value of each entry indexes m_BgSpriteList, so Default is 0, Town 1 and Bar 2;
    /// SetBackGround also treats the index 0 sprite as meaning nothing has been faded in yet.
    /// </summary>
    public enum eBgType {
        Default,
        Town,
        Bar,
    }
    /// <summary>
    /// Sprites indexed by eBgType; a type whose index is past the end of this list makes
    /// SetBackGround do nothing.
    /// </summary>
    [SerializeField]
    List<Sprite> m_BgSpriteList;
    /// <summary>
    /// Visible background image; SetBackGround returns early while this is unassigned.
    /// </summary>
    [SerializeField]
    Image m_MainBg;
    /// <summary>
    /// Second image that holds the incoming sprite during a cross-fade; with none assigned, every
    /// background change is applied instantly.
    /// </summary>
    [SerializeField]
    Image m_CrossBg;

	// Canvasやバナーの親のGameObject（カメラオーダー優先度を設定出来る）
	// 必要なGameObjectの並び順通りの配列を編集から設定する必要がある
	[SerializeField]
	private Transform[] m_RootCanvases;

    /// <summary>
    /// 画面アニメーションのステート
    /// </summary>
    public enum eScreenAnimState {
        None,                   //!< 各種アニメーション待機中
        NewScreenPreActionStart,//!< 次に表示する画面への遷移準備開始
        NewScreenPreAction,     //!< 次に表示する画面への遷移準備中
        NewScreenPreActionEnd,  //!< 次に表示する画面への遷移準備完了
        OldScreenOutStart,      //!< 現在表示している画面の退出アニメーション開始
        OldScreenOut,           //!< 現在表示している画面の退出アニメーション中
        OldScreenOutEnd,        //!< 現在表示している画面の退出アニメーション終了
        NewScreenInStart,       //!< 次に表示する画面の表示アニメーション開始
        NewScreenIn,            //!< 次に表示する画面の表示アニメーション中
        NewScreenInEnd,         //!< 次に表示する画面の表示アニメーション終了
    }

    public bool IsForceAirArmorPopup { get; set; }

    /// <summary>
    /// アニメーションフラグ
    /// </summary>
    public bool IsAnimating { get { return (m_AnimState != eScreenAnimState.None); } }

	/// <summary>
	/// Returns the serialized array itself, not a copy, so changes made by callers affect this
	/// scene.
	/// </summary>
	public Transform[] RootCanvases { get { return m_RootCanvases; } }

    /// <summary>
    /// Menu currently shown; it must be set before the first transition reaches OldScreenOutStart,
    /// and it is replaced by the new menu at NewScreenInStart.
    /// </summary>
    protected BaseMenu m_CurrentMenu;
    /// <summary>
    /// ChangePage and the three callbacks set this, CheckAnimState advances it once per frame, and
    /// IsAnimating is true whenever it is not None.
    /// </summary>
    protected eScreenAnimState m_AnimState;
    /// <summary>
    /// Screen number ChangePage asked for, read by CheckAnimState at each step of the transition.
    /// </summary>
    private int m_TempNewScreenNo;
    private bool m_isHidden;          //!< 1つ前の画面情報を残すかどうか
    /// <summary>
    /// Completion callback for the pending ChangePage; it is cleared just before it is invoked.
    /// </summary>
    private System.Action mOnPageChanged;
    /// <summary>
    /// Set by SceneInitialize and invoked by Initialize, directly in the base version.
    /// </summary>
    public SceneBaseInitialize m_SceneBaseInit;

    public delegate void SceneBaseInitialize();

    private void Awake() {
        IsForceAirArmorPopup = true;
    }

    // Use this for initialization
	private void Start()
    {
        // Registration and the shared setup both run before the subclass's OnStart, so the first
        // queued preload screen, if any, already exists by then, because StartCoroutine runs a
        // coroutine up to its first yield at once.
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetCurrentScene( this );
        BaseSceneStart();
        OnStart();
    }

    // Update is called once per frame
	private void Update()
    {
        // The transition state advances before the subclass's OnUpdate in each frame.
        BaseSceneUpdate();
        OnUpdate();
    }
    private void OnDestroy() {
        OnCustomDestroy();
    }
    protected abstract void OnStart();
    protected abstract void OnUpdate();
    protected abstract void OnCustomDestroy();

    public abstract void SetTopScreen(int screenNo);

    /// <summary>
    /// シーンの初期化
    /// </summary>
    protected void BaseSceneAwake() {
    }
    protected void BaseSceneStart() {
        SingletonMonoBehaviour<MenuManager>.Instance.SceneLoadActiveRaycaster();
        StartCoroutine(OnPreLoadScreen());
    }
    protected void BaseSceneUpdate() {
        CheckAnimState();
    }
    private IEnumerator OnPreLoadScreen() {
        // The queue is checked only when the scene starts; numbers queued after this loop has
        // ended are not preloaded here, and CheckAnimState creates such a screen on demand when it
        // is shown.
        if (m_PreLoadList == null || m_PreLoadList.Count <= 0) {
            yield break;
        }
        while (true) {
            // PreLoadScreen runs up to its yield inside this call and removes the head entry, so
            // the count check sees the shortened list and one screen is created per frame; for a
            // queue [3, 5], screen 3 is made on the first frame, 5 on the next, then the loop
            // ends.
            StartCoroutine(PreLoadScreen(m_PreLoadList[0]));
            if (m_PreLoadList.Count <= 0) {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// SceneBase 初期化処理
    /// </summary>
    /// <param name="_callback"></param>
    public void SceneInitialize(SceneBaseInitialize _callback) {
        // The callback is stored before Initialize runs so an override can defer calling it.
        m_SceneBaseInit = _callback;
        Initialize();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected virtual void Initialize() {
        // The base version reports completion at once; a null callback throws a
        // NullReferenceException here.
        m_SceneBaseInit();
    }

    /// <summary>
    /// 現在のスクリーン番号を取得します.
    /// </summary>
    /// <returns>スクリーン番号</returns>
    public int GetCurrentScreenNo() {
        // Throws a NullReferenceException until a current menu has been set.
        return m_CurrentMenu.m_ScreenNo;
    }

    /// <summary>
    /// 現在のスクリーンを取得します.
    /// </summary>
    /// <returns>スクリーン</returns>
    public BaseMenu GetCurrentMenu() {
        return m_CurrentMenu;
    }
    /// <summary>
    /// Screen number of the menu that left during the most recent transition, recorded at
    /// OldScreenOutStart.
    /// </summary>
    int m_OldScreenNo;
    public int GetOldScreenNo() {
        return m_OldScreenNo;
    }
    public int GetNewScreenNo() {
        // Reports 0 while idle and during the single frame spent in NewScreenPreActionEnd; in
        // every other transition state it returns the target number.
        if (m_AnimState == eScreenAnimState.None || m_AnimState == eScreenAnimState.NewScreenPreActionEnd ) {
            return 0;
        }
        return m_TempNewScreenNo;
    }
    //-------------------------------------------
    // Screen表示/非表示
    //-------------------------------------------

    /// <summary>
    /// スクリーン表示切替.
    /// </summary>
    /// <param name="screenNo">切り替え先のScreenNo.</param>
    /// <param name="isHidden">切り替え前の画面を非表示にするかどうか</param>
    /// <param name="onPageChanged">切り替え終了通知コールバック.</param>
    public virtual void ChangePage(int screenNo, bool isHidden, System.Action onPageChanged) {
        // Only records the request; the work happens in CheckAnimState on later frames. Calling it
        // during a transition restarts the sequence at the preparation step for the new target and
        // replaces the stored callback.
        m_AnimState = eScreenAnimState.NewScreenPreActionStart;
        m_TempNewScreenNo = screenNo;
        m_isHidden = isHidden;
        mOnPageChanged = onPageChanged;
    }

    /// <summary>
    /// 画面生成
    /// </summary>
    /// <param name="prefab">画面のプレハブ.</param>
    protected BaseMenu CreateScreen(BaseMenu prefab) {
        Transform parentObj;

        // Every screen is parented under the shared MenuManager root.
        parentObj = MenuManager.RootUI;

        BaseMenu component = Instantiate(prefab);
        // Passing false keeps the prefab's local position, rotation and scale instead of
        // preserving its world placement.
        component.gameObject.transform.SetParent(parentObj,false);
        // Created screens start inactive; NewScreenInStart activates one when it is shown.
        component.gameObject.SetActive(false);

        return component;
    }

    /// <summary>
    /// Screens already created, keyed by screen number; SetPreLoadScreen drops entries no longer
    /// wanted and CheckAnimState looks the target up here.
    /// </summary>
    protected Dictionary<int, BaseMenu> m_LoadedMenuDict = new Dictionary<int, BaseMenu>();
    /// <summary>
    /// Screen numbers still to preload, consumed from the front one per frame.
    /// </summary>
    protected List<int> m_PreLoadList = new List<int>();
    /// <summary>
    /// Scale applied to a background after it has been sized to its sprite's native size.
    /// </summary>
    public float m_DispRate = 1.0f;
    /// <summary>
    /// プリロード
    /// </summary>
    /// <param name="screenNo">画面番号.</param>
    IEnumerator PreLoadScreen(int screenNo) {

        // Numbers already loaded are skipped but are still dequeued below.
        if (!m_LoadedMenuDict.ContainsKey(screenNo)) {
            SetScreen( screenNo );
        }

        // Always drops the head, which matches OnPreLoadScreen passing element 0.
        m_PreLoadList.RemoveAt(0);
        yield return 0;
    }



    /// <summary>
    /// CheckAnimState indexes m_LoadedMenuDict by the number right after calling this, so an
    /// implementation must add the created menu there under screenNo or that lookup throws
    /// KeyNotFoundException.
    /// </summary>
    protected abstract BaseMenu SetScreen(int screenNo);
    /// <summary>
    /// 画面情報更新
    /// </summary>
    protected bool CheckAnimState() {
        // Moves the transition by at most one step per call; returns false only when idle and true
        // in every other state, including the final one.
        bool ret = false;

        switch (m_AnimState) {
            // 何も無い状態なので、次の移行を受け付ける状態になる
            case eScreenAnimState.None:
                ret = false;
                break;
            // 次の遷移開始状態になり、次の画面の遷移準備を実施する
            case eScreenAnimState.NewScreenPreActionStart:
                // The state changes before PreActionStart is called, so a menu that calls
                // PreActionFinish immediately has its result kept rather than overwritten.
                m_AnimState = eScreenAnimState.NewScreenPreAction;
                if (!m_LoadedMenuDict.ContainsKey(m_TempNewScreenNo)) {
                    SetScreen(m_TempNewScreenNo);
                }
                BaseMenu preActionMenu = m_LoadedMenuDict[m_TempNewScreenNo];
                preActionMenu.PreActionStart(PreActionFinish);
                ret = true;
                break;
            // 次の画面の遷移準備中状態
            case eScreenAnimState.NewScreenPreAction:
                ret = true;
                break;
            // 次の画面の遷移準備完了
            // 現在表示している画面の退出アニメーション開始状態になる
            case eScreenAnimState.NewScreenPreActionEnd:
                // This state lasts a single frame, so the preparation result set by the callback
                // is seen before the old screen starts leaving.
                m_AnimState = eScreenAnimState.OldScreenOutStart;
                ret = true;
                break;
            // 現在表示している画面の退出アニメーション開始状態
            // 現在の画面の退出アニメーション中状態になる
            case eScreenAnimState.OldScreenOutStart:
                // Set before ScreenOut for the same reason: a synchronous CallbackScreenOut must
                // not be overwritten.
                m_AnimState = eScreenAnimState.OldScreenOut;
                BaseMenu oldMenu = m_CurrentMenu;
                oldMenu.ScreenOut(CallbackScreenOut);
                m_OldScreenNo = oldMenu.m_ScreenNo;
                BaseMenu newMenu = m_LoadedMenuDict[m_TempNewScreenNo];
                // The background for the incoming menu starts changing at the same time as the old
                // screen's out animation.
                SetBackGround( newMenu.m_BgType, true );
                ret = true;
                break;
            // 現在表示している画面の退出アニメーション中状態.
            case eScreenAnimState.OldScreenOut:
                ret = true;
                break;
            // 現在表示している画面の退出アニメーション終了状態になる
            case eScreenAnimState.OldScreenOutEnd:
                m_AnimState = eScreenAnimState.NewScreenInStart;
                BaseMenu lastMenu = m_CurrentMenu;
                // When the caller asked to hide the previous screen it is deactivated; otherwise
                // it stays active.
                if (m_isHidden) {
                    lastMenu.gameObject.SetActive(false);
                }
                ret = true;
                break;
            // 次の画面の表示アニメーション開始状態
            // 次の画面の表示アニメーション中状態になる
            case eScreenAnimState.NewScreenInStart:
                m_AnimState = eScreenAnimState.NewScreenIn;
                BaseMenu nextMenu = m_LoadedMenuDict[m_TempNewScreenNo];
                nextMenu.ScreenIn(CallbackScreenIn);
                nextMenu.gameObject.SetActive(true);
                // From here on GetCurrentMenu returns the incoming menu, even though its in
                // animation is still running.
                m_CurrentMenu = nextMenu;
                ret = true;
                break;
            // 次の画面の表示アニメーション中状態
            case eScreenAnimState.NewScreenIn:
                ret = true;
                break;
            // 次の画面の表示アニメーション終了状態
            case eScreenAnimState.NewScreenInEnd:
                // The state returns to None and the callback is cleared before it is invoked, so a
                // ChangePage made inside the callback keeps its own state and callback instead of
                // having them wiped.
                m_AnimState = eScreenAnimState.None;
                System.Action onPageChanged = mOnPageChanged;
                mOnPageChanged = null;
                if (onPageChanged != null) {
                    onPageChanged();
                }
                // If the callback started another ChangePage, m_CurrentMenu is still the menu just
                // shown, since ChangePage does not replace it.
                m_CurrentMenu.InitializeEnable();
                ret = true;
                break;
        }

        return ret;
    }

    //--------------------------------------------------
    // 画面遷移アニメーションコールバック
    //--------------------------------------------------

    private void PreActionFinish(bool success) {
        // A failed preparation cancels the transition: the old screen stays current and the stored
        // callback is not invoked.
        if (success) {
            m_AnimState = eScreenAnimState.NewScreenPreActionEnd;
        } else {
            m_AnimState = eScreenAnimState.None;
        }
    }


    /// <summary>
    /// Public so menus can call it when their out animation ends; it only moves the state, and
    /// CheckAnimState acts on it the next frame.
    /// </summary>
    public void CallbackScreenOut() {
        m_AnimState = eScreenAnimState.OldScreenOutEnd;
    }

    /// <summary>
    /// Counterpart called when the new screen's in animation ends.
    /// </summary>
    public void CallbackScreenIn() {
        m_AnimState = eScreenAnimState.NewScreenInEnd;
    }

    //--------------------------------------------------
    /// <summary>
    /// シーン破棄の準備 
    /// </summary>
    public virtual void ReadyNextScene() {
        // Does nothing when no menu is current.
        if (m_CurrentMenu != null) {
            m_CurrentMenu.ReadyNextScene();
        }
    }
    /// <summary>
    /// Keeps loaded screens whose numbers appear in preLoadList, flags and drops the others, and
    /// queues the remaining numbers for preloading. The caller's list is modified, since loaded
    /// numbers are removed from it. For loaded {1, 2} and list [2, 3], screen 1 is flagged and
    /// removed, 2 is taken out of the list, and 3 is queued.
    /// </summary>
    public void SetPreLoadScreen(List<int> preLoadList) {

        List<int> deleteTable = new List<int>();

        foreach (KeyValuePair<int, BaseMenu> data in m_LoadedMenuDict) {
            bool isExist = false;
            foreach (int subData in preLoadList) {
                if (data.Key == subData) {
                    isExist = true;
                    break;
                }
            }

            if (isExist) {
                // List.Remove drops only the first match, so a repeated number stays and is
                // queued; PreLoadScreen then skips it because it is already loaded.
                preLoadList.Remove(data.Key);
            } else {
                data.Value.SetDeleteFlg();
                deleteTable.Add(data.Key);
            }
        }

        m_PreLoadList.AddRange(preLoadList);

        // Entries are removed after the loop because a Dictionary cannot be changed while it is
        // being enumerated.
        foreach( int subData in deleteTable ) {
            m_LoadedMenuDict.Remove( subData );
        }
    }

    //--------------------------------------------------
    // 背景の変更
    //--------------------------------------------------
    /// <summary>
    /// 背景画像切り替え見出し
    /// </summary>
    /// <param name="_type">画像識別番号.</param>
    public void SetBackGround( eBgType _type, bool _isFade ) {

        // No sprite for this type means no change at all.
        if (m_BgSpriteList.Count == 0 || m_BgSpriteList.Count <= (int)_type) {
            return;
        }
        if (m_MainBg == null) {
            return;
        }
        // Requesting the background already shown does nothing, which also keeps repeated calls
        // from restarting a fade.
        if (m_MainBg.sprite == m_BgSpriteList[(int)_type]) {
            return;
        }

        Sprite sprite = m_BgSpriteList[(int)_type];

        // The instant path is taken when no fade is requested or no cross image is assigned.
        if ( !_isFade || m_CrossBg == null) {
            if( eBgType.Default == _type ) {
                //初期背景はメインを非表示にしておく
                m_MainBg.gameObject.SetActive( false );
            }else{
                m_MainBg.gameObject.SetActive(true);
                // The scale is reset to 1 before SetNativeSize so the size comes from the sprite
                // alone, then m_DispRate is applied; with m_DispRate 1.5, an image natively
                // 400x300 appears at 600x450.
                m_MainBg.transform.SetScale(1.0f);
                m_MainBg.sprite = sprite;
                m_MainBg.SetNativeSize();
                m_MainBg.transform.SetScale(m_DispRate);
            }
        } else {
            if( eBgType.Default == _type ) {
                // Fading to Default fades the main image out; MainBgFadeOutEnd then puts sprite 0
                // back.
                MenuBgFadeOut();
            } else {
                // 最初に表示する場合はフェード入場で
                if (m_MainBg.sprite == m_BgSpriteList[0]) {
                    MenuBgFadeIn(sprite);
                    return;
                }
                MenuBgCrossFade(sprite);
            }
        }
    }

    //--------------------------------------------------
    // 背景のフェード切り替え
    //--------------------------------------------------

    private void MenuBgFadeIn(Sprite _sprite) {
        // Shows the new sprite on the main image at once and tweens its alpha from 0 to 1 over 0.4
        // seconds; the cross image is hidden since it plays no part in this fade.
        m_MainBg.gameObject.SetActive(true);
        m_MainBg.transform.SetScale(1.0f);
        m_MainBg.sprite = _sprite;
        m_MainBg.SetNativeSize();
        m_MainBg.transform.SetScale(m_DispRate);
        m_CrossBg.gameObject.SetActive( false );

        Hashtable setValue;
        setValue = new Hashtable();
        setValue.Add("from", 0.0F);
        setValue.Add("to", 1.0F);
        setValue.Add("time", 0.4F);
        setValue.Add("isLocal", true);
        // iTween calls these by method name on this GameObject, so renaming MenuBgFadeInValue or
        // MainBgFadeInEnd breaks the fade without any compile error.
        setValue.Add("onupdate", "MenuBgFadeInValue");
        setValue.Add("oncomplete", "MainBgFadeInEnd");
        setValue.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.ValueTo(gameObject, setValue);
    }

    /// <summary>
    /// Writes each tweened value into the main image's alpha, leaving its colour channels
    /// unchanged.
    /// </summary>
    private void MenuBgFadeInValue(float alpha) {
        Color c = m_MainBg.color;
        c.a = alpha;
        m_MainBg.color = c;
    }

    //フェードイン終了時に走る処理
    private void MainBgFadeInEnd() {

    }

    /// <summary>
    /// Tweens the main image's alpha from 1 to 0 over 0.4 seconds; the image is activated first in
    /// case the instant Default path had hidden it.
    /// </summary>
    private void MenuBgFadeOut() {
        m_MainBg.gameObject.SetActive(true);
        m_CrossBg.gameObject.SetActive(false);

        Hashtable setValue;
        setValue = new Hashtable();
        setValue.Add("from", 1.0F);
        setValue.Add("to", 0.0F);
        setValue.Add("time", 0.4F);
        setValue.Add("isLocal", true);
        setValue.Add("onupdate", "MenuBgFadeOutValue");
        setValue.Add("oncomplete", "MainBgFadeOutEnd");
        setValue.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.ValueTo(gameObject, setValue);
    }
    private void MenuBgFadeOutValue(float alpha) {
        Color c = m_MainBg.color;
        c.a = alpha;
        m_MainBg.color = c;
    }

    //フェードアウト終了時に走る処理
    private void MainBgFadeOutEnd() {
        // The default sprite is set back so that later checks in SetBackGround treat the
        // background as the default one.
        m_MainBg.sprite = m_BgSpriteList[0];
    }

    /// <summary>
    /// Puts the new sprite on the cross image at full alpha, sized the same way as the main image,
    /// then tweens the main image's alpha from 1 to 0 over 0.4 seconds.
    /// </summary>
    private void MenuBgCrossFade(Sprite _sprite) {
        m_MainBg.gameObject.SetActive( true );
        m_CrossBg.gameObject.SetActive(true);

        m_CrossBg.transform.SetScale(1.0f);
        m_CrossBg.sprite = _sprite;
        m_CrossBg.SetNativeSize();
        m_CrossBg.transform.SetScale(m_DispRate);

        Color c = m_CrossBg.color;
        c.a = 1;
        m_CrossBg.color = c;

        Hashtable setValue;
        setValue = new Hashtable();
        setValue.Add("from", 1.0F);
        setValue.Add("to", 0.0F);
        setValue.Add("time", 0.4F);
        setValue.Add("isLocal", true);
        // Drives the main image's alpha through SetValue; the string must match that method's
        // name.
        setValue.Add("onupdate", "SetValue");
        setValue.Add("oncomplete", "CrossFadeEnd");
        setValue.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.ValueTo(gameObject, setValue);
    }

    private void SetValue(float alpha) {
        Color c = m_MainBg.color;
        c.a = alpha;
        m_MainBg.color = c;
    }

    /// <summary>
    /// When the fade ends, the main image takes over the cross image's sprite at full alpha and the
    /// cross image is hidden, so later SetBackGround calls compare against the new sprite.
    /// </summary>
    private void CrossFadeEnd() {
        m_MainBg.sprite = m_CrossBg.sprite;
        m_MainBg.SetNativeSize();
        Color c = m_MainBg.color;
        c.a = 1.0f;
        m_MainBg.color = c;
        m_CrossBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 新シーンに遷移する場合にフェードイン遷移加工をするか
    /// </summary>
    /// <param name="newSceneNo"></param>
    /// <returns></returns>
    public virtual bool IsAutoFadeIn(int newSceneNo) { return true; }

}
