/*
 * Drives one battle command button. Initialize binds a player and command state, loads the enabled
 * and disabled sprites, and sets up the lock, tutorial arrow, shout hint and light effect.
 * UpdateObject advances two fill gauges by Time.deltaTime on each call, one for the command and
 * one shared by all of the player's commands, and picks Active or Inactive. Clicks, long taps and
 * flicks pass through gate checks and then go to listeners the owner registers. Condition effects
 * in a dictionary and seals in a list decide the gray skin, the seal icon and whether the button
 * can be Active. ClearObject resets bindings and effects so the component can be initialized
 * again.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUI;

public class BattleCommandButton : MonoBehaviour
{
    /// <summary>
    /// The heal animator runs at 0.8 / 0.476 ≈ 1.68 times normal speed. At master play speed 1,
    /// UpdateCoolGauge fills whatever gap is left over 0.476 seconds.
    /// </summary>
    private const float COOLTIME_HEAL_ANIMATION_TIME = 0.8f;
    private const float COOLTIME_HEAL_ANIMATION_END_TIME = 0.476f;
    /// <summary>
    /// Set by StartCoolTimeHealAnimation and cleared when the cool gauge reaches full. While it is
    /// true, UpdateCoolGauge derives its fill speed from m_AnimStartCoolTimeHealRate instead of
    /// COOL_GAUGE_MOVE_SPEED.
    /// </summary>
    private bool m_IsCoolTimeHealAnim = false;
    /// <summary>
    /// The gauge fill at the moment the heal animation began. The gap from this value to 1 sets the
    /// per-second fill speed.
    /// </summary>
    private float m_AnimStartCoolTimeHealRate = 0f;

    /// <summary>
    /// Sprite names for the normal and gray skins. ChangeButtonColorGray uses the UNIQUE_SKILL set
    /// when isUniqueCommand is true and this set otherwise. The two cool gauge tints differ only in
    /// RGB; both use alpha 128.
    /// </summary>
    static readonly string COMMAND_BG_NORMAL = "01_com_btn_a03";
    static readonly string COMMAND_BG_GRAY = "com_btn_b03";
    static readonly Color32 COMMAND_COOLTIME_COLOR_NORAML = new Color32(239, 219, 120, 128);
    static readonly Color32 COMMAND_COOLTIME_COLOR_GRAY = new Color32(179, 179, 179, 128);

    static readonly string COMMAND_BG_TOP_NORMAL = "01_com_btn_a02";
    static readonly string COMMAND_BG_TOP_GRAY = "com_btn_b02";

    static readonly string COMMAND_FRAME_NORMAL = "01_com_btn_a01";
    static readonly string COMMAND_FRAME_GRAY = "com_btn_b01";

    static readonly string UNIQUE_SKILL_COMMAND_BG_NORMAL = "02_com_btnS_a03";
    static readonly string UNIQUE_SKILL_COMMAND_BG_GRAY = "com_btnS_b03";

    static readonly string UNIQUE_SKILL_COMMAND_BG_TOP_NORMAL = "02_com_btnS_a02";
    static readonly string UNIQUE_SKILL_COMMAND_BG_TOP_GRAY = "com_btnS_b02";

    static readonly string UNIQUE_SKILL_COMMAND_FRAME_NORMAL = "02_com_btnS_a01";
    static readonly string UNIQUE_SKILL_COMMAND_FRAME_GRAY = "com_btnS_b01";

    /// <summary>
    /// Indices into m_SpriteList and m_AlphaSpriteImageList, so both serialized lists must follow
    /// this order. The highest index used is Frame (5), so each list needs at least six entries.
    /// </summary>
    private enum eLayer
    {
        Background,
        CoolGauge,
        ActiveBackground,
        CommandImage,
        AllCoolGauge,
        Frame,
        Name,
    }

    /// <summary>
    /// None means unbound, and UpdateObject does nothing. Initialize sets Initialized at its end.
    /// Because ClearObject leaves m_PrevState at None, the first UpdateObject that gets past the
    /// lock and wait checks always sees a change and applies the button look.
    /// </summary>
    private enum eState
    {
        None,
        Initialized,
        Inactive,
        Active,
    }

    /// <summary>
    /// One seal entry. Each setter returns the same instance, so AddSealCondition can build the
    /// entry in one chained expression.
    /// </summary>
    private class SealInfo
    {
        private uint m_EffectIndex = 0;
        public uint effectIndex { get { return m_EffectIndex; } }

        private EffectGroupID m_EffectGroupId;
        public EffectGroupID effectGroupId { get { return m_EffectGroupId; } }

        private string m_IconName;
        public string iconName { get { return m_IconName; } }

        public SealInfo SetEffectIndex(uint effectIndex)
        {
            m_EffectIndex = effectIndex;
            return this;
        }

        public SealInfo SetEffectGroupId(EffectGroupID effectGroupId)
        {
            m_EffectGroupId = effectGroupId;
            return this;
        }

        public SealInfo SetIconName(string iconName)
        {
            m_IconName = iconName;
            return this;
        }
    }

    /// <summary>
    /// Pairs a status effect's data with the effect object instantiated on the button, plus whether
    /// that effect asks for the gray skin. DestroyEffect destroys the GameObject immediately, so
    /// callers then drop the entry from mConditionDic.
    /// </summary>
    private class EffectObject
    {
        public EffectObject(EffectData effectData, GameObject effectObject, bool isGrayBtn)
        {
            mEffectData = effectData;
            mEffectObject = effectObject;
            mIsGrayBtn = isGrayBtn;
        }

        public GameObject mEffectObject { get; private set; }
        public EffectData mEffectData { get; private set; }
        public bool mIsGrayBtn { get; private set; }

        public bool IsSameEffect(EffectGroupID id)
        {
            return mEffectData.EffectGroupId == id;
        }

        /// <summary>
        /// The STON group is the one counted as paralysis; any such entry makes UpdateObject keep
        /// the button Inactive.
        /// </summary>
        public bool IsParalysis()
        {
            return mEffectData.EffectGroupId == EffectGroupID.STON;
        }

        public void DestroyEffect()
        {
            DestroyImmediate(mEffectObject);
        }
    }

    /// <summary>
    /// Returns 0 before Initialize and after ClearObject, when no player is bound.
    /// </summary>
    public ulong userId
    {
        get
        {
            if (m_Player == null)
            {
                return 0;
            }
            return m_Player.UserId;
        }
    }

    /// <summary>
    /// Counts as locked while no command state is bound, so the click, long-tap and update paths
    /// all stop early on an uninitialized button.
    /// </summary>
    public bool isLocked
    {
        get
        {
            if (m_CommandState == null)
            {
                return true;
            }
            return !m_CommandState.IsUse;
        }
    }

    /// <summary>
    /// Returns 0 while unbound; commandId below likewise returns the zero CommandID.
    /// </summary>
    public byte CommandNumber
    {
        get
        {
            if (m_CommandState == null)
            {
                return 0;
            }
            return m_CommandState.CommandNumber;
        }
    }

    public CommandID commandId
    {
        get
        {
            if (m_CommandState == null)
            {
                return 0;
            }

            return m_CommandState.CommandId;
        }
    }

    /// <summary>
    /// 0 is the value ClearObject leaves behind. ChangeButtonColorGray does nothing while it is 0,
    /// so skin changes before Initialize are ignored.
    /// </summary>
    private bool isSetCommandDispNumber
    {
        get
        {
            return m_CommandDispNumber != 0;
        }
    }

    /// <summary>
    /// Display numbers 3 and 4 select the UNIQUE_SKILL sprite set and get the light effect in
    /// Initialize.
    /// </summary>
    private bool isUniqueCommand
    {
        get
        {
            return 3 == m_CommandDispNumber || 4 == m_CommandDispNumber;
        }
    }

    /// <summary>
    /// True only after an UpdateObject call chose Active. SetWaitReceiveDataFlag reads it to
    /// restore the look when a wait ends.
    /// </summary>
    public bool isActive
    {
        get
        {
            return m_State == eState.Active;
        }
    }

    [SerializeField]
    private Transform m_Root;

    /// <summary>
    /// Indexed by eLayer. Awake caches four of its entries, and ChangeButtonColorGray tints the
    /// CoolGauge entry and moves the Frame entry.
    /// </summary>
    [SerializeField]
    private List<Image> m_SpriteList;

    /// <summary>
    /// Also indexed by eLayer. It holds the Background, ActiveBackground and Frame images whose
    /// sprites switch between the normal and gray names.
    /// </summary>
    [SerializeField]
    private List<AlphaSplitImage> m_AlphaSpriteImageList;

    [SerializeField]
    private Image m_LockImage;

    // Get -> Awake(eLayer.CoolGauge)
    private Image m_CoolGaugeImage;

    // Get -> Awake(eLayer.ActiveBackground)
    private GameObject m_BackgroundObj;

    // Get -> Awake(eLayer.CommandImage)
    private Image m_CommandImage;

    // Get -> Awake(eLayer.AllCoolGauge)
    private Image m_AllCoolGaugeImage;

    /// <summary>
    /// UpdateObject compares this with m_PrevState and applies the enabled or disabled visuals only
    /// when they differ.
    /// </summary>
    [SerializeField]
    private eState m_State = eState.None;

    [SerializeField]
    private eState m_PrevState = eState.None;

    private List<Animator> m_AnimatorList = new List<Animator>();

    private List<SealInfo> m_SealInfoList = new List<SealInfo>();

    private BattlePlayer m_Player;

    private CommandState m_CommandState;

    private Action<BattlePlayer, CommandState> m_OnClickCommandListener;

    /// <summary>
    /// Shown fill of the per-command gauge, 0 to 1, where 1 means the command's cool time has fully
    /// elapsed. While animating it trails the real value.
    /// </summary>
    [SerializeField]
    private float m_CoolGaugeRate;

    /// <summary>
    /// Shown fill of the shared gauge: the player's all-command reuse counter divided by its
    /// maximum. It is forced to 1 while waiting for remote data.
    /// </summary>
    [SerializeField]
    private float m_AllCoolGaugeRate;

    /// <summary>
    /// Fill units per second before the master play speed multiplier. At speed 1 the per-command
    /// gauge goes from empty to full in one second, and the shared gauge in about 0.45 seconds.
    /// </summary>
    private static readonly float COOL_GAUGE_MOVE_SPEED = 1f;

    private static readonly float ALL_COOL_GAUGE_MOVE_SPEED = 2.2f;

    /// <summary>
    /// Root Y positions that UpdateButton applies for the enabled and disabled looks. Initialize
    /// also uses the enabled value for a locked button.
    /// </summary>
    private static readonly float POSITION_Y_COMMAND_ENABLE = 73f;

    private static readonly float POSITION_Y_COMMAND_DISABLE = 58f;

    // 相手からのデータ待機中
    [SerializeField]
    private bool m_WaitReceiveDataFlag = false;

    /// <summary>
    /// Holds the flag's value before the last SetWaitReceiveDataFlag call, so only real transitions
    /// change the display.
    /// </summary>
    [SerializeField]
    private bool m_PrevWaitReceiveDataFlag = false;

    /// <summary>
    /// Loaded from the command atlas in Initialize; UpdateButton swaps between the two sprites.
    /// </summary>
    private Sprite m_CommandEnableSprite;

    private Sprite m_CommandDisableSprite;

    // 全体クールの遷移中フラグ
    [SerializeField]
    private bool m_AllCoolGaugeAnimating = false;

    // 処理中のコマンドクールの遷移中フラグ
    private bool m_CoolGaugeAnimating = false;

    /// <summary>
    /// Shown by StartCoolTimeHealAnimation and hidden when the gauge fills. ClearObject hides it as
    /// well, so it must be assigned before Awake runs.
    /// </summary>
    [SerializeField]
    private Animator m_CoolGaugeHealAnim;

    private Animator m_EffectiveAnimation;

    /// <summary>
    /// Copied from CommandState.DispNumber in Initialize. It decides isUniqueCommand and whether
    /// gray skinning applies.
    /// </summary>
    private byte m_CommandDispNumber = 0;

    private GameObject m_TutorialArrow;

    [SerializeField]
    private GameObject m_PrefabTutorialArrow;

    [SerializeField]
    private RectTransform m_RootTutorialArrow;

    /// <summary>
    /// Set by SetForbidden. It forces Inactive in UpdateObject and blocks OnClickCommand, but it
    /// does not block long taps.
    /// </summary>
    private bool m_Forbidden = false;

    /// <summary>
    /// Shared by the click tutorial, long-tap tutorial and activate listeners. Whichever setter ran
    /// last decides which balloon all of them receive.
    /// </summary>
    private BattleTutorialBalloon m_TutorialBalloon;

    private Action<BattleTutorialBalloon> m_OnClickTutorialListener;

    [SerializeField]
    private Transform m_RootTutorialBalloon;

    private Action<BattleTutorialBalloon> m_OnActivateListener;

    private Action<BattleCommandButton> m_OnCustomClickListener;

    private Action<BattleTutorialBalloon> m_OnLongTapTutorialListener;

    /// <summary>
    /// Status effects keyed by EffectIndex. They decide paralysis and, together with the seal list,
    /// the gray skin.
    /// </summary>
    private Dictionary<uint, EffectObject> mConditionDic = new Dictionary<uint, EffectObject>();

    [SerializeField]
    private GameObject m_EffectiveEffect;

    private MasterCommand.MasterCommandData m_MstData;

    /// <summary>
    /// Frame Y captured in Awake. The gray skin offsets the frame by 2 from it, and the normal skin
    /// puts it back.
    /// </summary>
    private float mFramePosY;

    [SerializeField]
    private AlphaSplitImage m_SealIcon;

    private GameObject m_HowToShout;

    /// <summary>
    /// Added to m_Root only when the team has more than two players; it reports flicks to
    /// OnFlickCommand.
    /// </summary>
    private FlickReceiver m_FlickReceiver;

    private Action<BattleCommandButton, bool> m_OnLongTapListener = null;
    private Action<BattleCommandButton> m_OnFlickListener = null;

    /// <summary>
    /// Set from outside through SetReceievedActivateData. When UpdateObject sees it during a wait,
    /// it consumes the flag and ends the wait.
    /// </summary>
    private bool m_ReceivedActivateData = false;

    /// <summary>
    /// Scales the balloon root by 2.5 and sets its anchored Y to 85, keeping X. It then records the
    /// frame Y for gray skinning, caches four images by eLayer index, and resets through
    /// ClearObject. ClearObject already uses the serialized heal animator and seal icon.
    /// </summary>
    void Awake()
    {
        m_RootTutorialBalloon.SetScale(2.5f,2.5f,1);
        m_RootTutorialBalloon.GetRectTransform().SetAnchoredPosition(new Vector2(m_RootTutorialBalloon.GetRectTransform().anchoredPosition.x, 85));
        mFramePosY = m_AlphaSpriteImageList[(int)eLayer.Frame].GetRectTransform().GetPosY();

        m_CoolGaugeImage = m_SpriteList[(int)eLayer.CoolGauge];
        m_BackgroundObj = m_SpriteList[(int)eLayer.ActiveBackground].gameObject;
        m_CommandImage = m_SpriteList[(int)eLayer.CommandImage];
        m_AllCoolGaugeImage = m_SpriteList[(int)eLayer.AllCoolGauge];

        ClearObject();
    }

    /// <summary>
    /// A coroutine. The sprites and m_State = Initialized are set only after the atlas load yields,
    /// so until then m_State stays None and UpdateObject does nothing. The binding fields are
    /// assigned first so that isLocked reflects the new command state immediately.
    /// </summary>
    public IEnumerator Initialize(BattlePlayer player, CommandState commandState, Action<BattlePlayer, CommandState> onClickCommandListener, GameObject prefabLightEffect)
    {

        m_Player = player;
        m_CommandState = commandState;
        m_CommandDispNumber = m_CommandState.DispNumber;
        m_OnClickCommandListener = onClickCommandListener;

        // Master data is looked up by the command ID as a decimal string; for example, ID 12
        // becomes "12".
        m_MstData = MasterCommand.Get(((uint)m_CommandState.CommandId).ToString());

        // A locked button shows only the lock image and skips the tutorial arrow, the shout UI and
        // the gauges. UpdateObject later returns early for it.
        if (isLocked)
        {
            m_LockImage.enabled = true;
            m_CommandImage.gameObject.SetActive(false);
            m_BackgroundObj.SetActive(false);
            m_CoolGaugeImage.gameObject.SetActive(false);
            m_AllCoolGaugeImage.gameObject.SetActive(false);
            m_Root.SetPosY(POSITION_Y_COMMAND_ENABLE);
        }
        else
        {
            m_LockImage.enabled = false;
            m_CommandImage.gameObject.SetActive(true);
            m_CoolGaugeImage.gameObject.SetActive(true);
            m_AllCoolGaugeImage.gameObject.SetActive(true);


            // The arrow is created once and reused across re-initializations, because ClearObject
            // only hides it.
            if (m_TutorialArrow == null && BattleManager.Instance.isTutorial)
            {
                m_TutorialArrow = Instantiate(m_PrefabTutorialArrow);
                m_TutorialArrow.transform.SetParent(m_RootTutorialArrow, false);
            }

            // The shout hint and flick detection are set up only when the player's own team has
            // more than two players.
            if (BattleManager.Instance.myTeam.PlayerList.Count > 2)
            {
                InitShout();
            }
        }

        // Waits for the command atlas, takes both the enabled and disabled sprites from it, then
        // releases the loaded handle inside the callback.
        yield return StartCoroutine(SpriteResource.LoadSprite(SpriteResource.Kind.Command, (obj, atlas) =>
        {
            m_CommandEnableSprite = atlas.GetSprite(TorokkoUtil.GetCommandSpriteName(m_CommandState.CommandId, true));
            m_CommandDisableSprite = atlas.GetSprite(TorokkoUtil.GetCommandSpriteName(m_CommandState.CommandId, false));

            obj.Release();
        }));

        // Clears any pending wait left from before re-initialization. If the flag is already
        // false, nothing changes.
        SetWaitReceiveDataFlag(false);
        SetTutorialArrow(false);

        // The light effect is built once, and only for unique commands. It is hidden and parented
        // to m_Root, and SetEffective toggles it later.
        if (m_EffectiveEffect == null)
        {
            if (isUniqueCommand)
            {
                m_EffectiveEffect = Instantiate<GameObject>(prefabLightEffect);
                m_EffectiveEffect.gameObject.SetActive(false);
                m_EffectiveEffect.transform.SetParent(m_Root, false);

                m_EffectiveAnimation = m_EffectiveEffect.GetComponent<Animator>();
            }
        }

        m_State = eState.Initialized;
    }

    /// <summary>
    /// Stops early when unbound, locked or waiting for remote data. Otherwise it picks Inactive if
    /// a blocking condition holds, checked in this order: forbidden, team dead or escaped,
    /// paralysis, sealed, shared cool running, own cool running, gauge still animating. If none
    /// holds, it picks Active. It then advances the gauges and, only on a state change, swaps the
    /// look and notifies the activate listener.
    /// </summary>
    public void UpdateObject()
    {
        if (m_State == eState.None)
        {
            return;
        }

        if (isLocked)
        {
            return;
        }

        // A wait started by WaitReceiveData ends here once SetReceievedActivateData(true) has been
        // called. The flag is consumed, so the next wait needs a new signal.
        if (m_WaitReceiveDataFlag && m_ReceivedActivateData)
        {
            m_ReceivedActivateData = false;
            SetWaitReceiveDataFlag(false);
        }

        if (m_WaitReceiveDataFlag)
        {
            return;
        }

        TeamState teamState = BattleManager.Instance.myTeam.TeamState;

        // In any team state other than PLAY_QUEST, an active long press is released every frame, so an
        // open long-press display cannot persist outside PLAY_QUEST.
        if (TeamState.PLAY_QUEST != teamState)
        {
            OnLongTapUpCommand();
        }

        // Because m_CoolGaugeAnimating keeps the button Inactive, the button turns Active only
        // after the displayed cool gauge has reached full, not at the moment the command becomes
        // ready.
        if (m_Forbidden)
        {
            m_State = eState.Inactive;
        }
        else if ((TeamState.Death == teamState)
            || (TeamState.EscapeSuccess == teamState)
            || (TeamState.EscapeGameOver == teamState)
            ) {
            m_State = eState.Inactive;
        }
        else if (IsParalysis())
        {
            // 麻痺状態
            m_State = eState.Inactive;
        }
        else if (isSealed)
        {
            // スペシャルスキルが封じられている場合
            m_State = eState.Inactive;
        }
        else if (!m_Player.IsAllCommandReady)
        {
            m_State = eState.Inactive;
        }
        else if (!m_CommandState.IsReady)
        {
            m_State = eState.Inactive;
        }
        else if (m_CoolGaugeAnimating)
        {
            m_State = eState.Inactive;
        }
        else
        {
            m_State = eState.Active;
        }

        // Keeps the shared gauge animating on every call while the shared cool runs.
        // UpdateAllCoolGauge clears the flag once the shown value catches up, so animation can
        // stop on one call and restart on the next.
        if (!m_Player.IsAllCommandReady)
        {
            m_AllCoolGaugeAnimating = true;
        }

        if (!m_CommandState.IsReady && !m_CoolGaugeAnimating)
        {
            // コマンドクールなしの時、処理中に次のクールが終わった場合
            m_CoolGaugeAnimating = true;
        }

        if (m_AllCoolGaugeAnimating)
        {
            UpdateAllCoolGauge(true);
        }

        // The per-command gauge is always interpolated here. It only eases upward; any drop snaps
        // at once.
        UpdateCoolGauge(true);

        // On a state change the shared gauge snaps to its real value. On becoming Active the
        // per-command gauge also snaps to its real value before the enabled look is applied.
        if (m_State != m_PrevState)
        {
            UpdateAllCoolGauge(false);

            if (eState.Active == m_State)
            {
                UpdateCoolGauge(false);

                UpdateButton(true);

                if (m_OnActivateListener != null)
                {
                    m_OnActivateListener(m_TutorialBalloon);
                }
            }
            else
            {
                UpdateButton(false);
            }
            m_PrevState = m_State;
        }
    }

    /// <summary>
    /// Swaps the command sprite, shows or hides the active background, and moves the root between
    /// the two Y positions.
    /// </summary>
    private void UpdateButton(bool enable)
    {
        if (enable)
        {
            m_CommandImage.SetSprite(m_CommandEnableSprite);
            m_BackgroundObj.SetActive(true);
            m_Root.SetPosY(POSITION_Y_COMMAND_ENABLE);
        }
        else
        {
            m_CommandImage.SetSprite(m_CommandDisableSprite);
            m_BackgroundObj.SetActive(false);
            m_Root.SetPosY(POSITION_Y_COMMAND_DISABLE);
        }
    }

    /// <summary>
    /// The real fill is elapsed time over total cool time: CoolTimeMs 10000 with ReuseCounterMs
    /// 4000 gives 6000/10000 = 0.6. When the real fill is at or above the shown fill, the shown
    /// value rises by speed × deltaTime × master play speed, capped at the real value; 0.5 at 1/60
    /// s and speed 1 becomes about 0.517. A lower real fill, as when a new cool starts, is applied
    /// at once.
    /// </summary>
    private void UpdateCoolGauge(bool interpolate = false)
    {
        float coolGaugeRateTo = m_CoolGaugeRate;

        int reuseCounter = m_CommandState.CoolTimeMs - m_CommandState.ReuseCounterMs;
        int coolTime = m_CommandState.CoolTimeMs;

        float coolGaugeRate = reuseCounter / (float)coolTime;

        if (interpolate || m_CoolGaugeAnimating)
        {
            float haba = coolGaugeRate - coolGaugeRateTo;
            if (haba >= 0f)
            {
                if (m_IsCoolTimeHealAnim)
                {
                    // In heal mode the speed closes the gap left at animation start within
                    // COOLTIME_HEAL_ANIMATION_END_TIME. Starting from 0.3, the speed is 0.7 /
                    // 0.476 ≈ 1.47 per second, so the gauge is full after about 0.476 seconds at
                    // play speed 1.
                    float yokosa = (1.0f - m_AnimStartCoolTimeHealRate) / COOLTIME_HEAL_ANIMATION_END_TIME;
                    coolGaugeRateTo += yokosa * Time.deltaTime * BattleManager.Instance.MasterPlaySpeed;
                }
                else
                {
                    coolGaugeRateTo += COOL_GAUGE_MOVE_SPEED * Time.deltaTime * BattleManager.Instance.MasterPlaySpeed;
                }
                if (coolGaugeRateTo > coolGaugeRate)
                {
                    coolGaugeRateTo = coolGaugeRate;
                }
            }
            else
            {
                coolGaugeRateTo = coolGaugeRate;
            }
        }
        else
        {
            coolGaugeRateTo = coolGaugeRate;
        }
        SetCoolGaugeWidth(coolGaugeRateTo);
    }

    /// <summary>
    /// Clamps to 0..1 and writes fillAmount only when the value changes. Reaching 1 ends cool-gauge
    /// animation and the heal effect, which lets UpdateObject choose Active again.
    /// </summary>
    private void SetCoolGaugeWidth(float rate)
    {
        rate = Mathf.Clamp01(rate);
        if (m_CoolGaugeRate != rate)
        {
            m_CoolGaugeImage.fillAmount = rate;
            m_CoolGaugeRate = rate;
        }

        if (rate >= 1)
        {
            m_CoolGaugeAnimating = false;
            EndCoolTimeHealAnimation();
        }
    }

    /// <summary>
    /// Uses the same easing as the per-command gauge, but in both directions at
    /// ALL_COOL_GAUGE_MOVE_SPEED, and clears m_AllCoolGaugeAnimating once the target is reached. A
    /// maximum of zero or less yields 0 instead of dividing. Example: counter 1500 of 3000 gives
    /// 0.5; from a shown 0.8 at 1/60 s and speed 1, the value drops about 0.037 per call.
    /// </summary>
    private void UpdateAllCoolGauge(bool interpolate = false)
    {
        float allCoolGaugeRateTo = m_AllCoolGaugeRate;

        float allCoolGaugeRateNow = m_AllCoolGaugeRate;

        int reuseCounterMs = m_Player.GetAllCommandReuseCounterMs;
        int coolTimeMS = m_Player.GetMaxAllCommandReuseCounterMs;
        if (coolTimeMS > 0)
        {
            allCoolGaugeRateNow = reuseCounterMs / (float)coolTimeMS;
        }
        else
        {
            allCoolGaugeRateNow = 0;
        }

        if (interpolate)
        {
            float haba = allCoolGaugeRateNow - allCoolGaugeRateTo;
            if (haba >= 0f)
            {
                allCoolGaugeRateTo += ALL_COOL_GAUGE_MOVE_SPEED * Time.deltaTime * BattleManager.Instance.MasterPlaySpeed;
                if (allCoolGaugeRateTo > allCoolGaugeRateNow)
                {
                    allCoolGaugeRateTo = allCoolGaugeRateNow;
                    m_AllCoolGaugeAnimating = false;
                }
            }
            else
            {
                allCoolGaugeRateTo -= ALL_COOL_GAUGE_MOVE_SPEED * Time.deltaTime * BattleManager.Instance.MasterPlaySpeed;
                if (allCoolGaugeRateTo < allCoolGaugeRateNow)
                {
                    allCoolGaugeRateTo = allCoolGaugeRateNow;
                    m_AllCoolGaugeAnimating = false;
                }
            }
        }
        else
        {
            allCoolGaugeRateTo = allCoolGaugeRateNow;
        }
        SetAllCoolGaugeWidth(allCoolGaugeRateTo);
    }

    /// <summary>
    /// Clamps and writes fillAmount only on change. Unlike SetCoolGaugeWidth it leaves the
    /// animating flag alone; UpdateAllCoolGauge manages that flag itself.
    /// </summary>
    private void SetAllCoolGaugeWidth(float rate)
    {
        rate = Mathf.Clamp01(rate);
        if (m_AllCoolGaugeRate != rate)
        {
            m_AllCoolGaugeImage.fillAmount = rate;
            m_AllCoolGaugeRate = rate;
        }
    }

    // コマンドの待機時間が短縮された時に使用するアニメーション
    public void StartCoolTimeHealAnimation()
    {
        // Heal mode is entered even when the gauge is already full, but the animator is shown only
        // below full. The mode ends on the next SetCoolGaugeWidth that reaches 1.
        m_IsCoolTimeHealAnim = true;
        m_AnimStartCoolTimeHealRate = m_CoolGaugeImage.fillAmount;
        if (m_AnimStartCoolTimeHealRate < 1)
        {
            m_CoolGaugeHealAnim.gameObject.SetActive(true);

            // (1 / 0.476) × 0.8 ≈ 1.68, multiplied by master play speed. SetSpeedRate recomputes
            // this while the animator is visible.
            float speed = (1f / COOLTIME_HEAL_ANIMATION_END_TIME) * COOLTIME_HEAL_ANIMATION_TIME;
            m_CoolGaugeHealAnim.speed = speed * BattleManager.Instance.MasterPlaySpeed;
        }
    }

    // コマンドの待機時間が短縮された時のアニメーション終了
    private void EndCoolTimeHealAnimation()
    {
        // SetCoolGaugeWidth calls this each time the fill reaches 1, and it also clears heal mode.
        m_CoolGaugeHealAnim.gameObject.SetActive(false);
        m_IsCoolTimeHealAnim = false;
    }

    /// <summary>
    /// After this, UpdateObject returns early on each call until SetReceievedActivateData(true) or
    /// CancelWaitReceiveData ends the wait.
    /// </summary>
    public void WaitReceiveData()
    {
        SetWaitReceiveDataFlag(true);
    }

    public void CancelWaitReceiveData()
    {
        SetWaitReceiveDataFlag(false);
    }

    /// <summary>
    /// Acts only when the flag actually flips. Entering the wait grays the button and fills the
    /// shared gauge. Leaving it restores the look from isActive and snaps both gauges to their real
    /// values. Locked buttons skip both branches.
    /// </summary>
    void SetWaitReceiveDataFlag(bool enable)
    {
        m_PrevWaitReceiveDataFlag = m_WaitReceiveDataFlag;
        m_WaitReceiveDataFlag = enable;

        if (m_WaitReceiveDataFlag != m_PrevWaitReceiveDataFlag)
        {
            if(m_WaitReceiveDataFlag)
            {
                if (!isLocked)
                {
                    // 相手からのデータ待機になったので、ボタンを押させないようにグレー表示
                    UpdateButton(false);
                    // 全体クールは、100%の表示にする
                    SetAllCoolGaugeWidth(1f);
                }
            }
            else
            {
                if (!isLocked)
                {
                    // 相手からのデータ待ち終了したので、通常表示に戻す
                    UpdateButton(isActive);
                    UpdateCoolGauge();
                    UpdateAllCoolGauge();
                }
            }
        }
    }

    /// <summary>
    /// Every gate must pass before any listener runs. Readiness and team state are checked again
    /// against the live player and command state, because m_State changes only when UpdateObject
    /// runs.
    /// </summary>
    public void OnClickCommand()
    {
        if (m_Forbidden)
        {
            return;
        }

        if (isLocked)
        {
            return;
        }

        if (isSealed)
        {
            return;
        }

        if (m_WaitReceiveDataFlag)
        {
            return;
        }

        if (m_State != eState.Active)
        {
            return;
        }

        if (!m_Player.IsAllCommandReady)
        {
            return;
        }

        if (!m_CommandState.IsReady)

        {
            return;
        }

        TeamState teamState = BattleManager.Instance.myTeam.TeamState;
        if((TeamState.PLAY_QUEST != teamState)){
            return;
        }

        // Listeners run in this order: command, tutorial, then custom. The custom listener is
        // cleared after one call, so it fires once per registration.
        if (m_OnClickCommandListener != null)
        {
            m_OnClickCommandListener(m_Player, m_CommandState);
        }

        if (m_OnClickTutorialListener != null)
        {
            m_OnClickTutorialListener(m_TutorialBalloon);
        }

        if (m_OnCustomClickListener != null)
        {
            m_OnCustomClickListener(this);
            m_OnCustomClickListener = null;
        }
    }

    /// <summary>
    /// Has no effect until Initialize has created the arrow, which happens only in tutorial
    /// battles.
    /// </summary>
    public void SetTutorialArrow(bool enable)
    {
        if (m_TutorialArrow != null)
        {
            if (enable)
            {
                m_TutorialArrow.SetActive(true);
            }
            else
            {
                m_TutorialArrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only reparents the balloon under the balloon root, keeping its local transform. It is not
    /// stored; listeners get a balloon through the setters below.
    /// </summary>
    public void SetTutorialBaloon(BattleTutorialBalloon tutorialBalloon)
    {
        tutorialBalloon.transform.SetParent(m_RootTutorialBalloon, false);
    }

    public void SetForbidden(bool forbidden)
    {
        m_Forbidden = forbidden;
    }

    /// <summary>
    /// Also replaces the shared m_TutorialBalloon that the activate and long-tap listeners receive.
    /// </summary>
    public void SetOnClickTutorialListener(BattleTutorialBalloon tutorialBalloon, Action<BattleTutorialBalloon> onClickTutorialListener)
    {
        m_TutorialBalloon = tutorialBalloon;
        m_OnClickTutorialListener = onClickTutorialListener;
    }

    public void SetOnActiveListener(Action<BattleTutorialBalloon> onActiveListener)
    {
        m_OnActivateListener = onActiveListener;
    }

    public void SetOnCustomClickListener(Action<BattleCommandButton> onCustomClickListener)
    {
        m_OnCustomClickListener = onCustomClickListener;
    }

    /// <summary>
    /// Writes the same shared balloon field. OnLongTapDownCommand clears this listener after one
    /// call.
    /// </summary>
    public void SetOnLongTapTutorialListener(BattleTutorialBalloon tutorialBalloon, Action<BattleTutorialBalloon> onLongTapTutorialListener)
    {
        m_TutorialBalloon = tutorialBalloon;
        m_OnLongTapTutorialListener = onLongTapTutorialListener;
    }

    /// <summary>
    /// Gray skin tints the cool gauge and switches background, active background and frame to the
    /// gray sprite names (the unique set for display numbers 3 and 4). It also raises the frame 2
    /// units above the Y captured in Awake. Normal skin reverses all of this.
    /// </summary>
    private void ChangeButtonColorGray(bool _isGray)
    {
        if (!isSetCommandDispNumber)
        {
            return;
        }

        if (_isGray)
        {
            m_SpriteList[(int)eLayer.CoolGauge].color = COMMAND_COOLTIME_COLOR_GRAY;
            if (isUniqueCommand)
            {
                m_AlphaSpriteImageList[(int)eLayer.Background].SetSprite(UNIQUE_SKILL_COMMAND_BG_GRAY);
                m_AlphaSpriteImageList[(int)eLayer.ActiveBackground].SetSprite(UNIQUE_SKILL_COMMAND_BG_TOP_GRAY);
                m_AlphaSpriteImageList[(int)eLayer.Frame].SetSprite(UNIQUE_SKILL_COMMAND_FRAME_GRAY);
            }
            else
            {
                m_AlphaSpriteImageList[(int)eLayer.Background].SetSprite(COMMAND_BG_GRAY);
                m_AlphaSpriteImageList[(int)eLayer.ActiveBackground].SetSprite(COMMAND_BG_TOP_GRAY);
                m_AlphaSpriteImageList[(int)eLayer.Frame].SetSprite(COMMAND_FRAME_GRAY);
            }
            m_SpriteList[(int)eLayer.Frame].GetRectTransform().SetPosY(mFramePosY + 2);
        }
        else
        {
            m_SpriteList[(int)eLayer.CoolGauge].color = COMMAND_COOLTIME_COLOR_NORAML;
            if (isUniqueCommand)
            {
                m_AlphaSpriteImageList[(int)eLayer.Background].SetSprite(UNIQUE_SKILL_COMMAND_BG_NORMAL);
                m_AlphaSpriteImageList[(int)eLayer.ActiveBackground].SetSprite(UNIQUE_SKILL_COMMAND_BG_TOP_NORMAL);
                m_AlphaSpriteImageList[(int)eLayer.Frame].SetSprite(UNIQUE_SKILL_COMMAND_FRAME_NORMAL);
            }
            else
            {
                m_AlphaSpriteImageList[(int)eLayer.Background].SetSprite(COMMAND_BG_NORMAL);
                m_AlphaSpriteImageList[(int)eLayer.ActiveBackground].SetSprite(COMMAND_BG_TOP_NORMAL);
                m_AlphaSpriteImageList[(int)eLayer.Frame].SetSprite(COMMAND_FRAME_NORMAL);
            }
            m_SpriteList[(int)eLayer.Frame].GetRectTransform().SetPosY(mFramePosY);
        }
    }

    /// <summary>
    /// Condition effects and seals are removed before m_CommandDispNumber is zeroed, so the skin
    /// switches back to normal while the old display number is still set. The tutorial arrow and
    /// light effect are only hidden, the shout hint is destroyed, and the flick receiver stays.
    /// </summary>
    public void ClearObject()
    {
        m_State = eState.None;
        m_PrevState = eState.None;
        m_Player = null;
        m_CommandState = null;
        m_OnClickCommandListener = null;
        m_TutorialBalloon = null;
        m_OnClickTutorialListener = null;
        m_OnActivateListener = null;
        m_CoolGaugeAnimating = false;
        m_CoolGaugeHealAnim.gameObject.SetActive(false);
        SetTutorialArrow(false);
        RemoveAllCondtionEffect();
        SetEffective(false);
        ClearShout();
        ClearSealCondition();
        m_ReceivedActivateData = false;
        m_IsCoolTimeHealAnim = false;
        m_AnimStartCoolTimeHealRate = 0f;
        m_CommandDispNumber = 0;
    }

    /// <summary>
    /// Seals stack. Each call appends an entry, even for a repeated effect index, and the newest
    /// entry's icon is shown.
    /// </summary>
    public void AddSealCondition(uint effectIndex, EffectGroupID effectGroupId, string iconName)
    {
        SealInfo sealInfo = new SealInfo().SetEffectIndex(effectIndex).SetEffectGroupId(effectGroupId).SetIconName(iconName);
        m_SealInfoList.Add(sealInfo);

        SetSealIcon();
    }

    /// <summary>
    /// Searches from the end and removes only the most recent entry with this effect index.
    /// </summary>
    public void RemoveSealCondition(uint effectIndex)
    {
        for (int i = m_SealInfoList.Count - 1; i >= 0; --i)
        {
            SealInfo sealInfo = m_SealInfoList[i];
            if (sealInfo.effectIndex == effectIndex)
            {
                m_SealInfoList.RemoveAt(i);
                break;
            }
        }

        SetSealIcon();
    }

    /// <summary>
    /// Removes every entry with this icon name. Iterating backward keeps the remaining indices
    /// valid while removing.
    /// </summary>
    public void RemoveSealCondition(string iconName)
    {
        for (int i = m_SealInfoList.Count - 1; i >= 0; --i)
        {
            SealInfo sealInfo = m_SealInfoList[i];
            if (sealInfo.iconName == iconName)
            {
                m_SealInfoList.RemoveAt(i);
            }
        }

        SetSealIcon();
    }

    private void ClearSealCondition()
    {
        m_SealInfoList.Clear();
        SetSealIcon();
    }

    /// <summary>
    /// With entries present, shows the last entry's icon and the gray skin. With the list empty,
    /// hides the icon and applies the normal skin.
    /// </summary>
    private void SetSealIcon()
    {
        SealInfo sealInfo = null;
        if (m_SealInfoList.Count > 0)
        {
            sealInfo = m_SealInfoList[m_SealInfoList.Count - 1];
        }

        if (sealInfo == null)
        {
            m_SealIcon.SetSprite(string.Empty);
            m_SealIcon.gameObject.SetActive(false);
            ChangeButtonColorGray(false);
        }
        else
        {
            m_SealIcon.gameObject.SetActive(true);
            m_SealIcon.SetSprite(sealInfo.iconName);

            ChangeButtonColorGray(true);
        }
    }

    /// <summary>
    /// Any seal entry counts, which keeps UpdateObject Inactive and blocks clicks.
    /// </summary>
    private bool isSealed
    {
        get
        {
            return m_SealInfoList.Count > 0;
        }
    }

    /// <summary>
    /// Overload that places the effect at the zero position.
    /// </summary>
    public void SetCondtionEffect(EffectData effectData, GameObject obj, bool _isGrayBtn = false)
    {
        SetCondtionEffect(effectData, obj, Vector3.zero, _isGrayBtn);
    }

    /// <summary>
    /// Instantiates a copy of obj under m_Root at setPos; a null prefab is ignored. Earlier effects
    /// of the same group are hidden but stay stored, so they still count for paralysis and gray.
    /// Gray applies if this call, a seal or any stored entry asks for it. A repeated EffectIndex
    /// replaces the stored entry.
    /// </summary>
    public void SetCondtionEffect(EffectData effectData, GameObject obj, Vector3 setPos, bool _isGrayBtn = false)
    {
        if (obj == null)
        {
            return;
        }

        GameObject objEffect = Instantiate(obj);

        objEffect.transform.SetParent(m_Root, false);
        objEffect.transform.SetPos(setPos);

        bool isGrayBtn = _isGrayBtn || isSealed;

        //リストに状態異常　使用可・不可情報があるか確認する
        List<EffectObject> effectObjectList = mConditionDic.Values.ToList();
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            if (effectObjectList[i].mIsGrayBtn)
            {
                isGrayBtn = true;
            }

            if (effectObjectList[i].IsSameEffect(effectData.EffectGroupId))
            {
                //既にエフェクトが表示されているものなら一つ前を非表示にする
                effectObjectList[i].mEffectObject.gameObject.SetActive(false);
            }
        }

        // Stores the caller's own flag, not the combined value, so seals are accounted for
        // separately each time gray is recomputed.
        mConditionDic[effectData.EffectIndex] = new EffectObject(effectData, objEffect, _isGrayBtn);

        ChangeButtonColorGray(isGrayBtn);
    }

    /// <summary>
    /// Destroys and forgets the effect if it is present, then recomputes gray from the seals and
    /// the remaining entries. An unknown index only triggers the recompute.
    /// </summary>
    public void RemoveCondtionEffect(uint effectIndex)
    {
        if (mConditionDic.ContainsKey(effectIndex))
        {
            mConditionDic[effectIndex].DestroyEffect();
            mConditionDic.Remove(effectIndex);
        }

        bool isGrayBtn = false;
        isGrayBtn = isGrayBtn || isSealed;

        //リストに状態異常　使用可・不可情報があるか確認する
        List<EffectObject> effectObjectList = mConditionDic.Values.ToList();
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            if (effectObjectList[i].mIsGrayBtn)
            {
                isGrayBtn = true;
            }
        }

        ChangeButtonColorGray(isGrayBtn);

    }

    /// <summary>
    /// Destroys every effect object and requests the normal skin, which ChangeButtonColorGray
    /// ignores while no display number is set.
    /// </summary>
    public void RemoveAllCondtionEffect()
    {
        List<EffectObject> effectObjectList = mConditionDic.Values.ToList();
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            effectObjectList[i].DestroyEffect();
        }

        mConditionDic.Clear();
        ChangeButtonColorGray(false);
    }

    /// <summary>
    /// True if any stored effect is in the STON group, including hidden ones.
    /// </summary>
    private bool IsParalysis()
    {
        bool result = false;

        if (mConditionDic.Count > 0)
        {
            List<EffectObject> effectObjectList = mConditionDic.Values.ToList();
            for (int i = 0; i < effectObjectList.Count; i++)
            {
                if (effectObjectList[i].IsParalysis())
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Toggles the unique-command light effect; buttons without one ignore the call.
    /// </summary>
    public void SetEffective(bool isEffective)
    {
        if (m_EffectiveEffect != null)
        {
            m_EffectiveEffect.SetActive(isEffective);
        }
    }

    /// <summary>
    /// Works only in PLAY_QUEST and on an unlocked button; sealing, forbidding and cool time do not
    /// block it. It reports the press as true, and the tutorial long-tap listener fires only once.
    /// </summary>
    public void OnLongTapDownCommand()
    {
        TeamState teamState = BattleManager.Instance.myTeam.TeamState;
        if ((TeamState.PLAY_QUEST != teamState))
        {
            return;
        }

        if (isLocked)
        {
            return;
        }

        if (m_OnLongTapListener != null)
        {
            m_OnLongTapListener(this, true);
        }
        
        if (m_OnLongTapTutorialListener != null)
        {
            m_OnLongTapTutorialListener(m_TutorialBalloon);
            m_OnLongTapTutorialListener = null;
        }
    }

    /// <summary>
    /// Reports the release as false. UpdateObject also calls this on every pass outside PLAY_QUEST,
    /// so the listener can receive repeated false calls.
    /// </summary>
    public void OnLongTapUpCommand()
    {
        if (isLocked)
        {
            return;
        }

        if (m_OnLongTapListener != null)
        {
            m_OnLongTapListener(this, false);
        }
    }

    /// <summary>
    /// 選択時の吹き出しに表示する用MasterData返す
    /// </summary>
    public MasterCommand.MasterCommandData GetMasterData()
    {
        return m_MstData;
    }

    /// <summary>
    /// The light effect always follows the master play speed, while animators in m_AnimatorList
    /// take speedRate. The heal animator is re-timed only while it is visible.
    /// </summary>
    public void SetSpeedRate(float speedRate)
    {
        if (m_EffectiveAnimation != null)
        {
            m_EffectiveAnimation.speed = BattleManager.Instance.MasterPlaySpeed;
        }

        for (int i = 0; i < m_AnimatorList.Count; ++i)
        {
            m_AnimatorList[i].speed = speedRate;
        }

        if (m_CoolGaugeHealAnim.gameObject.activeSelf)
        {
            float speed = (1f / COOLTIME_HEAL_ANIMATION_END_TIME) * COOLTIME_HEAL_ANIMATION_TIME;
            m_CoolGaugeHealAnim.speed = speed * BattleManager.Instance.MasterPlaySpeed;
        }
    }

    /// <summary>
    /// Creates the shout hint once from Resources, parents it to this object at scale 2.5 and
    /// anchored position (-10, 100), and hides it. Moving it to the first sibling makes it render
    /// behind the button. The flick receiver is also added only once, with FlickTime 1.
    /// </summary>
    private void InitShout()
    {
        if (this.m_HowToShout == null)
        {
            this.m_HowToShout = Instantiate(Resources.Load<GameObject>("Battle/UIComponent/HowToShout"));
            var shoutRt = m_HowToShout.GetRectTransform();
            shoutRt.SetParent(this.transform, false);
            shoutRt.localScale = new Vector3(2.5f, 2.5f, 1.0f);
            shoutRt.anchoredPosition = new Vector2(-10, 100);
            shoutRt.SetAsFirstSibling();
            this.m_HowToShout.SetActive(false);
        }

        if (this.m_FlickReceiver == null)
        {
            this.m_FlickReceiver = this.m_Root.gameObject.AddComponent<FlickReceiver>();
            this.m_FlickReceiver.FlickTime = 1f;
            this.m_FlickReceiver.OnFlick.AddListener(OnFlickCommand);
        }
    }

    /// <summary>
    /// Destroyed immediately. A later InitShout sees the destroyed reference as null and builds the
    /// hint again.
    /// </summary>
    private void ClearShout()
    {
        if (this.m_HowToShout != null)
        {
            DestroyImmediate(this.m_HowToShout);
        }
    }

    /// <summary>
    /// Only flicks whose Degree lies between 45 and 135 inclusive reach the flick listener; the
    /// angle convention is FlickReceiver's.
    /// </summary>
    private void OnFlickCommand(FlickEventData eventData)
    {
        if (45 <= eventData.Degree && eventData.Degree <= 135)
        {
            if (this.m_OnFlickListener != null)
            {
                this.m_OnFlickListener(this);
            }
        }
    }

    /// <summary>
    /// Changes activity only when it differs, and does nothing before InitShout has created the
    /// hint.
    /// </summary>
    public void SetHowToShoutVisible(bool visible)
    {
        if (this.m_HowToShout != null && this.m_HowToShout.activeSelf != visible)
        {
            this.m_HowToShout.SetActive(visible);
        }
    }

    public void SetOnLongTapListener(Action<BattleCommandButton, bool> onLongTapListener)
    {
        this.m_OnLongTapListener = onLongTapListener;
    }

    public void SetOnFlickListener(Action<BattleCommandButton> onFlickListener)
    {
        this.m_OnFlickListener = onFlickListener;
    }

    /// <summary>
    /// UpdateObject reads and consumes this only during a wait. A true set outside a wait persists,
    /// and the next wait then ends on the first update.
    /// </summary>
    public void SetReceievedActivateData(bool received)
    {
        this.m_ReceivedActivateData = received;
    }
}
