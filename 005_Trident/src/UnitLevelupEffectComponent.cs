/*
 * Plays the result screen for one obtained unit: it fills in the unit's name, icon, attribute and
 * type, runs a level gauge, then shows a join, level-up or combined effect and waits for a tap.
 * Initialize stores the data and the finish callback, builds the icon resource and the three
 * effect objects once, and fills the display. A coroutine then waits 0.5 s, lowers the BGM and
 * starts the gauge. When the gauge reports it is done, NextCheck waits another 1.5 s, picks an
 * effect from the data's flags and, once that effect completes, shows the tap button and restores
 * the BGM. Tapping hides the button and calls the finish callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットガチャのコンポーネント処理.
/// </summary>
public class UnitLevelupEffectComponent : MonoBehaviour
{
    //走るまでの待ち時間.
    private static readonly float START_WAIT_TIME = 0.5f;
    //演出まで走る時間.
    private static readonly float LEVELUPJOIN_WAIT_TIME = 1.5f;

    #region シリアライズ.
    /// <summary>
    /// Serializable group of inspector references for one unit's display, exposed only through
    /// read-only properties.
    /// </summary>
    [System.Serializable]
    class GetUnit
    {
        //ユニットRoot.
        [SerializeField]
        private GameObject m_UnitRoot;

        //ユニットネーム.
        [SerializeField]
        private Text m_UnitName;

        //ユニット数.
        [SerializeField]
        private Text m_UnitCount;

        //ユニット数.
        [SerializeField]
        private Text m_UnitPopCount;

        //ユニットレベルgetter.
        [SerializeField]
        private GachaLevelupper m_UnitLevelBar;

        //ユニットの属性.
        [SerializeField]
        private UnityUI.AlphaSplitImage m_Element;

        //ユニットのタイプ.
        [SerializeField]
        private UnityUI.AlphaSplitImage m_TypeIcon;

        /// <summary>
        /// ユニットのルートプロパティ.
        /// </summary>
        public GameObject UnitRoot
        {
            get{ return m_UnitRoot; }
        }

        /// <summary>
        /// ユニットのネームプロパティ.
        /// </summary>
        public Text UnitName
        {
            get{ return m_UnitName; }
        }

        /// <summary>
        /// ユニット数プロパティ.
        /// </summary>
        public Text UnitCount
        {
            get{ return m_UnitCount; }
        }

        /// <summary>
        /// ユニット数プロパティ.
        /// </summary>
        public Text UnitPopCount
        {
            get{ return m_UnitPopCount; }
        }

        /// <summary>
        /// ユニットレベルプロパティ.
        /// </summary>
        public GachaLevelupper UnitLevelBar
        {
            get{ return m_UnitLevelBar; }
        }

        /// <summary>
        /// ユニット属性プロパティ.
        /// </summary>
        public UnityUI.AlphaSplitImage UnitElement
        {
            get{ return m_Element; }
        }

        /// <summary>
        /// ユニットのタイププロパティ.
        /// </summary>
        public UnityUI.AlphaSplitImage UnitTypeIcon
        {
            get{ return m_TypeIcon; }
        }
    }
    #endregion



    #region シリアライズ.
    /// <summary>
    /// ユニットアイコン.(シリアライズ).
    /// </summary>
    [SerializeField]
    private IconComponent m_Icon;

    /// <summary>
    /// アイテム表示物.(シリアライズ).
    /// </summary>
    [SerializeField]
    private UnitLevelupEffectComponent.GetUnit m_Unit;

    /// <summary>
    /// Image whose alpha is set through SetTapGuardAlpha.
    /// </summary>
    [SerializeField]
    private Image m_TapGuard;

    /// <summary>.
	/// タップボタン.(シリアライズ).
	/// </summary>
	[SerializeField]
    private TorokkoButton m_TapScreenButton;

    /// <summary>
	/// 強化ブリンク処理(シリアライズ).
	/// </summary>
	[SerializeField]
    private BlinkGraphic m_TapScreenButtonBlink;
    #endregion

    /// <summary>
    /// Canvas設定
    /// </summary>
    protected CanvasSetting m_CanvasSetting;

    /// <summary>
    /// 親のCanvas
    /// 再生時に作る
    /// </summary>
    private Canvas m_ParentCanvas;

    /// <summary>
    /// 親へのレイキャスター
    /// </summary>
    private GraphicRaycaster m_ParentGraphicRaycaster;

    /// <summary>
    /// データ格納変数.
    /// </summary>
    private GetUnitData m_GetUnitData;

    /// <summary>
    /// アイコンのリソース格納.
    /// </summary>
    private IconResource m_IconRes;

    /// <summary>
    /// ゲージ開始待ち.
    /// </summary>
    private WaitForSeconds m_LevelGaugeStartWait = new WaitForSeconds(START_WAIT_TIME);

    /// <summary>
    /// レベルアップ・仲間入り演出待ち.
    /// </summary>
    private WaitForSeconds m_LevelupJoinWait = new WaitForSeconds(LEVELUPJOIN_WAIT_TIME);

    /// <summary>
    /// 終了時コールバック.
    /// </summary>
    private System.Action m_FinishCallback;

    /// <summary>
    /// レベルアップエフェクト.
    /// </summary>
    private UnitEffectPowerUp m_LevelupEffect;

    /// <summary>
    /// 仲間入りエフェクト.
    /// </summary>
    private UnitEffectBirthShort m_JoinEffect;

    /// <summary>
    /// 仲間入り&レベルアップエフェクト.
    /// </summary>
    private UnitEffectJoinLevelup m_JoinLvupEffect;


    /// <summary>
    /// Canvas設定を初期化します
    /// </summary>
    public void InitializeCanvas()
    {
        // Must run before Start for the Popup-layer canvas to be added. It must also run before
        // NextCheck plays an effect, because effects are ordered one above this sorting order, so
        // order 1 gives 2.
        m_CanvasSetting = new CanvasSetting(
                                     SortingLayer.NameToID("Popup")
                                   , 1);
    }
    //--------------------------------------------------------
    // KeyEvent
    //--------------------------------------------------------
    void Start()
    {
        // CanvasSettingがあれば親Canvasを追加
        if (m_CanvasSetting != null)
        {
            // Without a setting, no Canvas is added and the object keeps drawing within its parent
            // canvas.
            AddCanvas(m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder);
        }
    }

    /// <summary>
    /// Releases the icon resource created in Initialize, if Initialize ever ran.
    /// </summary>
    private void OnDestroy()
    {
        if (m_IconRes != null)
        {
            m_IconRes.Release();
        }

        this.m_CanvasSetting = null;
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="_data"> データ取得.</param>
    /// <param name="_finishCallback"> 完了時.</param>
    public void Initialize(GetUnitData _data, System.Action _finishCallback)
    {
        //各種情報を格納.
        m_FinishCallback = _finishCallback;
        // Kept for OnLoaded and NextCheck, which read it after their waits and loads have
        // finished.
        m_GetUnitData = _data;

        //ボタンやエフェクトを非表示に。
        m_TapScreenButton.gameObject.SetActive(false);
        // The blink is restarted while the button stays hidden; it becomes visible only when a
        // NextCheck path shows it.
        m_TapScreenButtonBlink.Restart();

        //リソース取得.
        if(this.m_IconRes == null)
        {
            // Created only once, so calling Initialize again reuses the same resource; OnLoaded is
            // handed over as the callback that sets the icon up again.
            m_IconRes = new IconResource(1u,
                this, OnLoaded, gameObject);
        }

        //各種演出(レベルアップと仲間入り)をロード、書き込み、エフェクト class に格納.
        if (!m_LevelupEffect)
        {
            // Each effect is instantiated from Resources only while its field is empty. It is
            // parented without keeping its world position, so it takes this object's local layout,
            // and kept inactive until NextCheck needs it.
            m_LevelupEffect = Instantiate(Resources.Load<UnitEffectPowerUp>(
                    "ClientEffect/EffectPowerUp"));
            m_LevelupEffect.gameObject.transform.SetParent(gameObject.transform, false);
            m_LevelupEffect.gameObject.SetActive(false);
        }
        if (!m_JoinEffect)
        {
            m_JoinEffect = Instantiate(Resources.Load<UnitEffectBirthShort>(
                "ClientEffect/EffectBirthShort"));
            m_JoinEffect.gameObject.transform.SetParent(gameObject.transform, false);
            m_JoinEffect.gameObject.SetActive(false);
        }
        if (!m_JoinLvupEffect)
        {
            m_JoinLvupEffect = Instantiate(Resources.Load<UnitEffectJoinLevelup>(
                "ClientEffect/EffectJoinLvup"));
            m_JoinLvupEffect.gameObject.transform.SetParent(gameObject.transform, false);
            m_JoinLvupEffect.gameObject.SetActive(false);
        }

        //ユニット情報を設定.
        this.SetUnitDispData(m_GetUnitData, m_Unit, m_Icon);
    }

    public void SetTapGuardAlpha(float _value)
    {
        // Forwards the given alpha to the tap guard image.
        m_TapGuard.SetAlpha(_value);
    }

    /// <summary>
    /// parent canvas の追加
    /// _sortingLayer, _sortingOrderは親すので注意
    /// </summary>
    /// <param name="sortingLayer"></param>
    /// <param name="sortingOrder"></param>
    protected void AddCanvas(int sortingLayer, int sortingOrder)
    {
        // 親Canvasがあった場合は以降処理を行わない
        if (m_ParentCanvas != null)
        {
            // Prevents a second Canvas from being added when AddCanvas runs more than once.
            return;
        }

        m_ParentCanvas = gameObject.AddComponent<Canvas>();
        // overrideSorting makes this nested canvas use its own layer and order instead of its
        // parent's.
        m_ParentCanvas.overrideSorting = true;
        m_ParentCanvas.sortingLayerID  = sortingLayer;
        m_ParentCanvas.sortingOrder    = sortingOrder;

        if (m_ParentGraphicRaycaster == null)
        {
            // A Canvas needs a GraphicRaycaster for its UI, such as the tap button, to receive
            // pointer events.
            m_ParentGraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
        }
    }

    /// <summary>
    /// ダイアログやコマンドの各GETデータ(ユニットやアイテム.
    /// エフェクトを直す必要が有).
    /// </summary>
    /// <param name="_data"> データ格納.</param>
    /// <param name="_unit"> ユニットデータ.</param>
    /// <param name="_icon"> アイコンデータ</param>
    void SetUnitDispData(GetUnitData _data, GetUnit _unit, IconComponent _icon)
    {
        //マスターデータ取得.
        MasterUnit.MasterUnitData masterUnit = 
            MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(
            _data.unitId.ToString());
        //ユニットアイコン設定.
        _icon.InitUnitIcon_Type_None(masterUnit.iconName,
            masterUnit.atlasName, GetAtlas);

        //ユニックネームと属性/タイプアイコンを書き込み.
        _unit.UnitName.text = masterUnit.name;
        // Sprite names are built from two-digit codes; an attribute kind of 3 gives
        // icon_attribute_03.
        _unit.UnitElement.SetSprite("icon_attribute_"
            + masterUnit.attrKind.ToString("00"));
        _unit.UnitTypeIcon.SetSprite("icon_type_"
            + masterUnit.paramType.ToString("00"));

        //ユニット数を書き込み(include ui Effect).
        _unit.UnitCount.text = string.Format(TextGetter.Get("Common_Kakeru_Format"), _data.dropCount);
        // Both count labels show the same formatted drop count; the gauge set up next is given
        // UnitEffectFinish, which starts NextCheck when the gauge ends.
        _unit.UnitPopCount.text = string.Format(TextGetter.Get("Common_Kakeru_Format"), _data.dropCount);

        //レベルアップゲージのカウント処理.
        _unit.UnitLevelBar.Initialize(0, _data, true, UnitEffectFinish);

        //ゲージスタートの為のcoroutine.
        StartCoroutine(StartCalculate(_unit));
    }

    /// <summary>
    /// 開始時の処理.
    /// </summary>
    /// <param name="_unit"> ユニットデータを格納した
    /// class の場所.</param>
    IEnumerator StartCalculate(GetUnit _unit)
    {
        // Reuses the cached 0.5 s wait; the gauge is set up idle in SetUnitDispData and starts
        // counting only after this wait.
        yield return m_LevelGaugeStartWait;

        // Lowers the BGM while the gauge runs; every path in NextCheck fades it back to the
        // player's master BGM volume.
        SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));

        _unit.UnitLevelBar.SetCalculate(true);
    }

    /// <summary>
    /// 画面タップ時.
    /// </summary>
    public void OnClickTapScreen()
    {
        // Hides the button, then hands control back through the callback given to Initialize.
        m_TapScreenButton.gameObject.SetActive(false);

        m_FinishCallback();
    }

    /// <summary>
    /// アイコンのATLAS取得(遅延呼出).
    /// </summary>
    /// <param name="_atlasName"></param>
    /// <returns></returns>
    protected UnityUI.AlphaSplitAtlas GetAtlas(string _atlasName)
    {
        // Passed to the icon as a delegate, so atlases are loaded through m_IconRes only when the
        // icon asks for them.
        return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
    }

    /// <summary>
    /// アセットバンドルロード後処理.
    /// </summary>
    private void OnLoaded()
    {
        // Repeats the icon setup from SetUnitDispData with the same master entry, so the icon is
        // set up again once loading finishes.
        MasterUnit.MasterUnitData masterUnit =
            MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(
            m_GetUnitData.unitId.ToString());
        //ユニットアイコン設定.
        m_Icon.InitUnitIcon_Type_None(masterUnit.iconName,
            masterUnit.atlasName,
            GetAtlas);
    }
    
    /// <summary>
    /// ゲージ計算終了時
    /// </summary>
    private void UnitEffectFinish(ClientEffectCalcBase _effect)
    {
        // Called by the gauge when it finishes counting; the effect choice runs in a coroutine so
        // that it can wait first.
        StartCoroutine(NextCheck());
    }

    /// <summary>
    /// 仲間、レベルアップ分岐処理,
    /// 及び、ゲージ計算時のスキップの為の計算終了.
    /// </summary>
    IEnumerator NextCheck()
    {
        // Reuses the cached 1.5 s wait before any effect appears.
        yield return m_LevelupJoinWait;

        // New and leveled up gives the combined effect, new only gives the join effect, level-up
        // only gives the level-up effect, and neither shows the tap button right after the wait.
        if (m_GetUnitData.newFlag && m_GetUnitData.isLevelup)
        {
            //スキップの時の計算を無くす.
            m_GetUnitData.newGetEffectCalc = true;
            // Both flags are written on the stored data before the combined effect starts; the
            // single-effect branches each set just their own flag.
            m_GetUnitData.levelUpEffectCalc = true;

            //仲間演出 + level演出.
            m_JoinLvupEffect.gameObject.SetActive(true);
            // The combined effect gets the level range, and its completion delegate runs when the
            // effect ends.
            m_JoinLvupEffect.Startup((uint)m_GetUnitData.unitId,
                m_GetUnitData.beforeLevel,
                m_GetUnitData.afterLevel,
                delegate()
                {
                    // The effect object is deactivated, not destroyed, so the field still holds it
                    // and Initialize does not create it again.
                    m_JoinLvupEffect.gameObject.SetActive(false);
                    m_TapScreenButton.gameObject.SetActive(true);
                    // Fades the BGM back to the player's master BGM volume, undoing the lowering
                    // done in StartCalculate.
                    SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
                },
                m_CanvasSetting.SortingOrder + 1);
        }
        else if (m_GetUnitData.newFlag)
        {
            //スキップの時の計算を無くす.
            m_GetUnitData.newGetEffectCalc = true;

            //new演出.
            m_JoinEffect.gameObject.SetActive(true);
            // The join effect takes only the unit id, with the same completion steps as the other
            // branches.
            m_JoinEffect.Startup((uint)m_GetUnitData.unitId,
                delegate ()
                {
                    m_JoinEffect.gameObject.SetActive(false);
                    m_TapScreenButton.gameObject.SetActive(true);
                    SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
                },
                m_CanvasSetting.SortingOrder + 1);
        }
        else if (m_GetUnitData.isLevelup)
        {
            //スキップの時の計算を無くす.
            m_GetUnitData.levelUpEffectCalc = true;

            //レベルアップ演出.
            m_LevelupEffect.gameObject.SetActive(true);
            // The level-up effect gets the before and after levels, like the combined effect.
            m_LevelupEffect.Startup((uint)m_GetUnitData.unitId,
                m_GetUnitData.beforeLevel,
                m_GetUnitData.afterLevel,
                delegate()
                {
                    m_LevelupEffect.gameObject.SetActive(false);
                    m_TapScreenButton.gameObject.SetActive(true);
                    SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
                },
                m_CanvasSetting.SortingOrder + 1);
        }
        else
        {
            // With no effect to wait for, the button appears and the BGM is restored straight
            // after the wait.
            m_TapScreenButton.gameObject.SetActive(true);
            SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
        }
    }

    /// <summary>
    /// 外部からCanvasの設定を行います
    /// </summary>
    public class CanvasSetting
    {
        /// <summary>
        /// Holds a sorting layer ID and an order; both are fixed once the object is built.
        /// </summary>
        public CanvasSetting(int sortingLayer, int sortingOrder)
        {
            this.SortingLayer = sortingLayer;
            this.SortingOrder = sortingOrder;
        }
        public int SortingLayer { get; private set; }
        public int SortingOrder { get; private set; }
    }
}
