//==========================================================
/// ガチャエフェクトコンポーネント
/// [Memo] 複数枚のエフェクト分岐について
/// 　AnimatorOverrideController実装では別了装飾枚数のオーバーライドが必要になるため
/// 　枚数毎に処理(animation, shader)が違う＋オプション要素も大きく変化すること鑑み、
/// 　枚数毎にアニメーションを分けて対応する。
//==========================================================

using System;
using System.Collections;
using System.Collections.Generic;

using UnityUI;

using UnityEngine;
using UnityEngine.UI;

// ガチャエフェクトコンポーネント
public class GachaEffectComponent : MonoBehaviour
{
    // ↓↓ 【パック側アニメーション用】 ↓↓
	// 経験値ゲージ演出終了後の待機時間(秒)
	protected const float GAGE_ANIMATION_END_AFTER_TIME = 1.5f;    // 実データは 90.0f/60.0f
    /// <summary>
    /// Final value of the iconCount schedule: Set5UnitFirstPop sets it for two cards (2 -&gt; 0),
    /// and Set5UnitSecondPop sets it for three to five cards after their first step down.
    /// </summary>
    readonly int ICON_COUNT_0 = 0;   // 室内にあるカードの枚数

    // [Memo]ガチャエフェクトは枚数に応じてアニメーションが違う。
    // 　配置とパラメータ値をアニメーターにバインド、OnAnimStart()のタイミングで切り替える。
    [SerializeField] private Animator m_GachaAnim = null;                   // ガチャエフェクトアニメーター
    /// <summary>
    /// Animation events on this receiver are matched by clip name plus point name, and Start binds
    /// each pair to a handler here. The getter below exposes it to other code.
    /// </summary>
    [SerializeField] private AnimatorCallbackReceiver m_GachaAnimReceiver = null;    // ガチャエフェクトアニメーションイベントレシーバー
    /// <summary>
    /// Only used for pulls of two or more units. StartGachaAnimation hides it for a single unit,
    /// and ResumeGachaAnimation sets its playback speed.
    /// </summary>
    [SerializeField] private Animator m_ShuffleAnim = null;                   // シャッフルアニメーター
    [SerializeField] private AnimatorCallbackReceiver m_ShuffleAnimReceiver = null;    // シャッフルアニメーションイベントレシーバー
    /// <summary>
    /// SetUnitIcons indexes this list, m_ElementList and m_UnitTypeList by pickup position, so each
    /// needs at least as many entries as the pickup list. SetUnitParam also reuses entry 1 for the
    /// first acquired unit and entry 0 for the second.
    /// </summary>
    [SerializeField] private List<IconComponent> m_IconList = new List<IconComponent>();  // 室内に配置するアイコン
    [SerializeField] private List<AlphaSplitImage> m_ElementList = new List<AlphaSplitImage>();  // 属性アイコン
    [SerializeField] private List<AlphaSplitImage> m_UnitTypeList = new List<AlphaSplitImage>();  // ユニットタイプアイコン

    /// <summary>
    /// Result panels for the first two entries of the acquired-unit list. Entries past index 1 get
    /// no panel.
    /// </summary>
    [SerializeField] private GetUnit m_FirstUnit = null;
    [SerializeField] private GetUnit m_SecondUnit = null;

    /// <summary>
    /// Hidden when the effect starts. Shown by the last branch of NextCheck once every gauge effect
    /// has been handled, and hidden again by OnClickTapScreen.
    /// </summary>
    [SerializeField] private TorokkoButton m_TapScreenButton = null;
    [SerializeField] private BlinkGraphic m_TapScreenButtonBlink = null;

    /// <summary>
    /// Stored by SetUnitParam so NextCheckCoroutine can look up the unit data by the index that the
    /// level bar reports back.
    /// </summary>
    private List<GetUnitData> m_GetUnitList = null;

    // リソース情報
    private IconResource m_IconRes = null;

    // Action
    private Action m_FlickWaitCallback = null;
    private Action m_EffectFinishCallback = null;
    /// <summary>
    /// Invoked directly, with no null check, in the one-unit case of StartGachaAnimation, so
    /// Initialize must run before that call.
    /// </summary>
    private Action m_SoloStartCallback = null;
    /// <summary>
    /// These three are invoked directly from NextCheck, with no null check, so they must be set
    /// through Initialize before any level bar finishes.
    /// </summary>
    private Action<int, GetUnitData> m_LevelUpCallback = null;
    private Action<int, GetUnitData> m_NewGetCallback = null;
    private Action<int, GetUnitData> m_JoinLvupCallback = null;
    /// <summary>
    /// Invoked directly by OnClickTapScreen.
    /// </summary>
    private Action m_FinishCallback = null;

    // パックアップ演出枚数
    private int m_PickupUnitCount = 0;
    // シャッフルvoiceId
    private uint m_ShuffleSeId = 0;
    // 室内に表示されたハンターの数
    private int m_DisplaiedHunter = 0;
    // めくるSEを鳴らすフラグ
    private bool m_PlayTurnUpSeFlag = false;
    // めくる音ディレイカウンター
    private float m_TurnUpdelay = 0f;

    // ガチャ登場演出
    private readonly string UNIT_5_GACHA_START_NAME = "uef_gacha_animation_start_5_a";
    private readonly string UNIT_4_GACHA_START_NAME = "uef_gacha_animation_start_4_a";
    private readonly string UNIT_3_GACHA_START_NAME = "uef_gacha_animation_start_3_a";
    private readonly string UNIT_2_GACHA_START_NAME = "uef_gacha_animation_start_2_a";
    // ガチャ結果登場演出
    private readonly string UNIT_5_SHUFFLE_START_NAME = "shaffle_start_5_a";
    private readonly string UNIT_4_SHUFFLE_START_NAME = "shaffle_start_4_a";
    private readonly string UNIT_3_SHUFFLE_START_NAME = "shaffle_start_3_a";
    private readonly string UNIT_2_SHUFFLE_START_NAME = "shaffle_start_2_a";

    // 高速シャッフル演出
    private readonly string SHUFFLE_FAST_5_NAME = "shaffle_fast_5_a";
    private readonly string SHUFFLE_FAST_4_NAME = "shaffle_fast_4_a";
    private readonly string SHUFFLE_FAST_3_NAME = "shaffle_fast_3_a";
    private readonly string SHUFFLE_FAST_3_2_NAME = "shaffle_fast_3_2_a";
    private readonly string SHUFFLE_FAST_2_NAME = "shaffle_fast_2_a";

    // ユニットを選択（ユニットを終了し室内に戻るアニメーション）
    private readonly string COMMON_GACHA_SHUFFLE_NAME = "uef_gacha_animation_shuffle_a";  // 全枚同じアニメーション

    // 取得演出 開始
    private readonly string UNIT_2_GACHA_GET_NAME = "uef_gacha_animation_get_2_a";
    private readonly string UNIT_1_GACHA_GET_NAME = "uef_gacha_animation_get_1_a";

    // 終了演出
    private readonly string GACHA_END_2_NAME = "uef_gacha_animation_end_2_a";
    private readonly string GACHA_END_1_NAME = "uef_gacha_animation_end_1_a";

    // 定点(summonAnimationName)
    private readonly string POINT_UNIT_5_FLICK_WAIT_STOP = "FLICK_UNIT_5_WAIT_STOP"; // 1枚目反転待機位置
    private readonly string POINT_UNIT_4_FLICK_WAIT_STOP = "FLICK_UNIT_4_WAIT_STOP";
    private readonly string POINT_UNIT_3_FLICK_WAIT_STOP = "FLICK_UNIT_3_WAIT_STOP";
    private readonly string POINT_UNIT_2_FLICK_WAIT_STOP = "FLICK_UNIT_2_WAIT_STOP";
    /// <summary>
    /// Reaching either end point on its end clip calls OnFinishEffect.
    /// </summary>
    private readonly string POINT_EFFECT_END_1 = "EFFECT_END_1"; // 室内帰還後の演出終了
    private readonly string POINT_EFFECT_END_2 = "EFFECT_END_2"; // 室内帰還後の演出終了
    /// <summary>
    /// Paired with FIRST_SELECT_TIME and SECOND_SELECT_TIME in Start, and they trigger the two
    /// steps of the iconCount countdown.
    /// </summary>
    private readonly string POINT_EFFECT_FIRST_1_SELECT = "EFFECT_FIRST_1_SELECT"; // 1枚目シャッフル位置
    private readonly string POINT_EFFECT_FIRST_2_SELECT = "EFFECT_FIRST_2_SELECT"; // 1枚目シャッフル位置
    private readonly string POINT_EFFECT_SECOND_SELECT = "EFFECT_SECOND_SELECT"; // 2枚目シャッフル位置

    /// <summary>
    /// Integer animator parameter. ResumeGachaAnimation sets it on m_GachaAnim to the pickup count,
    /// and the pop handlers lower it on m_ShuffleAnim.
    /// </summary>
    private readonly string ICON_COUNT_PARAM = "iconCount";
    /// <summary>
    /// Countdown steps per pickup count: 5 -&gt; 4 -&gt; 0, 4 -&gt; 3 -&gt; 0, 3 -&gt; 2 -&gt; 0.
    /// </summary>
    private readonly int ICON_COUNT_4 = 4;   // 表示されたカードが減って行くスケジュール用(5->4)
    private readonly int ICON_COUNT_3 = 3;   // 表示されたカードが減って行くスケジュール用(4->3)
    private readonly int ICON_COUNT_2 = 2;   // 表示されたカードが減って行くスケジュール用(3->2)

    // 定数(summonFastAnimationName)
    private readonly string SHUFFLE_FAST_5_STOP = "SHUFFLE_FAST_5_STOP"; // 高速シャッフルストップ位置
    /// <summary>
    /// Each time one of these stop points fires on its fast-shuffle clip, StopShuffleSe runs once.
    /// </summary>
    private readonly string SHUFFLE_FAST_4_STOP = "SHUFFLE_FAST_4_STOP"; // 高速シャッフルストップ位置
    private readonly string SHUFFLE_FAST_3_STOP = "SHUFFLE_FAST_3_STOP"; // 高速シャッフルストップ位置
    private readonly string SHUFFLE_FAST_3_2_STOP = "SHUFFLE_FAST_3_2_STOP"; // 高速シャッフルストップ位置
    private readonly string SHUFFLE_FAST_2_STOP = "SHUFFLE_FAST_2_STOP"; // 高速シャッフルストップ位置

    // 定数(summonFastAnimationName)
    private readonly string SHUFFLE_START_5_STOP = "SHUFFLE_START_5_STOP"; // シャッフル再開ストップ位置
    /// <summary>
    /// These points on the shuffle start clips call PlayTurnUpSe, which starts the repeating
    /// turn-up sound.
    /// </summary>
    private readonly string SHUFFLE_START_4_STOP = "SHUFFLE_START_4_STOP"; // シャッフル再開ストップ位置
    private readonly string SHUFFLE_START_3_STOP = "SHUFFLE_START_3_STOP"; // シャッフル再開ストップ位置
    private readonly string SHUFFLE_START_2_STOP = "SHUFFLE_START_2_STOP"; // シャッフル再開ストップ位置

    // 定数(カードをめくるSE)
    private readonly float TURNUP_SE_DELAY = 1.3f;
    /// <summary>
    /// These three values are passed as the delay argument of SoundManager.PlaySE, so the sound
    /// starts that many seconds after the call.
    /// </summary>
    private readonly float PICKUPCARDSET_SE_DELAY = 1.5f;
    private readonly float FIRST_GETHUNTER_SE_DELAY = 2.5f;
    private readonly float SECOND_GETHUNTER_SE_DELAY = 5f;

    // BGMを下げる係数
    private readonly float BGM_FADE_MAGNIFICATION = 0.5f;

    // ガチャ演出終了時判定用カウント
	private readonly int SHUFFLE_STOP_COUNT_5 = 9; // 表示されるハンター数
	/// <summary>
	/// StopShuffleSe compares its event counter against these values. For five cards it counts nine
	/// stop events (0 -&gt; 9), and the tenth event stops the looping shuffle sound and resets the
	/// counter.
	/// </summary>
	private readonly int SHUFFLE_STOP_COUNT_4 = 10; // 表示されるハンター数
	private readonly int SHUFFLE_STOP_COUNT_3 = 13; // 表示されるハンター数
    private readonly int SHUFFLE_STOP_COUNT_2 = 6; // 表示されるハンター数

    /// <summary>
    /// Serializable group of UI references for one acquired-unit result panel, exposed through
    /// read-only properties.
    /// </summary>
    [Serializable]
    private class GetUnit
    {
        [SerializeField] private GameObject m_UnitRoot = null;
        [SerializeField] private Text m_UnitName = null;
        [SerializeField] private Text m_UnitCount = null;
        [SerializeField] private Text m_UnitPopCount = null;
        [SerializeField] private GachaLevelupper m_UnitLevelBar = null;
        [SerializeField] private AlphaSplitImage m_Element = null;
        [SerializeField] private AlphaSplitImage m_TypeIcon = null;

        public GameObject UnitRoot { get { return m_UnitRoot; } }
        public Text UnitName { get { return m_UnitName; } }
        public Text UnitCount { get { return m_UnitCount; } }
        public Text UnitPopCount { get { return m_UnitPopCount; } }
        public GachaLevelupper UnitLevelBar { get { return m_UnitLevelBar; } }
        public AlphaSplitImage UnitElement { get { return m_Element; } }
        public AlphaSplitImage UnitTypeIcon { get { return m_TypeIcon; } }
    }

    // プロパティ
    // ガチャシアタートップ系
    public Animator GachaAnim { get { return m_GachaAnim; } }
    public AnimatorCallbackReceiver GachaAnimReceiver { get { return m_GachaAnimReceiver; } }
    public Animator ShuffleAnim { get { return m_ShuffleAnim; } }
    public AnimatorCallbackReceiver ShuffleAnimReceiver { get { return m_ShuffleAnimReceiver; } }

    /// <summary>
    /// Binds animation points to handlers. FIRST_SELECT_TIME and SECOND_SELECT_TIME are instance
    /// readonly fields, so they are already set when Start runs, even though they are declared
    /// further down.
    /// </summary>
    private void Start()
    {
        // コールバック追加
        // 登場演出終了
        m_GachaAnimReceiver.AddCallback(UNIT_5_GACHA_START_NAME, POINT_UNIT_5_FLICK_WAIT_STOP, OnFlickWait);
        m_GachaAnimReceiver.AddCallback(UNIT_4_GACHA_START_NAME, POINT_UNIT_4_FLICK_WAIT_STOP, OnFlickWait);
        m_GachaAnimReceiver.AddCallback(UNIT_3_GACHA_START_NAME, POINT_UNIT_3_FLICK_WAIT_STOP, OnFlickWait);
        m_GachaAnimReceiver.AddCallback(UNIT_2_GACHA_START_NAME, POINT_UNIT_2_FLICK_WAIT_STOP, OnFlickWait);
        // 終了
        m_GachaAnimReceiver.AddCallback(GACHA_END_2_NAME, POINT_EFFECT_END_2, OnFinishEffect);
        m_GachaAnimReceiver.AddCallback(GACHA_END_1_NAME, POINT_EFFECT_END_1, OnFinishEffect);
        // ユニット飛んで来るタイミング
        m_GachaAnimReceiver.AddCallback(UNIT_2_GACHA_GET_NAME, POINT_EFFECT_FIRST_2_SELECT, FIRST_SELECT_TIME, Set5UnitFirstPop);
        // One common shuffle clip carries both select points, so both pop steps come from the same
        // clip, at about 2.03s and 4.78s.
        m_GachaAnimReceiver.AddCallback(COMMON_GACHA_SHUFFLE_NAME, POINT_EFFECT_FIRST_1_SELECT, FIRST_SELECT_TIME, Set5UnitFirstPop);
        m_GachaAnimReceiver.AddCallback(COMMON_GACHA_SHUFFLE_NAME, POINT_EFFECT_SECOND_SELECT, SECOND_SELECT_TIME, Set5UnitSecondPop);

        // ↓↓ 【ユニット側アニメーション用】 ↓↓
        m_ShuffleAnimReceiver.AddCallback(SHUFFLE_FAST_5_NAME, SHUFFLE_FAST_5_STOP, StopShuffleSe);
        m_ShuffleAnimReceiver.AddCallback(SHUFFLE_FAST_4_NAME, SHUFFLE_FAST_4_STOP, StopShuffleSe);
        m_ShuffleAnimReceiver.AddCallback(SHUFFLE_FAST_3_NAME, SHUFFLE_FAST_3_STOP, StopShuffleSe);
        m_ShuffleAnimReceiver.AddCallback(SHUFFLE_FAST_3_2_NAME, SHUFFLE_FAST_3_2_STOP, StopShuffleSe);
        m_ShuffleAnimReceiver.AddCallback(SHUFFLE_FAST_2_NAME, SHUFFLE_FAST_2_STOP, StopShuffleSe);
        m_ShuffleAnimReceiver.AddCallback(UNIT_5_SHUFFLE_START_NAME, SHUFFLE_START_5_STOP, PlayTurnUpSe);
        m_ShuffleAnimReceiver.AddCallback(UNIT_4_SHUFFLE_START_NAME, SHUFFLE_START_4_STOP, PlayTurnUpSe);
        m_ShuffleAnimReceiver.AddCallback(UNIT_3_SHUFFLE_START_NAME, SHUFFLE_START_3_STOP, PlayTurnUpSe);
        m_ShuffleAnimReceiver.AddCallback(UNIT_3_SHUFFLE_START_NAME, SHUFFLE_START_3_STOP, PlayTurnUpSe);
        m_ShuffleAnimReceiver.AddCallback(UNIT_2_SHUFFLE_START_NAME, SHUFFLE_START_2_STOP, PlayTurnUpSe);
    }

    /// <summary>
    /// While m_PlayTurnUpSeFlag is set, the turn-up sound repeats each time at least 1.3s has built
    /// up. At 60 fps that is about every 78 frames. The counter goes back to 0 rather than
    /// subtracting, so any time past 1.3s is dropped.
    /// </summary>
    private void Update()
    {
        if (m_PlayTurnUpSeFlag == true)
        {
            m_TurnUpdelay += Time.deltaTime;

            if (m_TurnUpdelay >= TURNUP_SE_DELAY)
            {
                // めくるSE再生
                SoundManager.PlaySE(SoundConst.GachaCardTurnUp);
                m_TurnUpdelay = 0f;
            }
        }
    }

    // 初期化
    public void Initialize(
        Action _flickWaitCallback,
        Action _effectFinishCallback,
        Action _soloStartCallback,
        Action<int, GetUnitData> _levelupCallback,
        Action<int, GetUnitData> _newGetCallback,
        Action<int, GetUnitData> _JoinLvupCallback,
        Action _finishCallback
    )
    {
        // Only stores the callbacks. It must be called before the effect starts, because several
        // of them are invoked without null checks.
        m_FlickWaitCallback = _flickWaitCallback;
        m_EffectFinishCallback = _effectFinishCallback;
        m_SoloStartCallback = _soloStartCallback;
        m_LevelUpCallback = _levelupCallback;
        m_NewGetCallback = _newGetCallback;
        m_JoinLvupCallback = _JoinLvupCallback;
        m_FinishCallback = _finishCallback;
    }

    /// <summary>
    /// 新ガチャ 開始
    /// </summary>
    /// <param name="_count">入手ユニット数</param>
    public void StartGachaAnimation(int _count)
    {
        // BGM 変更
        SoundManager.StopBGM(false);
        // Switches to the gacha BGM after stopping the current track.
        TorokkoSound.PlayBgm(eBgmType.Gacha);

        m_TapScreenButton.gameObject.SetActive(false);
        // Hides the tap prompt and restarts its blink, so a repeated pull starts in the same
        // state.
        m_TapScreenButtonBlink.Restart();
        // Later calls branch on this count: ResumeGachaAnimation, the pop handlers and
        // StopShuffleSe.
        m_PickupUnitCount = _count;

        string start_anim_name = string.Empty;
        string shuffle_anim_name = string.Empty;
        // Counts 2 to 5 pick matching start and shuffle clips. For 1, the single-get clip plays
        // and the shuffle animator is hidden. Any other count leaves both names empty, so no clip
        // plays, but the sounds below still play.
        switch (_count)
        {
            case 5:
                start_anim_name = UNIT_5_GACHA_START_NAME;
                shuffle_anim_name = UNIT_5_SHUFFLE_START_NAME;
                m_ShuffleAnim.gameObject.SetActive(true);
                break;
            case 4:
                start_anim_name = UNIT_4_GACHA_START_NAME;
                shuffle_anim_name = UNIT_4_SHUFFLE_START_NAME;
                m_ShuffleAnim.gameObject.SetActive(true);
                break;
            case 3:
                start_anim_name = UNIT_3_GACHA_START_NAME;
                shuffle_anim_name = UNIT_3_SHUFFLE_START_NAME;
                m_ShuffleAnim.gameObject.SetActive(true);
                break;
            case 2:
                start_anim_name = UNIT_2_GACHA_START_NAME;
                shuffle_anim_name = UNIT_2_SHUFFLE_START_NAME;
                m_ShuffleAnim.gameObject.SetActive(true);
                break;
            case 1:
                // Notifies the caller before the single-unit clip starts.
                m_SoloStartCallback();
                start_anim_name = UNIT_1_GACHA_GET_NAME;
                m_ShuffleAnim.gameObject.SetActive(false);
                break;
            default:
                break;
        }

        if (string.IsNullOrEmpty(start_anim_name) == false)
        {
            //setがとれて、アニメーターが動き出す。
            m_GachaAnim.Play(start_anim_name, 0);
        }

        if(string.IsNullOrEmpty(shuffle_anim_name) == false)
        {
            m_ShuffleAnim.Play(shuffle_anim_name, 0);
        }

        // ピックアップカード登場SE
        SoundManager.PlaySE(SoundConst.GachaPickupAppear);

        // Counts of 1 or less, including 0, schedule the get sound 2.5s later. Counts of 2 or more
        // schedule the card-set sound 1.5s later instead.
        if (m_PickupUnitCount <= 1)
        {
            SoundManager.PlaySE(SoundConst.GachaGetHunter, 1f, false, FIRST_GETHUNTER_SE_DELAY);
        }
        if (m_PickupUnitCount >= 2)
        {
            SoundManager.PlaySE(SoundConst.GachaPickupCardSet, 1f, false, PICKUPCARDSET_SE_DELAY);

        }

        // Returns the shuffle speed to normal, because ResumeGachaAnimation may have changed it on
        // a previous pull.
        m_ShuffleAnim.speed = 1f;
    }

    /// <summary>
    /// 新ガチャ 再開
    /// </summary>
    /// <param name="_list">入手ユニットリスト</param>
    /// <param name="_speed">シャッフルアニメーション速度</param>
    public void ResumeGachaAnimation(List<GetUnitData> _list, float _speed)
    {
        // Stops the turn-up repeat that PlayTurnUpSe started in Update, and clears its timer.
        m_PlayTurnUpSeFlag = false;
        m_TurnUpdelay = 0f;

        string fast_shuffle_anim_name = string.Empty;

        // ハンター枚数に応じた高速シャッフル登場演出分岐
        switch (m_PickupUnitCount)
        {
            // Each count selects its fast-shuffle clip. A single unit has none, so for that case
            // only the unit data and the speed are updated.
            case 5:
                fast_shuffle_anim_name = SHUFFLE_FAST_5_NAME;
                break;
            case 4:
                fast_shuffle_anim_name = SHUFFLE_FAST_4_NAME;
                break;
            case 3:
                fast_shuffle_anim_name = SHUFFLE_FAST_3_NAME;
                break;
            case 2:
                fast_shuffle_anim_name = SHUFFLE_FAST_2_NAME;
                break;
            case 1:
                // 一枚の時は高速シャッフルはない
                break;
            default:
                break;
        }

        // セット情報更新
        SetUnitParam(_list);

        // アニメーションパラメータ更新
        m_GachaAnim.SetInteger(ICON_COUNT_PARAM, m_PickupUnitCount);

        // シャッフルアニメーション再開
        if( string.IsNullOrEmpty(fast_shuffle_anim_name) == false )
        {
           // The shuffle sound loops, so its id is kept for StopShuffleSe to stop later.
           m_ShuffleSeId = SoundManager.PlaySE(SoundConst.GachaCardShuffle, 1f, true);

            SoundManager.PlaySE(SoundConst.GachaGetHunter, 1f, false, FIRST_GETHUNTER_SE_DELAY);

            // With three or more cards a second get sound follows at 5s, after the first at 2.5s.
            if (m_PickupUnitCount >= 3)
            {
                SoundManager.PlaySE(SoundConst.GachaGetHunter, 1f, false, SECOND_GETHUNTER_SE_DELAY);   // 2人目のハンター取得SE
            }
            m_ShuffleAnim.Play(fast_shuffle_anim_name, 0);
        }

        // Applied even when no fast clip was chosen.
        m_ShuffleAnim.speed = _speed;
    }

    /// <summary>
    /// Fills the in-room icons from the pickup list. A zero id marks an empty slot, which gets a
    /// blank icon and hidden element and type badges. This also stores the icon resource that
    /// GetAtlas reads.
    /// </summary>
    public void SetUnitIcons(IconResource _res, GachaData _data)
    {
        //ガシャデータからユニットアイコン作成
        m_IconRes = _res;

        //　アイコンオンオフ＋情報入れる
        m_FirstUnit.UnitRoot.gameObject.SetActive(true);
        // Both result panels are switched on here, and SetUnitParam later hides any that have no
        // unit.
        m_SecondUnit.UnitRoot.gameObject.SetActive(true);

        for (int i = 0; i < _data.m_PickupList.Count; i++)
        {
            if (_data.m_PickupList[i] != 0)
            {
                // Master data is looked up by the unit id converted to a string.
                MasterUnit.MasterUnitData unitMasterData = MasterUnit.Get(_data.m_PickupList[i].ToString());
                m_IconList[i].InitUnitIcon_Type_None(unitMasterData.iconName, unitMasterData.atlasName, GetAtlas);

                // Calls SetActive only when the state actually changes.
                if (m_ElementList[i].gameObject.activeSelf == false)
                {
                    m_ElementList[i].gameObject.SetActive(true);
                }

                // The attribute number is padded to two digits, so attrKind 3 gives
                // "icon_attribute_03". Type icons follow the same pattern.
                m_ElementList[i].SetSprite("icon_attribute_" + unitMasterData.attrKind.ToString("00"));

                if (m_UnitTypeList[i].gameObject.activeSelf == false)
                {
                    m_UnitTypeList[i].gameObject.SetActive(true);
                }

                m_UnitTypeList[i].SetSprite("icon_type_" + unitMasterData.paramType.ToString("00"));

            }
            else
            {
                // An empty slot clears the icon by passing null names.
                m_IconList[i].InitUnitIcon_Type_None(null, null, GetAtlas);
                if (m_ElementList[i].gameObject.activeSelf == true)
                {
                    m_ElementList[i].gameObject.SetActive(false);
                }

                if (m_UnitTypeList[i].gameObject.activeSelf == true)
                {
                    m_UnitTypeList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows one result panel for each of the first two acquired units. An empty list leaves both
    /// hidden, and one entry shows only the first panel.
    /// </summary>
    public void SetUnitParam(List<GetUnitData> _list)
    {
        // Kept for NextCheckCoroutine.
        m_GetUnitList = _list;

        int index = 0;

        // Both panels are hidden first, so panels from an earlier, longer list do not stay
        // visible.
        m_FirstUnit.UnitRoot.gameObject.SetActive(false);
        m_SecondUnit.UnitRoot.gameObject.SetActive(false);

        if (_list.Count >= index + 1)
        {
            m_FirstUnit.UnitRoot.gameObject.SetActive(true);
            // The first unit uses icon slot 1 and the second uses slot 0.
            SetUnitDispData(index, _list[index], m_FirstUnit, m_IconList[1]);
        }
        ++index;

        if (_list.Count >= index + 1)
        {
            m_SecondUnit.UnitRoot.gameObject.SetActive(true);
            SetUnitDispData(index, _list[index], m_SecondUnit, m_IconList[0]);
        }
    }

    // GetUnitをもらってDisplayDataに代入
    private void SetUnitDispData(
        int _index,
        GetUnitData _data,
        GetUnit _unit,
        IconComponent _icon
    )
    {
        // リソースから情報取得
        MasterUnit.MasterUnitData unitMasterData = MasterUnit.Get(_data.unitId.ToString());
        // The icon loads its atlas through GetAtlas, which depends on the resource stored by
        // SetUnitIcons.
        _icon.InitUnitIcon_Type_None(unitMasterData.iconName, unitMasterData.atlasName, GetAtlas);
        _unit.UnitName.text = unitMasterData.name;
        _unit.UnitElement.SetSprite("icon_attribute_" + unitMasterData.attrKind.ToString("00"));
        _unit.UnitTypeIcon.SetSprite("icon_type_" + unitMasterData.paramType.ToString("00"));

        // Both texts get the same value: the drop count put into the format string found by that
        // text key.
        _unit.UnitCount.text = string.Format(TextGetter.Get("Common_Kakeru_Format"), _data.dropCount);
        _unit.UnitPopCount.text = string.Format(TextGetter.Get("Common_Kakeru_Format"), _data.dropCount);
        // The level bar receives the panel index and calls UnitEffectFinish when it finishes,
        // which leads to NextCheck for that index.
        _unit.UnitLevelBar.Initialize(_index, _data, true, UnitEffectFinish);
    }

    // 経験値ゲージ演出開始
    public void StartFirstUnitLvBarAnimation()
    {
        // The gauge starts only if SetUnitParam showed this panel. The BGM fade below runs either
        // way, at half the usual level.
        if (m_FirstUnit.UnitRoot.gameObject.activeSelf == true)
        {
            m_FirstUnit.UnitLevelBar.SetCalculate(true);
        }

        // BGMを下げる
        SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(BGM_FADE_MAGNIFICATION));
    }

    // 経験値ゲージ演出開始
    public void StartSecondUnitLvBarAnimation()
    {
        // Started from NextCheck once the first unit's effects are done and this panel is visible.
        if (m_SecondUnit.UnitRoot.gameObject.activeSelf == true)
        {
            m_SecondUnit.UnitLevelBar.SetCalculate(true);
        }
    }

    // Tap Screen かアニメタップで終了
    public void OnClickTapScreen()
    {
        // Hides the prompt and passes control to the finish callback.
        m_TapScreenButton.gameObject.SetActive(false);
        m_FinishCallback();
    }

    // コールバック
    // 反転ウェイト
    private void OnFlickWait()
    {
        // Runs at the flick-wait point of each start clip, and notifies the caller only if a
        // callback was set.
        if (m_FlickWaitCallback != null)
        {
            m_FlickWaitCallback();
        }
    }

    // 最終演出開始
    private void OnFinishEffect()
    {
        // Runs at the end point of either end clip.
        if (m_EffectFinishCallback != null)
        {        // 念のため
            m_EffectFinishCallback();
        }
    }

    // 室内イン演出一枚目
    private readonly float FIRST_SELECT_TIME = 2.0333333f;
    /// <summary>
    /// Lowers iconCount by one step on the shuffle animator. For example, with 5 cards it becomes
    /// 4. Two cards go straight to 0, and one card is left unchanged.
    /// </summary>
    public void Set5UnitFirstPop()
    {
        switch (m_PickupUnitCount)
        {
            case 5:
                m_ShuffleAnim.SetInteger(ICON_COUNT_PARAM, ICON_COUNT_4);
                break;
            case 4:
                m_ShuffleAnim.SetInteger(ICON_COUNT_PARAM, ICON_COUNT_3);
                break;
            case 3:
                m_ShuffleAnim.SetInteger(ICON_COUNT_PARAM, ICON_COUNT_2);
                break;
            case 2:
                m_ShuffleAnim.SetInteger(ICON_COUNT_PARAM, ICON_COUNT_0);
                break;
            case 1:
            default:
                break;
        }
    }

    // 室内イン演出二枚目
    private readonly float SECOND_SELECT_TIME = 4.7833333f;
    /// <summary>
    /// Finishes the countdown for three to five cards by setting iconCount to 0. Two cards already
    /// reached 0 in the first step.
    /// </summary>
    public void Set5UnitSecondPop()
    {
        switch (m_PickupUnitCount)
        {
            case 3:
            case 4:
            case 5:
                m_ShuffleAnim.SetInteger(ICON_COUNT_PARAM, ICON_COUNT_0);  // 0枚表示
                break;
            case 1:
            case 2:
            default:
                break;
        }
    }

    // シャッフルSE停止
    private void StopShuffleSe()
    {
        // Counts the fast-shuffle stop events and stops the looping shuffle sound once the count
        // for this pickup size is reached. For two cards, events 1 to 6 raise the counter to 6 and
        // the seventh stops the sound. The counter goes back to 0 only on that stop.
        switch (m_PickupUnitCount)
        {
            case 5:
                if (m_DisplaiedHunter >= SHUFFLE_STOP_COUNT_5)
                {
                    // Stops the sound only if a loop id is stored, and clears the id so it is not
                    // stopped twice.
                    if (m_ShuffleSeId != 0)
                    {
                        SoundManager.StopSEDirect(m_ShuffleSeId);
                        m_ShuffleSeId = 0;
                    }
                    m_DisplaiedHunter = 0;
                }
                else
                {
                    m_DisplaiedHunter++;
                }
                break;
            case 4:
                if (m_DisplaiedHunter >= SHUFFLE_STOP_COUNT_4)
                {
                    if (m_ShuffleSeId != 0)
                    {
                        SoundManager.StopSEDirect(m_ShuffleSeId);
                        m_ShuffleSeId = 0;
                    }
                    m_DisplaiedHunter = 0;
                }
                else
                {
                    m_DisplaiedHunter++;
                }
                break;
            case 3:
                if (m_DisplaiedHunter >= SHUFFLE_STOP_COUNT_3)
                {
                    if (m_ShuffleSeId != 0)
                    {
                        SoundManager.StopSEDirect(m_ShuffleSeId);
                        m_ShuffleSeId = 0;
                    }
                    m_DisplaiedHunter = 0;
                }
                else
                {
                    m_DisplaiedHunter++;
                }
                break;
            case 2:
                if (m_DisplaiedHunter >= SHUFFLE_STOP_COUNT_2)
                {
                    if (m_ShuffleSeId != 0)
                    {
                        SoundManager.StopSEDirect(m_ShuffleSeId);
                        m_ShuffleSeId = 0;
                    }
                    m_DisplaiedHunter = 0;
                }
                else
                {
                    m_DisplaiedHunter++;
                }
                break;
            case 1:
            default:
                break;
        }
    }

    // めくる音 再生
    private void PlayTurnUpSe()
    {
        // Plays the sound at once and arms the repeat in Update. The timer is not cleared here,
        // and the first repeat comes once the timer reaches 1.3s.
        SoundManager.PlaySE(SoundConst.GachaCardTurnUp);
        m_PlayTurnUpSeFlag = true;
    }

    // アトラスアセットを取得
    protected AlphaSplitAtlas GetAtlas(string _atlasName)
    {
        // Uses the icon resource that SetUnitIcons stored.
        return m_IconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
    }

    // 経験値ゲージから呼ぶ
    private void UnitEffectFinish(ClientEffectCalcBase _effect)
    {
        // Called by a level bar when its gauge effect ends. The next step runs in a coroutine so
        // it can wait first.
        StartCoroutine(NextCheckCoroutine(_effect));
    }

    // 演出check
    private IEnumerator NextCheckCoroutine(ClientEffectCalcBase _effect)
    {
        // 少し待機
        yield return new WaitForSeconds(GAGE_ANIMATION_END_AFTER_TIME);

        // After the 1.5s pause, looks up the unit data by the index the level bar was given.
        NextCheck(_effect.index, m_GetUnitList[_effect.index]);
    }

    /// <summary>
    /// Plays the next pending effect for a unit, one per call. The flags on the data are set before
    /// each callback, so a later call for the same unit moves on to the next branch. For example, a
    /// new unit that also leveled up at index 0 first gets the joined callback. The next call skips
    /// both of its effects and starts the second gauge if that panel is visible.
    /// </summary>
    public void NextCheck(int _index, GetUnitData _data)
    {
        // Both effects are pending, so the combined callback is used and both flags are marked at
        // once.
        if (_data.newFlag == true && _data.isLevelup == true && _data.newGetEffectCalc == false && _data.levelUpEffectCalc == false)
        {
            _data.newGetEffectCalc = true;
            _data.levelUpEffectCalc = true;
            m_JoinLvupCallback(_index, _data);
        }
        else if (_data.newFlag == true && _data.newGetEffectCalc == false)
        {
            // Only the new-get effect is left.
            _data.newGetEffectCalc = true;
            m_NewGetCallback(_index, _data);
        }
        else if (_data.isLevelup == true && _data.levelUpEffectCalc == false)
        {
            // Only the level-up effect is left.
            _data.levelUpEffectCalc = true;

            m_LevelUpCallback(_index, _data);
        }
        else if (_index == 0 && m_SecondUnit.UnitRoot.gameObject.activeSelf == true)
        {
            // The first unit is done, so the second unit's gauge starts, and its own NextCheck
            // follows.
            StartSecondUnitLvBarAnimation();
        }
        else
        {
            // Nothing is left to show. The tap prompt appears, and the BGM fades back to the
            // player's master BGM volume.
            m_TapScreenButton.gameObject.SetActive(true);

            // BGMのフェードを戻す
            SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());
        }
    }
}
