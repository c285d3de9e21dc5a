/*
 * Drives one square of a guild bingo card: a free square, an empty square, or a member's square
 * whose stamp, lucky-chance, reach and flash effects are played here. Initialize or InitializeFree
 * must run first. They store the parent roots and the finish callback, which is invoked with
 * AllFinish at once for squares with nothing to animate. Otherwise it is invoked after the stamp
 * animation, and on lucky squares after the lucky-chance animation. A pending stamp is started by
 * Update after a countdown, and animator callbacks registered at setup move the effect between
 * parents, destroy it and report the cleared data. The background colour pulse runs in Update,
 * while the white bingo flash and the repeated reach blink are chained iTween value tweens whose
 * completion handlers start the next phase.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BingoIcon : MonoBehaviour
{
    private const float BASE_SCALE_PARAM = 2.0f;
    private const float ANIM_DURATION = 0.4f;
    private const float COLOR_DURATION = 1.0f;
    private const float FADE_DURATION = 0.1f;
    /// <summary>
    /// The bingo flash raises alpha from 0 to 1 in 0.1 s with linear easing, then falls back to 0
    /// over 0.4 s with easeOutQuint, about 0.5 s in all after the given delay.
    /// </summary>
    private const float BINGO_FLASH_FROM_VALUE = 0;
    private const float BINGO_FLASH_TO_VALUE = 1.0f;
    private const float BINGO_FLASH_IN_TIME = 0.1f;
    private const float BINGO_FLASH_OUT_TIME = 0.4f;

    /// <summary>
    /// The reach blink dims alpha from 1.0 to 0.5 and back, 0.22 s each way, so one blink lasts
    /// 0.44 s and the four blinks of REACH_FLASH_COUNT take about 1.76 s plus the start delays.
    /// </summary>
    private const float REACH_FLASH_FROM_VALUE = 1.0f;
    private const float REACH_FLASH_TO_VALUE = 0.5f;
    private const float REACH_FLASH_IN_TIME = 0.22f;
    private const float REACH_FLASH_OUT_TIME = 0.22f;
    private const float REACH_FLASH_COUNT = 4;


    private const string ANIMATION_NAME_STAMP = "uef_Bingo_stamp_a";
    private const string ANIMATION_NAME_LUCKY = "uef_Bingo_LuckyChance_a";

    // スタンプスイッチアニメーションのメタファイル
    // ※ここまでアニメーションして、残りはスタンプ演出のPrefabにて再生する
    private const string POINT_STAMP_SWITCH = "STAMP_SWITCH";
    private const string POINT_STAMP_FINISH = "STAMP_FINISH" ;

    private const string POINT_LUCKY_FINISH = "LUCKY_FINISH";

    [SerializeField]
    private GameObject m_FreeRoot = null;
    [SerializeField]
    private GameObject m_UserRoot = null;

    [SerializeField]
    private AlphaSplitImage m_AlphaBackGround = null;
    [SerializeField]
    private Image m_BackGround = null;
    [SerializeField]
    private Image m_FrameLucky = null;

    [SerializeField]
    private IconComponent m_UserIcon = null;
    [SerializeField]
    private Text m_UserName = null;

    [SerializeField]
    private GameObject m_ReachStampObj = null;
    [SerializeField]
    private AlphaSplitImage m_ReachFlashEffect = null;

    [SerializeField]
    private GameObject m_ClearStampObj = null;
    [SerializeField]
    private GameObject m_ClearStampEffectRoot = null;

    [SerializeField]
    private GameObject m_LuckyChanceObj = null;
    [SerializeField]
    private GameObject m_LuckyChanceEffectRoot = null;

    [SerializeField]
    private AlphaSplitImage m_FlashEffect = null;

    /// <summary>
    /// Compared with GuildBingoData.displayStatus as an int, so the order matters: Still is 0, Pre
    /// is 1 and Already is 2. Pre squares play the stamp animation, Already squares show the stamp
    /// at once, and any other value gets no stamp.
    /// </summary>
    private enum eClearStatus
    {
        Still,
        Pre,
        Already,
    }

    private GuildBingoData m_GuildBingoData = null;
    private Func<string, AlphaSplitAtlas> m_GetAtlas = null;
    /// <summary>
    /// SetAnimData sets the stamp timer to minus this delay, and Update adds frame time to the
    /// timer until it passes zero.
    /// </summary>
    private float m_StampDelay = 0.0f;
    private bool m_StampAnimFlag = false;
    private float m_StampAnimTimer = 0.0f;
    private float m_Scale = 0.0f;
    private Action<GuildBingoData> m_ClearCallback = null;
    private bool m_ColorAnimFlag = false;
    private float m_ColorAnimTimer = 0.0f;
    private bool m_CalcFlag = true;


    private AnimatorCallbackReceiver m_StampEffect = null;
	private Animator m_StampEffectAnim = null;
    private AnimatorCallbackReceiver m_LuckyEffect = null;

    private AnimatorCallbackReceiver m_ArrowEffect = null;
    private Animator m_ArrowEffectAnim = null;

    private Transform m_BaseIconRoot = null;
    private Transform m_EffectIconRoot = null;
    private Transform m_BaseArrowRoot = null;
    private Transform m_EffectArrowRoot = null;
    private Action<GuildBingo.eCounterType> m_FinishCallback = null;


    /// <summary>
    /// Completion callbacks for the two tween chains. m_ReachFlashCount counts finished blinks, and
    /// m_IsAlreadyReachFlash refuses a second blink sequence with a callback while one is running.
    /// </summary>
    private Action m_BingoFlashCallback = null;
    private Action m_ReachFlashCallback = null;
    private int m_ReachFlashCount = 0;
    private bool m_IsAlreadyReachFlash = false;


    private void Start()
    {
        m_IsAlreadyReachFlash = false;
    }

    // アニメーション更新
    private void Update()
    {
        if (m_CalcFlag)
        {
            // アニメーション開始まで待機
            if (m_StampAnimFlag)
            {
                // The timer starts at minus the delay, so with a 0.3 s delay the stamp begins on
                // the first frame after 0.3 s has accumulated. With no delay it begins on the
                // first Update, because deltaTime is positive.
                m_StampAnimTimer += Time.deltaTime;
                if (m_StampAnimTimer > 0.0f)
                {
                    // アニメーション開始
                    m_ReachStampObj.SetActive(false);

                    // SetParent without a second argument keeps the world position, so the effect
                    // moves under the arrow root for the first part of the animation.
                    // OnSwitchObjectStampAnimation moves it back under the clear-stamp root.
                    m_StampEffect.transform.SetParent(m_BaseArrowRoot.transform);
                    m_StampEffect.gameObject.SetActive(true);

                    SoundManager.PlaySE(SoundConst.GuildBingoStamp);

                    // Cleared so the stamp starts only once per SetAnimData.
                    m_StampAnimFlag = false;
                }
            }

            // 色替えアニメーション
            if (m_ColorAnimFlag)
            {
                m_ColorAnimTimer += Time.deltaTime;
                if (m_ColorAnimTimer >= COLOR_DURATION)
                {
                    // Clamped so the last frame lands exactly on the end of the curve, where the
                    // ratio below is 0 and the colour is gray again.
                    m_ColorAnimTimer = COLOR_DURATION;
                    m_ColorAnimFlag = false;
                }

                // Tent curve over the 1 s timer: 0 at t=0, 1 at t=0.5 and back to 0 at t=1. For
                // example, t=0.25 gives 1 - 0.25/0.5 = 0.5, halfway between gray and yellow. Each
                // channel is blended from GrayBingo toward YellowBingo by this ratio, and alpha
                // stays 255.
                float ration = 1.0f - Mathf.Abs(m_ColorAnimTimer - 0.5f) / 0.5f;
                byte r = (byte)(UtilColor.GrayBingo.r + (UtilColor.YellowBingo.r - UtilColor.GrayBingo.r) * ration);
                byte g = (byte)(UtilColor.GrayBingo.g + (UtilColor.YellowBingo.g - UtilColor.GrayBingo.g) * ration);
                byte b = (byte)(UtilColor.GrayBingo.b + (UtilColor.YellowBingo.b - UtilColor.GrayBingo.b) * ration);
                m_BackGround.color = new Color32(r, g, b, 255);
            }
        }
    }



    /// <summary>
    /// Shows only the free-square root and reports AllFinish right away, since a free square has
    /// nothing to animate.
    /// </summary>
    public void InitializeFree(Transform _baseOwnerRoot, Transform _effectOwnerRoot, Action< GuildBingo.eCounterType> _finishCallback)
    {
        m_BaseIconRoot = _baseOwnerRoot;
        m_EffectIconRoot = _effectOwnerRoot;
        SetupFreeSquare();
        _finishCallback(GuildBingo.eCounterType.AllFinish);
    }


    // ビンゴアイコン初期化
    public void Initialize(GuildBingoData _data, Func<string, AlphaSplitAtlas> _getAtlas, float _delay, Action<GuildBingoData> _clearCallback, 
        GameObject _stampEffect, Transform _baseIconRoot, Transform _effectIconRoot, Transform _baseArrowRoot, Transform _effectArrowRoot, Action< GuildBingo.eCounterType> _finishCallback)
        {
        m_StampDelay = _delay;
        m_StampAnimFlag = false;
        m_ClearCallback = _clearCallback;

        m_BaseIconRoot = _baseIconRoot;
        m_EffectIconRoot = _effectIconRoot;
        m_BaseArrowRoot = _baseArrowRoot;
        m_EffectArrowRoot = _effectArrowRoot;
        m_FinishCallback = _finishCallback;

        // With no data the square is shown empty and finishes at once. No effects are created, so
        // stamp and lucky callbacks never fire for it.
        if (_data == null)
        {
            SetupNoUserSquare();
            _finishCallback(GuildBingo.eCounterType.AllFinish);
        }
        else
        {
            m_FinishCallback = _finishCallback;
            // Each square gets its own copy of the stamp prefab. It stays inactive under the
            // clear-stamp root until Update starts it, and OnFinishedStampAnimation destroys it.
            m_StampEffect = GameObject.Instantiate(_stampEffect).GetComponent<AnimatorCallbackReceiver>();

            m_StampEffectAnim = m_StampEffect.gameObject.GetComponent<Animator>();
            m_StampEffect.gameObject.SetActive(false);
            m_StampEffect.transform.SetParent(m_ClearStampEffectRoot.transform, false);
            m_StampEffect.AddCallback(ANIMATION_NAME_STAMP, POINT_STAMP_SWITCH, 0.416f, OnSwitchObjectStampAnimation); //スタンプ絵柄が変わるタイミング
            m_StampEffect.AddCallback(ANIMATION_NAME_STAMP, POINT_STAMP_FINISH, OnFinishedStampAnimation);

            // The lucky effect exists only on lucky squares, which is why OnFinishedStampAnimation
            // checks isLucky before touching it.
            if(_data.isLucky)
            {
                var effect = TorokkoUtil.LoadEffect("Effects/SingleEffects/uef_Bingo_LuckyChance/Prefab/uef_Bingo_LuckyChance");
                m_LuckyEffect = GameObject.Instantiate(effect).GetComponent<AnimatorCallbackReceiver>();
                m_LuckyEffect.gameObject.SetActive(false);
                m_LuckyEffect.transform.SetParent(this.gameObject.transform, false);
                m_LuckyEffect.AddCallback(ANIMATION_NAME_LUCKY, POINT_LUCKY_FINISH, OnFinishedLuckyAnimation);
            }

            //自分のビンゴにはポイントを表示させる
            if (_data.userId == PlayerManager.Instance.myData.userId)
            {
                var effect = TorokkoUtil.LoadEffect("Effects/SingleEffects/uef_Bingo_arrow/Prefab/uef_Bingo_arrow");
                m_ArrowEffect = GameObject.Instantiate(effect).GetComponent<AnimatorCallbackReceiver>();
                // Parented to this icon first with local values kept, so the Y offset of 24 is
                // relative to the icon. It is then moved under the arrow root with its world
                // position preserved.
                m_ArrowEffect.transform.SetParent(this.gameObject.transform, false);
                m_ArrowEffect.transform.SetPosY(24);
                m_ArrowEffect.gameObject.SetActive(true);
                m_ArrowEffect.transform.SetParent(m_BaseArrowRoot);
            }

            // Runs last because it may call the finish callback synchronously, and the effects and
            // callbacks above must already be in place.
            SetupOnUserSquare(_data, _getAtlas);
        }
    }

    private void SetupFreeSquare()
    {
        m_FreeRoot.SetActive(true);
        m_UserRoot.SetActive(false);
        m_ReachStampObj.SetActive(false);
        m_ClearStampObj.SetActive(false);
        m_FrameLucky.gameObject.SetActive(false);
        m_LuckyChanceObj.SetActive(false);
    }

    /// <summary>
    /// An empty user square shows the user frame without icon, name, stamps or lucky marks.
    /// </summary>
    private void SetupNoUserSquare()
    {
        m_FreeRoot.SetActive(false);
        m_UserRoot.SetActive(true);
        m_UserIcon.gameObject.SetActive(false);
        m_UserName.gameObject.SetActive(false);
        m_ReachStampObj.SetActive(false);
        m_ClearStampObj.SetActive(false);
        m_FrameLucky.gameObject.SetActive(false);
        m_LuckyChanceObj.SetActive(false);
    }

    // ビンゴセットアップ
    private void SetupOnUserSquare(GuildBingoData _data, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        m_FreeRoot.SetActive(false);
        m_UserRoot.SetActive(true);
        m_UserIcon.gameObject.SetActive(true);
        m_UserName.gameObject.SetActive(true);

        m_GuildBingoData = _data;
        m_GetAtlas = _getAtlas;

        // 前回の状態:リーチの場合はグレー設定
        m_BackGround.color = UtilColor.GrayBingo;
        // SetupIcon relies on m_GuildBingoData and m_GetAtlas being assigned just above; without
        // them it does nothing.
        SetupIcon();
        m_UserName.text = m_GuildBingoData.userName;
        m_UserName.color = (_data.userId == PlayerManager.UserId) ? UtilColor.FontYellow : UtilColor.FontTextColor;
        m_FrameLucky.gameObject.SetActive(m_GuildBingoData.isLucky);

        m_ReachStampObj.SetActive(false);

        // For Pre, the finish callback is not called here. It waits for OnFinishedStampAnimation
        // or, on lucky squares, OnFinishedLuckyAnimation.
        if (m_GuildBingoData.displayStatus == (int)eClearStatus.Pre)
        {
            // 演出が必要であれば、クリア演出へ
            m_ClearStampObj.SetActive(false);
            m_LuckyChanceObj.SetActive(false);
            SetAnimData();
        }
        else if (m_GuildBingoData.displayStatus == (int)eClearStatus.Already)
        {
            // クリア済であれば、クリア表示へ
            m_ClearStampObj.SetActive(true);
            m_LuckyChanceObj.SetActive(m_GuildBingoData.isLucky);
            m_FinishCallback(GuildBingo.eCounterType.AllFinish);
        }
        else
        {
            // スタンプ無しへ
            m_ClearStampObj.SetActive(false);
            m_LuckyChanceObj.SetActive(false);
            m_FinishCallback(GuildBingo.eCounterType.AllFinish);
        }
    }

    public void SetupIcon()
    {
        // Calling this before SetupOnUserSquare, or on free or empty squares, leaves the icon
        // unchanged.
        if (m_GuildBingoData != null && m_GetAtlas != null)
        {
            m_UserIcon.InitUserIcon_Type_None(MasterUserIcons.GetIconName(m_GuildBingoData.iconId), MasterUserIcons.GetAtlasName(), m_GetAtlas, null);
        }
    }

    // アニメーションデータ設定
    private void SetAnimData()
    {
        // Arms the countdown read by Update; for example, a delay of 0.6 sets the timer to -0.6.
        m_StampAnimFlag = true;
        m_StampAnimTimer = -m_StampDelay;
    }

    // バックの色替え効果
    public void BingoFlash()
    {
        // Restarts the colour pulse from gray even if one is already running; Update advances it.
        m_ColorAnimFlag = true;
        m_ColorAnimTimer = 0.0f;
    }
    public void SetBaseOwner()
    {
        // SetParent with one argument keeps the world position, so the icon moves between the base
        // and effect roots without jumping on screen.
        this.transform.SetParent(m_BaseIconRoot);
    }


    public void SetEffectOwner()
    {
        this.transform.SetParent(m_EffectIconRoot);
    }
    /// <summary>
    /// Shows the reach stamp for Still and Pre squares. SetReach below changes only Still squares,
    /// so a Pre square keeps its reach mark until its stamp animation hides it.
    /// </summary>
    public void SetReachFirst()
    {
        if (m_GuildBingoData != null)
        {
            if(m_GuildBingoData.displayStatus == (int)eClearStatus.Still ||
               m_GuildBingoData.displayStatus == (int)eClearStatus.Pre
                )
            {
                m_ReachStampObj.SetActive(true);
            }
        }
    }

    public void SetReach(bool _flag)
    {
        if (m_GuildBingoData != null && m_GuildBingoData.displayStatus == (int)eClearStatus.Still)
        {
            m_ReachStampObj.SetActive(_flag);
        }
    }


    // ビンゴフラッシュ(白くピカッ)
    public void SetBingoFlashEffect(float _delay, Action _finishCallback)
    {
        // OnFinishOutFlashEffect invokes this without a null check, so callers must pass a
        // callback.
        m_BingoFlashCallback = _finishCallback;

        m_FlashEffect.gameObject.SetActive(true);
        m_FlashEffect.ShowingImage.SetAlpha(BINGO_FLASH_FROM_VALUE);

        Hashtable hash = new Hashtable();
        hash.Add("from", BINGO_FLASH_FROM_VALUE);
        hash.Add("to", BINGO_FLASH_TO_VALUE);
        hash.Add("time", BINGO_FLASH_IN_TIME);
        hash.Add("delay", _delay);
        hash.Add("loopType", iTween.LoopType.none);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("onupdate", "OnUpdateFlashEffect");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "OnFinishInFlashEffect");
        hash.Add("oncompletetarget", gameObject);
        // The tween runs on this GameObject and calls OnUpdateFlashEffect at each step, then
        // OnFinishInFlashEffect, which starts the fade-out tween.
        iTween.ValueTo(gameObject, hash);
    }

    private void OnUpdateFlashEffect(float _value)
    {
        m_FlashEffect.ShowingImage.SetAlpha(_value);
    }

    private void OnFinishInFlashEffect()
    {
        // Snaps to the peak in case the last update step stopped short, then fades back out.
        m_FlashEffect.ShowingImage.SetAlpha(BINGO_FLASH_TO_VALUE);

        Hashtable hash = new Hashtable();
        hash.Add("from", BINGO_FLASH_TO_VALUE);
        hash.Add("to", BINGO_FLASH_FROM_VALUE);
        hash.Add("time", BINGO_FLASH_OUT_TIME);
        hash.Add("loopType", iTween.LoopType.none);
        hash.Add("easetype", iTween.EaseType.easeOutQuint);
        hash.Add("onupdate", "OnUpdateFlashEffect");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "OnFinishOutFlashEffect");
        hash.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, hash);
    }

    private void OnFinishOutFlashEffect()
    {
        m_FlashEffect.ShowingImage.SetAlpha(BINGO_FLASH_FROM_VALUE);
        m_FlashEffect.gameObject.SetActive(false);
        m_BingoFlashCallback();
    }

    // リーチの点滅
    public bool SetReachFlashEffect(float _delay, Action _finishCallback = null )
    {
        // Only Still squares blink. Otherwise the method returns false and nothing starts.
        if (m_GuildBingoData != null && m_GuildBingoData.displayStatus == (int)eClearStatus.Still)
        {
            // A call with a callback starts a new sequence and resets the blink count, and is
            // refused with false while a sequence is running. Internal repeats pass null, skip
            // this block and keep the count.
            if (_finishCallback != null)
            {
                if (m_IsAlreadyReachFlash == false)
                {
                    m_IsAlreadyReachFlash = true;
                }
                else
                {

                    return false;
                }
                m_ReachFlashCallback = _finishCallback;
                m_ReachFlashCount = 0;
            }
            m_ReachStampObj.gameObject.SetActive(true);
            m_ReachFlashEffect.ShowingImage.SetAlpha(REACH_FLASH_FROM_VALUE);

            Hashtable hash = new Hashtable();
            hash.Add("from", REACH_FLASH_FROM_VALUE);
            hash.Add("to", REACH_FLASH_TO_VALUE);
            hash.Add("time", REACH_FLASH_IN_TIME);
            hash.Add("delay", _delay);
            hash.Add("loopType", iTween.LoopType.none);
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("onupdate", "OnUpdateReachFlashEffect");
            hash.Add("onupdatetarget", gameObject);
            hash.Add("oncomplete", "OnFinishReachInFlashEffect");
            hash.Add("oncompletetarget", gameObject);
            iTween.ValueTo(gameObject, hash);

            return true;
        }
        return false;
    }

    private void OnUpdateReachFlashEffect(float _value)
    {
        m_ReachFlashEffect.ShowingImage.SetAlpha(_value);
    }

    private void OnFinishReachInFlashEffect()
    {
        m_ReachFlashEffect.ShowingImage.SetAlpha(REACH_FLASH_TO_VALUE);

        Hashtable hash = new Hashtable();
        hash.Add("from", REACH_FLASH_TO_VALUE);
        hash.Add("to", REACH_FLASH_FROM_VALUE);
        hash.Add("time", REACH_FLASH_OUT_TIME);
        hash.Add("loopType", iTween.LoopType.none);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("onupdate", "OnUpdateReachFlashEffect");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "OnFinishReachOutFlashEffect");
        hash.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, hash);
    }

    private void OnFinishReachOutFlashEffect()
    {
        m_ReachFlashEffect.ShowingImage.SetAlpha(REACH_FLASH_FROM_VALUE);
        // The count rises after each dim-and-restore cycle. On the fourth cycle it reaches
        // REACH_FLASH_COUNT, so the callback fires and the guard clears; cycles one to three start
        // the next blink after 0.001 s.
        m_ReachFlashCount++;
        // iTween.Stop on this GameObject stops all tweens on it, not only the reach blink.
        iTween.Stop(this.gameObject);
        if (m_ReachFlashCount >= REACH_FLASH_COUNT)
        {
            if (m_ReachFlashCallback != null)
            {
                m_ReachFlashCallback();
            }
            m_IsAlreadyReachFlash = false;
        }
        else
        {
            SetReachFlashEffect(0.001f,null);
        }
    }

    // スタンプ絵柄が変わるタイミングで演出の親を切り替える
    private void OnSwitchObjectStampAnimation()
    {
        // Reparents with the world position kept, returning the effect under the clear-stamp root
        // at the point where the stamp graphic changes.
        m_StampEffect.transform.SetParent(m_ClearStampEffectRoot.transform);
    }
    // スタンプ演出完了
    private void OnFinishedStampAnimation()
    {
        m_StampEffect.gameObject.SetActive(false);
        // Destroyed after use, so the stamp animation plays at most once per Initialize.
        GameObject.Destroy(m_StampEffect.gameObject);

        m_ClearStampObj.SetActive(true);
        // Reports the cleared data before the finish callback; m_ClearCallback is not
        // null-checked.
        m_ClearCallback(m_GuildBingoData);
        if (m_GuildBingoData.isLucky)
        {
            // Lucky squares defer the finish report to OnFinishedLuckyAnimation, registered for
            // the LUCKY_FINISH point of the lucky effect.
            m_LuckyEffect.gameObject.SetActive(true);
        }
        else
        {
            m_FinishCallback(GuildBingo.eCounterType.AllFinish);
        }
    }

    private void OnFinishedLuckyAnimation()
    {
        m_LuckyEffect.gameObject.SetActive(false);
        GameObject.Destroy(m_LuckyEffect.gameObject);
        m_LuckyChanceObj.SetActive(true);

        m_FinishCallback(GuildBingo.eCounterType.AllFinish);
    }

    public void SetCalcFlag(bool _isCalc)
    {
        // Pauses or resumes the stamp Animator by setting its speed to 0 or 1. It has no effect
        // before the stamp effect exists.
        if (_isCalc)
        {
            if (m_StampEffectAnim != null)
            {
                m_StampEffectAnim.speed = 1;
            }
        }
        else
        {
            if (m_StampEffectAnim != null)
            {
                m_StampEffectAnim.speed = 0;
            }
        }
    }
    public void SetArrowEnable(bool _isActive)
    {
        // Only the player's own square has an arrow effect; on other squares this does nothing.
        if (m_ArrowEffect != null)
        {
            m_ArrowEffect.gameObject.SetActive(_isActive);
        }
    }
}
