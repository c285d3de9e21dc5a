/*
 * Drives one member slot in a team list, showing the player's frame, name, ready status, unit
 * stats, command buttons and a 3D character model. SetData starts SetDataCoroutine, and only one
 * such coroutine runs at a time. The coroutine stores the member and picks frame sprites from the
 * ready kind. It then asks the grouping menu for the character model through a callback, fills the
 * unit stats and waits for that callback before showing the body. SetLoading changes which
 * sub-objects are visible and reruns SetData through Refresh with the stored values, while
 * OnUpdate plays an appeal clip on a timer and Release tears down the model and its controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class TeamMemberListItem : BaseListItem
{
    [Header("----- TeamMemberListItem -----------------")]
    [SerializeField] UnityUIAtlas m_Atlas;
    [SerializeField] UnityUIAtlas m_CommonAtlas;

    // === FrameObject ===
    [SerializeField] Transform m_Body;
    [SerializeField] AlphaSplitImage m_FrameTopBg;
    [SerializeField] AlphaSplitImage m_FrameTop;
    [SerializeField] AlphaSplitImage m_FrameButtom;
    [SerializeField] AlphaSplitImage m_FrameBodyCenter;
    [SerializeField] AlphaSplitImage m_FrameBodyLeft;
    [SerializeField] AlphaSplitImage m_FrameBodyRight;
    [SerializeField] Text m_PlayerNameTxt;
    [SerializeField] Text m_PlayerStatusTxt;
    [SerializeField] Transform m_RootUnit;
    [SerializeField] GameObject m_UnitBody;
    [SerializeField] GameObject m_SelectBody;
    [SerializeField] Text m_UnitNameTxt;
    [SerializeField] Text m_UnitLvTxt;
    [SerializeField] protected Image m_UnitType;
    [SerializeField] protected Image m_Element;
    [SerializeField] List<UnitCommandButtonMini> m_CommandButtonList;
    [SerializeField] ChatListItem m_ChatItem;
    [SerializeField] Image m_ChatBalloonBackground;
    [SerializeField] Image m_ChatBalloonArrow;
    [SerializeField] Transform m_Loading;
    [SerializeField] AlphaSplitImageAnimation m_LoadingAnim;
    [SerializeField] Text m_SelectStateUserName;
    [SerializeField] Text m_SelectStateBodyText;

    /// <summary>
    /// Member last passed to SetData; the No, UserId and UnitId getters return 0 while it is null.
    /// </summary>
    private TeamMemberData mData;   // プレイヤー情報

    // === Animation ===
    private GameObject                  m_CharaObj;
    private UVAnimController            m_UVAnimController;
    private AnimationController          mAnimCtrl;
    private List<AnimationState>        mAnimList = new List<AnimationState>();
    private Coroutine                   mShowChatMessageCoroutine;
    private Action<bool, TeamMemberData>  mOnClickItem;
    private bool                        m_IsStop;
    private AnimationData               mDefaultAnimation;
    private AppealEffect                mAppealEffect;
    /// <summary>
    /// Caches of the last shown type and attribute. They start at 0xFFFFFFFF, so the first fill
    /// always differs and sets the sprites; later fills reassign a sprite only when its value
    /// changes.
    /// </summary>
    private uint                        m_CacheType = 0xFFFFFFFF;
    private uint                        m_CacheElement = 0xFFFFFFFF;
    private bool                        mIsLeader;
    private const float ChatShowTime = 3.0f;
    private Coroutine                   mSetDataCoroutine;
    private BaseGroupingMenu            mInfoMenu;
    private float                       mIntervalAnim;
    /// <summary>
    /// Ready kind currently shown, compared against eReadyKind values; SetDataCoroutine reads the
    /// old value before overwriting it.
    /// </summary>
    public int                          m_ReadyKind;
    private ushort                      m_CacheLevel;
    /// <summary>
    /// Unit id of the member shown before the latest SetData, used to decide whether the model must
    /// be reloaded.
    /// </summary>
    private uint                        mPrevUnitId;
    private bool                        m_isTorokkoAnim;
    private bool                        mIsLoading;

    //--------------------------------------------------
    // ゲッター
    //--------------------------------------------------
    public GameObject CharObj { get { return m_CharaObj; } }
    public Transform RootUnit { get { return m_RootUnit; } }

    public bool IsTorokkoAnim {
        get { return m_isTorokkoAnim; }
        set { m_isTorokkoAnim = value; }
    }
    /// <summary>
    /// Member number from the data, or 0 with no data; SetDataCoroutine passes it minus one as the
    /// slot index to GetCharaModel.
    /// </summary>
    public byte No {
        get {
            if (mData == null) { return 0; }
            return mData.No;
        }
    }
    public TeamMemberData Data {
        get { return mData; }
    }
    public ulong UserId {
        get {
            if (mData == null) { return 0; }

            return mData.userId;
        }
    }
    public UInt32 UnitId
    {
        get {
            if (mData == null) { return 0; }
            return mData.UserUnitData.unitId;
        }
    }

    //--------------------------------------------------
    // コンポーネントライフサイクル
    //--------------------------------------------------
    protected override void OnStart()
    {
        m_SelectStateUserName.text = TextGetter.Get("Grouping_SelectName");;
        m_SelectStateBodyText.text = TextGetter.Get("Grouping_SelectBody");;
    }

    /// <summary>
    /// While loading, or while the torokko animation flag is set, neither the appeal timer nor the
    /// animation controller advances.
    /// </summary>
    protected override void OnUpdate()
    {
        if (mIsLoading) { return; }
        if (m_isTorokkoAnim) { return; }

        mIntervalAnim += TimeManager.deltaTime;
        // Every 5 seconds the timer resets and an appeal clip is tried; the random start offset
        // set in SetDataCoroutine staggers these tries between slots.
        if(mIntervalAnim >= 5.0f)
        {
            mIntervalAnim = 0.0f;
            // アピールアニメーションを探す
            if(mAnimList.Exists(anim => anim.name.StartsWith("appeal")))
            {
                if (mAnimCtrl.NowPlayingData == null || !mAnimCtrl.NowPlayingData.Anim.StartsWith("appeal"))
                {
                    var appealAnim = mAnimList.Find(a => a.name.StartsWith("appeal")).name;
                    var animData = new AnimationData(appealAnim, WrapMode.Once);
                    mAnimCtrl.Play(new AnimationData[] { animData });
                }
            }
        }

        // The controller is ticked only while it has something playing.
        if (mAnimCtrl != null && mAnimCtrl.NowPlayingData != null)
        {
            mAnimCtrl.Update();
        }
    }

    /// <summary>
    /// Destroying the item also destroys its character model and stops its effects.
    /// </summary>
    void OnDestroy()
    {
        Release();
    }

    //--------------------------------------------------
    // I/Oメソッド
    //--------------------------------------------------

    public void SetData(TeamMemberData data, int readyKind, bool isLeader, Action<bool, TeamMemberData> onClickItem, BaseGroupingMenu teamInfoMenu)
    {
        // The menu is stored even when the call is dropped below. While a previous
        // SetDataCoroutine is still running, a new call and its data are ignored. An inactive
        // object also returns early, because Unity cannot start a coroutine on an inactive
        // GameObject.
        mInfoMenu = teamInfoMenu;
        if (mSetDataCoroutine == null) {
            if (!gameObject.activeInHierarchy) { return; }
            mSetDataCoroutine = StartCoroutine(SetDataCoroutine(data, readyKind, isLeader, onClickItem));
        }
    }

    private IEnumerator SetDataCoroutine(TeamMemberData data, int readyKind, bool isLeader, Action<bool, TeamMemberData> onClickItem){
        // mPrevUnitId is captured from the old member before mData is replaced, and only when the
        // old ready kind was above ReadySelect; otherwise the earlier value is kept.
        if (m_ReadyKind > (int)eReadyKind.ReadySelect) {
            mPrevUnitId = mData == null ? 0 : mData.UserUnitData.unitId;
        }
        mData = data;

        m_ReadyKind = readyKind;

        mIsLeader = isLeader;

        mOnClickItem = onClickItem;

        // An empty slot (user id 0) or a member without unit data stops here, before any frame,
        // text or model is touched.
        if (mData.userId == 0) { yield break; }
        if (mData.UserUnitData == null){ yield break; }

        // The player's own manually played slot gets the Balloon1 chat sprites, and every other
        // slot gets Balloon2.
        var isMe = data.PlayKind == ePlayKind.Manual && data.userId == PlayerManager.Instance.myData.userId;
        m_ChatBalloonArrow.SetSprite(m_Atlas, (isMe) ? "Balloon1_2" : "Balloon2_2");
        m_ChatBalloonBackground.SetSprite(m_Atlas, (isMe) ? "Balloon1" : "Balloon2");

        // 前準備
        UInt32 uId = mData.UserUnitData.unitId;

        // Stays true unless a model load is started; the unit-loaded branch below waits on it.
        bool isModelLoaded = true;
        // モデルのロード
        if (m_CharaObj == null || mPrevUnitId != uId)
        {
            // A reload happens only when no model exists or the unit changed, and only for ready
            // kinds above ReadySelect; the old model and clip list are dropped first.
            // Random.Range(0, 10) on ints gives 0 to 9, so the appeal timer starts between 0 and
            // 4.5 s; a roll of 3 gives 1.5 s, and the first appeal try comes 3.5 s later.
            if (m_ReadyKind > (int)eReadyKind.ReadySelect) {
                // キャラクタは交換中バグ対策でオフセットをかける
                mIntervalAnim = UnityEngine.Random.Range(0, 10) * 0.5f;
                isModelLoaded = false;
                Release();
                mAnimList.Clear();

                // GetCharaModel delivers the model through this callback. isModelLoaded turns true
                // only at its end, and the wait loop further down polls for that.
                mInfoMenu.GetCharaModel(No - 1, uId, mData.UserUnitData.avatarNo, (id, obj) =>{
                    m_CharaObj = obj;
                    // The model is parented under m_RootUnit and turned 180 degrees about Y.
                    m_CharaObj.transform.AttachParent(m_RootUnit);
                    m_CharaObj.transform.SetRotY(180);

                    var anim = m_CharaObj.GetComponent<Animation>();

                    // アピールエフェクトを登録
                    var appealData = AppealEffectJSONData.GetEffectData(mData.UserUnitData.unitId, mData.UserUnitData.avatarNo);
                    if (appealData != null)
                    {
                        // The AppealEffect component is added to the model once; Release clears
                        // the reference, so the next model gets its own.
                        if (mAppealEffect == null)
                        {
                            mAppealEffect = m_CharaObj.AddComponent<AppealEffect>();
                        }
                        mAppealEffect.Initialize(anim, appealData);
                    }

                    // Automatic playback is turned off so that the AnimationController alone
                    // decides what plays.
                    anim.playAutomatically = false;
                    mAnimList.Clear();
                    foreach (AnimationState state in anim) { mAnimList.Add(state); }
                    string defAnimName = "idle";
                    // Falls back to a clip named "idel" when the model has no "idle" clip.
                    if (!mAnimList.Exists(a => a.name == defAnimName)) { defAnimName = "idel"; }
                    mDefaultAnimation = new AnimationData(defAnimName,WrapMode.Loop);
                    mDefaultAnimation.OnPlay = (an)=>{};
                    // The controller gets an empty permission table and ePermission.Any, and the
                    // Update right after it starts the looping default clip.
                    mAnimCtrl = new AnimationController(anim, mDefaultAnimation, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any);
                    mAnimCtrl.GetAnimationNameFunction = (an)=>{ return an.ToString(); };

                    mAnimCtrl.Update();

                    // Face
                    m_UVAnimController = m_CharaObj.GetComponent<UVAnimController>();
                    if(null != m_UVAnimController)
                    {
                        m_UVAnimController.ChangeFace(UVAnimController.eFaceType.Default, -1);
                    }

                    // A pause requested while the model was loading is applied to the new model
                    // here.
                    if (m_IsStop) {
                        PauseAnimation();
                    }

                    isModelLoaded = true;
                });
            }
        }

        // セットアップ
        bool isUnitLoaded = true;
        // While the player is still choosing (ReadySelect), the unit stats are not filled and the
        // coroutine does not wait for a model. ReadySelect and Ready use the dim frame; every
        // other kind uses the bright ready frame.
        if(m_ReadyKind == (int)eReadyKind.ReadySelect)
        {
            // 選んでます
            isUnitLoaded = false;
            m_FrameTopBg.SetSprite("info_titleBG_off");
            m_FrameTop.SetSprite("info_titleFrame_off");
            m_FrameButtom.SetSprite("info_bottomFrame_off");
            m_FrameBodyCenter.SetSprite("dot_443B42");
            m_FrameBodyLeft.SetSprite("dot_443B42");
            m_FrameBodyRight.SetSprite("dot_443B42");
            m_PlayerStatusTxt.text = "キャラ選択中";
            m_PlayerStatusTxt.color = new Color32(172,146,121,255);
        }
        else if(m_ReadyKind == (int)eReadyKind.Ready)
        {
            m_FrameTopBg.SetSprite("info_titleBG_off");
            m_FrameTop.SetSprite("info_titleFrame_off");
            m_FrameButtom.SetSprite("info_bottomFrame_off");
            m_FrameBodyCenter.SetSprite("dot_443B42");
            m_FrameBodyLeft.SetSprite("dot_443B42");
            m_FrameBodyRight.SetSprite("dot_443B42");
            m_PlayerStatusTxt.text = "準備中";
            m_PlayerStatusTxt.color = new Color32(172,146,121,255);
        }
        else
        {
            // 準備完了
            m_FrameTopBg.SetSprite("info_titleBG");
            m_FrameTop.SetSprite("info_titleFrame");
            m_FrameButtom.SetSprite("info_bottomFrame");
            m_FrameBodyCenter.SetSprite("dot_542A33");
            m_FrameBodyLeft.SetSprite("dot_542A33");
            m_FrameBodyRight.SetSprite("dot_542A33");
            m_PlayerStatusTxt.text = "準備完了";
            m_PlayerStatusTxt.color = new Color32(239,255,92,255);
        }

        m_PlayerNameTxt.text = mData.userName;
        // The leader's name is tinted pale yellow, and the others are white.
        m_PlayerNameTxt.color = (mIsLeader) ? new Color32(240,255,148,255) : new Color32(255,255,255,255);

        if (isUnitLoaded) {
            MasterUnit.MasterUnitData master = MasterUnit.Get(mData.UserUnitData.unitId.ToString());
            // ユニットの性能
            m_UnitNameTxt.text = master.name;
            // The level text is rebuilt only when the level differs from the cached one.
            if (m_CacheLevel != mData.UserUnitData.level) {
                m_CacheLevel = mData.UserUnitData.level;
                m_UnitLvTxt.text = string.Format(TextGetter.Get("Common_Lv_Format2"), m_CacheLevel);
            }
            if (m_CacheType != master.paramType) {
                m_CacheType = master.paramType;
                m_UnitType.sprite = m_CommonAtlas.GetSprite(string.Format("icon_type_{0}", m_CacheType.ToString("00")));
            }
            if (m_CacheElement != master.attrKind) {
                m_CacheElement = master.attrKind;
                m_Element.sprite = m_CommonAtlas.GetSprite(string.Format("icon_attribute_{0}", m_CacheElement.ToString("00")));
            }
            
            // 必殺技
            SetCommands(master);

            // Polls once per frame until the model callback sets isModelLoaded, so the body is
            // shown only after the model is attached.
            while (!isModelLoaded)
            {
                yield return null;
            }
        }
        // Clearing the handle lets the next SetData start a new coroutine.
        SetActive(true);
        mSetDataCoroutine = null;
    }

    /// <summary>
    /// Plays at once the first clip whose name starts with the given prefix; a prefix with no match
    /// does nothing.
    /// </summary>
    public void PlayAnimation(string _animationName, WrapMode _wrapMode, float _speedRate = 1.0f)
    {
        var anim = mAnimList.Exists(a => a.name.StartsWith(_animationName));
        if (anim)
        {
            var animName = mAnimList.Find(a => a.name.StartsWith(_animationName)).name;

            // The requested speed is set before PlayNow, and the previous master speed is restored
            // when the controller invokes the clip's OnPlay callback.
            var preSpeedRate = mAnimCtrl.MasterSpeedRate;
            mAnimCtrl.SetMasterSpeedRate(_speedRate);

            var animData = new AnimationData(animName, _wrapMode, null);
            animData.OnPlay = (played) =>
            {
                mAnimCtrl.SetMasterSpeedRate(preSpeedRate);
            };
            mAnimCtrl.PlayNow(animData);
        }
    }

    /// <summary>
    /// Stops and drops the animation controller, the appeal effects and the UV face controller,
    /// then destroys the model. Each step checks for null, so it can run with nothing loaded.
    /// </summary>
    private void Release()
    {
        if (mAnimCtrl != null)
        {
            mAnimCtrl.Stop();
            mAnimCtrl = null;
        }

        if (mAppealEffect != null)
        {
            mAppealEffect.StopAllCoroutines();
            mAppealEffect.StopAllEffects();
            mAppealEffect = null;
        }

        if(m_UVAnimController != null)
        {
            m_UVAnimController.enabled = false;
            m_UVAnimController = null;
        }

        // キャラモデルの破棄
        if( m_CharaObj != null )
        {
            ReleaseModel( m_CharaObj );
            m_CharaObj = null;
        }
    }

    private void ReleaseModel(GameObject _obj)
    {
        // Editor でシーン移動したときなど、改めてモデルを読み込んだとき、Material が Missing になってしまう Unity バグ対策
        // 比較的高頻度で出るのでここで Material を破棄しておく
        Renderer[] mesh = _obj.GetComponentsInChildren<Renderer>(true);
        // Passing true includes inactive children. Reading r.materials yields the renderer's own
        // material instances, and each one is destroyed before the model itself.
        if(mesh != null)
        {
            foreach(Renderer r in mesh)
            {
                foreach(Material mat in r.materials)
                {
                    UnityEngine.GameObject.DestroyImmediate(mat);
                }
            }
        }

        // このクローンのオブジェクトを消す（シーン遷移で自動で消されるとは思うが明示的に）
        GameObject.DestroyImmediate(_obj);
    }

    public void SetActive(bool active)
    {
        // Shows or hides only the body, not the whole item; ShowObject toggles the whole item.
        m_Body.gameObject.SetActive( active );
    }

    /// <summary>
    /// 全てのアピールエフェクトを終了する
    /// </summary>
    public void StopAllAppealEffect()
    {
        // Stops the effects but keeps the component and its reference, unlike Release.
        if(mAppealEffect != null)
        {
            mAppealEffect.StopAllCoroutines();
            mAppealEffect.StopAllEffects();
        }
    }

    //--------------------------------------------------
    // リスナーメソッド
    //--------------------------------------------------
    public override void OnClickItem()
    {
        // プレイヤ以外タッチ不可
        if ((int)eReadyKind.Ready > m_ReadyKind) {
            // Any kind below Ready returns here, before the sound or the callback.
            return;
        }

        // サウンド再生
        TorokkoSound.PlaySubmitSe();

        // The first argument is whether the kind is below Ready, and the member data is passed as
        // stored.
        if (mOnClickItem != null) {
            mOnClickItem((int)eReadyKind.Ready > m_ReadyKind, mData);
        }
    }

    //--------------------------------------------------
    // 独自メソッド
    //--------------------------------------------------
    public void SetLoading(int _readyKind)
    {
        // 初期化
        m_ReadyKind = _readyKind;
        // Loading shows an open recruiting slot with the unit, select and model areas hidden.
        // ReadySelect shows the selection body, while Ready and OK show the unit body and model.
        // Those three reload data through Refresh after storing the new kind.
        switch((eReadyKind)m_ReadyKind)
        {
            case eReadyKind.Loading:
            // m_Loading is optional and checked for null.
            if(m_Loading != null) { m_Loading.gameObject.SetActive(true); }
            m_PlayerNameTxt.text = "募集中";
            m_UnitNameTxt.text = string.Empty;
            m_UnitBody.gameObject.SetActive(false);
            m_SelectBody.gameObject.SetActive(false);
            m_RootUnit.gameObject.SetActive(false);
            m_PlayerStatusTxt.text = "参加待ち";
            m_PlayerStatusTxt.color = new Color32(239,255,92,255);
            break;

            case eReadyKind.ReadySelect:
            if(m_Loading != null) { m_Loading.gameObject.SetActive(true); }
            m_UnitBody.gameObject.SetActive(false);
            m_SelectBody.gameObject.SetActive(true);
            Refresh();
            m_RootUnit.gameObject.SetActive(false);
            break;

            case eReadyKind.Ready:
            case eReadyKind.OK:
            if(m_Loading != null) { m_Loading.gameObject.SetActive(false); }
            m_UnitBody.gameObject.SetActive(true);
            m_SelectBody.gameObject.SetActive(false);
            Refresh();
            m_RootUnit.gameObject.SetActive(true);
            break;

            default:
            break;
        }
    }

    //--------------------------------------------------
    // リフレッシュ
    //--------------------------------------------------
    private void Refresh()
    {
        // Reruns SetData with the values stored by the last call, so the item redraws for a new
        // ready kind; it is dropped if a SetData coroutine is still running.
        SetData(mData, m_ReadyKind, mIsLeader, mOnClickItem, mInfoMenu);
    }

    /// <summary>
    /// このアイテムの表示/非表示のみ変更
    /// </summary>
    public void ShowObject(bool _isShow)
    {
        // RootObject comes from BaseListItem, so this toggles the whole item rather than just the
        // body.
        RootObject.SetActive(_isShow);
    }

    //--------------------------------------------------
    // 内部メソッド
    //--------------------------------------------------
    /// <summary>
    /// 各技情報
    /// </summary>
    private void SetCommands(MasterUnit.MasterUnitData _md)
    {
        // Uses the same four-slot layout as SelectUnitDetail, with slots 0 and 1 normal and slots
        // 2 and 3 special, so m_CommandButtonList needs at least four buttons.
        List<UnitCommandButtonData> cList = new List<UnitCommandButtonData>();
        SetCommandsListData(_md, false, 0, ref cList);
        SetCommandsListData(_md, false, 1, ref cList);
        SetCommandsListData(_md, true, 2, ref cList);
        SetCommandsListData(_md, true, 3, ref cList);

        for (int i = 0, max = cList.Count; i < max; i++) {
            m_CommandButtonList[i].SetData(i, cList[i], false);
        }
    }
    private void SetCommandsListData(MasterUnit.MasterUnitData _md, bool _isSpecial, UInt32 _index, ref List<UnitCommandButtonData> _cList)
    {
        UnitCommandButtonData data = new UnitCommandButtonData();
        _cList.Add(data);
        UInt32 cId = _md.commandIdList[(int)_index];
        bool special = false;
        // Only the last-command slot carries the lock flag, which is true while the member's unit
        // level is below TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL.
        if(_index == TorokkoConst.LAST_COMMAND_INDEX)
        {
            special = mData.UserUnitData.level < TorokkoConst.UNLOCK_LAST_COMMAND_LEVEL ? true : false;
        }
        byte rarity = _md.rarity;
        data.Initialize(cId, _isSpecial, special, rarity);
    }

    /// <summary>
    /// チャット表示
    /// ※(5/1)未使用
    /// </summary>
    [Obsolete("この機能は古い機能であり削除予定です.使用しないでください.")]
    public void ShowChatMessage(ChatData chatData)
    {
        // A running message is cut off and hidden before the new one starts, so only one timer
        // runs at a time.
        if (mShowChatMessageCoroutine != null) {
            StopCoroutine(mShowChatMessageCoroutine);
            m_ChatItem.gameObject.SetActive(false);
        }
        mShowChatMessageCoroutine = StartCoroutine(ShowChatMessageCoroutine(chatData));
    }

    /// <summary>
    /// チャット表示
    /// ※(5/1)未使用
    /// </summary>
    [Obsolete("この機能は古い機能であり削除予定です.使用しないでください.")]
    private IEnumerator ShowChatMessageCoroutine(ChatData chatData)
    {
        m_ChatItem.gameObject.SetActive(true);
        m_ChatItem.SetData(chatData);

        float elapseTime = 0.0f;
        // Adds up TimeManager.deltaTime each frame until 3 seconds pass, then hides the bubble.
        while (elapseTime < ChatShowTime)
        {
            yield return null;
            elapseTime += TimeManager.deltaTime;
        }

        m_ChatItem.gameObject.SetActive(false);
    }

    //--------------------------------------------------
    // アニメーション制御
    //--------------------------------------------------
    public void ResumeAnimation()
    {
        // m_IsStop is remembered, so a model that finishes loading later starts paused or running
        // to match.
        m_IsStop = false;

        // 選んでます！矢印ぐるぐる
        if (m_LoadingAnim != null)
        {
            m_LoadingAnim.enabled = true;
        }

        // キャラアニメーション
        if (mAnimCtrl != null)
        {
            mAnimCtrl.SetMasterSpeedRate(1.0f);
        }

        // キャラUVスクロールアニメーション
        if (m_CharaObj != null && m_UVAnimController != null)
        {
            m_UVAnimController.SetSpeed(1.0f);
        }
    }

    public void PauseAnimation()
    {
        // Speed 0 freezes both the clip playback and the UV face scroll without stopping them;
        // ResumeAnimation sets both back to 1.
        m_IsStop = true;

        // 選んでます！矢印ぐるぐる
        if (m_LoadingAnim != null)
        {
            m_LoadingAnim.enabled = false;
        }

        // キャラアニメーション
        if (mAnimCtrl != null)
        {
            mAnimCtrl.SetMasterSpeedRate(0.0f);
        }

        // キャラUVスクロールアニメーション
        if ( m_CharaObj != null && m_UVAnimController != null )
        {
            m_UVAnimController.SetSpeed(0.0f);
        }
    }
}
