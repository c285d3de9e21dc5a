/*
 * Runs the battle screen's UI layer on top of the shared battle-menu base: it builds the main
 * view, plays queued new-entry animations, shows the start countdown, the result screen and the
 * replay controls, and drives the scripted free-play tutorial. Creation is asynchronous: Create
 * starts a coroutine, and UpdateData does nothing until that coroutine sets the created flag,
 * while ClearObjects stops pending coroutines, removes tutorial UI and resets the flag. Tutorial
 * progress arrives as state values through SetTutorialStep, which routes each state to one of six
 * step handlers. These handlers show text balloons keyed by state name, block or unblock command
 * buttons, pause play speed until a chosen button is tapped, and queue timed repeat balloons that
 * UpdateData counts down. Countdown, result and replay views are loaded from Resources on first
 * use and parented under fixed entries of the base class's root layer list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using UnityEngine.UI;
using ASClientOperations.Room.Game.TutorialBattle;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;

/// <summary>
/// Battle-screen menu that registers itself with BattleManager on awake and is then driven from
/// outside through Create, UpdateData, SetTutorialStep and the countdown, result and replay calls.
/// </summary>
public class BattleMenu : BaseBattleMenu
{
    /// <summary>
    /// Main battle view; it builds the command buttons and team displays, and the tutorial code
    /// reads its buttons and transforms.
    /// </summary>
    [SerializeField]
    private BattleMainView m_MainView = null;
    /// <summary>
    /// Plays the join animations; OnStart hands it PlayNextEntryAnimation so it can pull the next
    /// queued list.
    /// </summary>
    [SerializeField]
    private BattleNewEntry m_NewEntry = null;
    [SerializeField]
    private BattleDebugMenu m_PrefabDebugMenu = null;

    /// <summary>
    /// Handle of the running CreateCoroutine; non-null means a creation is in progress, and Create
    /// refuses to start a second one.
    /// </summary>
    private Coroutine mCreateCoroutine = null;
    /// <summary>
    /// Handle of the nested main-view creation coroutine, kept so ClearObjects can stop it mid-way.
    /// </summary>
    private Coroutine mViewCoroutine = null;

    /// <summary>
    /// Mask canvas passed on to the result view when it is created.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_MaskCanvas;

    /// <summary>
    /// Set only at the end of a successful CreateCoroutine and reset by ClearObjects; UpdateData
    /// returns early while it is false.
    /// </summary>
    private bool mIsCreated;
    /// <summary>
    /// True while an entry animation is playing, so new lists are only queued; cleared when
    /// PlayNextEntryAnimation finds the queue empty.
    /// </summary>
    private bool m_IsPlayingEntryAnimation = false;
    /// <summary>
    /// Pending join lists, played one list at a time in arrival order.
    /// </summary>
    private Queue<IList<BattleNewEntryPlayer.NewEntryUserData>> m_EntryUserQueue = new Queue<IList<BattleNewEntryPlayer.NewEntryUserData>>();

    [SerializeField]
    private BattleMessage m_BattleMessage = null;

    /// <summary>
    /// Text keys for the four command-button balloons of the skill-info tutorial step; they double
    /// as keys in the command-button balloon dictionary, so each may be registered once at a time.
    /// </summary>
    private const string TUTORIAL5_FREE_MAIN_ATTACK_KEY     = "Tutorial_Battle_FREEPLAY_5_96";
    private const string TUTORIAL5_FREE_MAIN_SHIELD_KEY     = "Tutorial_Battle_FREEPLAY_5_98";
    private const string TUTORIAL5_FREE_SUB_ATTACK_KEY      = "Tutorial_Battle_FREEPLAY_5_97";
    private const string TUTORIAL5_FREE_SUB_BREAK_KEY       = "Tutorial_Battle_FREEPLAY_5_99";

    /// <summary>
    /// Template balloon; it is deactivated on awake and every tutorial balloon is a clone of it.
    /// </summary>
    [SerializeField]
    private BattleTutorialBalloon m_PrefabTutorialBalloon = null;
    [SerializeField]
    private BattleTutorialAttention m_PrefabTutorialAttention = null;

    /// <summary>
    /// Balloons anchored to team UI or a transform, keyed by their text key ("Tutorial_Battle_"
    /// plus the state name), so CloseTutorialBalloon can find them by state.
    /// </summary>
    private Dictionary<string, TutorialBalloonData> m_TutorialBalloonDict = new Dictionary<string, TutorialBalloonData>();
    /// <summary>
    /// The single attention marker currently shown; ShowTutorialAttention sets it and
    /// CloseTutorialAttention destroys it.
    /// </summary>
    private BattleTutorialAttention m_Attention = null;
    /// <summary>
    /// Command buttons the tutorial works on, filled by CreateCoroutine in tutorial rooms; the step
    /// handlers look up buttons here by command id and user id.
    /// </summary>
    private List<BattleCommandButton> m_TutorialUseButtonList = new List<BattleCommandButton>();
    /// <summary>
    /// Pending repeat balloons; UpdateTutorial counts each one down and runs its callback once when
    /// it expires.
    /// </summary>
    private List<EndlessBalloonData> m_EndlessBalloonDataList = new List<EndlessBalloonData>();
    private const float DURATION_REDISPLAY = 9.0f;

    /// <summary>
    /// Balloons attached to command buttons, keyed by text key; Dictionary.Add throws on a key
    /// already present, so a key must be closed or cleared before it is shown again.
    /// </summary>
    private Dictionary<string, BattleTutorialBalloon> m_CommandBtnBalloonDict = new Dictionary<string, BattleTutorialBalloon>();
    /// <summary>
    /// Default delay in seconds before WaitSetTutorialButton unlocks a button.
    /// </summary>
    private const float TUTORIAL_WAIT_TIME = 0.6f;
    private HowToBattlePopup m_HowToBattlePopup = null;
    /// <summary>
    /// Last command button tapped during the skill-info step; the custom click listener set there
    /// stores it and a later step reads it.
    /// </summary>
    private BattleCommandButton m_SelectedButtonForTutorial5 = null;

    /// <summary>
    /// Countdown view, loaded on first need by SetCountdownTeam and updated from UpdateData while
    /// present.
    /// </summary>
    private BattleCountdownStart m_CountdownStart = null;
    private BattleGameResult2 m_GameResult = null;

    /// <summary>
    /// Replay controls, created by BindReplay; PauseReplay and ShowEndReplay use it as is.
    /// </summary>
    private BattleReplay m_ReplayMenu = null;
    /// <summary>
    /// Seconds ShowEndReplay waits before showing the replay end object.
    /// </summary>
    private const float DELAY_SHOW_REPLAY_END = 4f;

    public BattleMainView MainView { get { return m_MainView; } }
    public bool isCreated { get { return mIsCreated; } }

    public BattleMessage BattleMessage { get { return m_BattleMessage; } }

    /// <summary>
    /// Registers this menu with BattleManager and hides both prefab templates. Instantiate copies
    /// the active state of its source, which is why every clone made later is activated explicitly.
    /// </summary>
    public override void OnAwake()
    {
        base.OnAwake();
        BattleManager.Instance.SetBattleMenu(this);
        m_PrefabTutorialBalloon.gameObject.SetActive(false);
        m_PrefabTutorialAttention.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands the entry view the callback it uses to request the next queued join list.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        m_NewEntry.Initialize(PlayNextEntryAnimation);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Tears down the view so the menu can be created again: clears the main view, stops both
    /// creation coroutines, removes every tutorial balloon, the attention marker and the how-to
    /// popup, and resets the created flag so UpdateData stops working until the next Create
    /// finishes.
    /// </summary>
    public override void ClearObjects()
    {
        base.ClearObjects();

        m_MainView.Clear();

        // Stopping the coroutines first keeps a half-finished creation from setting the created
        // flag or calling onComplete after the clear.
        if (mViewCoroutine != null)
        {
            StopCoroutine(mViewCoroutine);
        }
        mViewCoroutine = null;

        if (mCreateCoroutine != null)
        {
            StopCoroutine(mCreateCoroutine);
        }
        mCreateCoroutine = null;

        CloseAllTutorialBalloon();
        CloseTutorialAttention();
        CloseHowToBattlePopup();

        mIsCreated = false;
    }

    /// <summary>
    /// Starts building the menu; the call is ignored while a creation is already running or while
    /// this GameObject is inactive, since Unity cannot start a coroutine on an inactive object.
    /// onClickCommand goes to the main view and onComplete runs once creation has finished.
    /// </summary>
    public void Create(System.Action<BattlePlayer, CommandState> onClickCommand, System.Action onComplete)
    {
        if ((mCreateCoroutine != null) || (gameObject.activeSelf == false))
        {
            return;
        }
        mCreateCoroutine = StartCoroutine(CreateCoroutine(onClickCommand, onComplete));
    }
    /// <summary>
    /// Creates the base objects, waits for the main view to build its buttons, then in tutorial
    /// rooms collects the tutorial buttons and hides the team simplicity list. Without a main
    /// player it ends without setting the created flag or calling onComplete.
    /// </summary>
    private IEnumerator CreateCoroutine(System.Action<BattlePlayer, CommandState> onClickCommand, System.Action onComplete)
    {
        BattlePlayer myMainPlayer = BattleManager.Instance.MyMainPlayer;
        if (myMainPlayer == null)
        {
            // Waits one frame so the handle assigned in Create exists before it is cleared.
            yield return null;
            mCreateCoroutine = null;
            yield break;
        }

        base.CreateObjects();
        // The handle is stored before yielding on it so ClearObjects can stop the nested creation
        // while it runs.
        mViewCoroutine = StartCoroutine(m_MainView.Create(onClickCommand));
        yield return mViewCoroutine;
        mViewCoroutine = null;

        // Only tutorial rooms fill the tutorial button list; in other rooms it stays as it was,
        // and the tutorial handlers loop over whatever it holds.
        if (BattleManager.Instance.RoomType == eBattleRoomType.Tutorial)
        {
            m_TutorialUseButtonList.Clear();
            // The list is replaced by the one the main view returns, so the Clear on the line
            // above empties the previous list object, not the new one.
            m_TutorialUseButtonList = m_MainView.GetUsefullCommandButtons(0);

            MainView.TeamSimplicityList.gameObject.SetActive(false);
        }

        // The flag is set before onComplete so the callback can already call UpdateData and have
        // it run.
        mIsCreated = true;
        if (onComplete != null)
        {
            onComplete();
        }
        mCreateCoroutine = null;

    }

    /// <summary>
    /// Per-update refresh, ignored until creation has finished. It refreshes the base objects and
    /// the main view, then the countdown and result views if they exist, runs the repeat-balloon
    /// timers in tutorial battles, and finally the battle message.
    /// </summary>
    public void UpdateData()
    {
        if (mIsCreated == false)
        {
            return;
        }
        UpdateObjects();

        m_MainView.UpdateObject();

        if (m_CountdownStart != null)
        {
            m_CountdownStart.UpdateData();
        }

        if (BattleManager.Instance.isTutorial)
        {
            UpdateTutorial();
        }

        if (m_GameResult != null)
        {
            m_GameResult.UpdateData();
        }
        m_BattleMessage.UpdateData();
    }

    /// <summary>
    /// Adds a join list to the queue and starts playback only when nothing is playing; otherwise
    /// the list waits until the entry view calls back through PlayNextEntryAnimation. Example: list
    /// A arrives and plays at once, list B arrives during A and waits, and B starts when A's
    /// callback runs.
    /// </summary>
    public void PlayNewEntryAnimation(IList<BattleNewEntryPlayer.NewEntryUserData> entryUserData)
    {
        m_EntryUserQueue.Enqueue(entryUserData);
        if (m_IsPlayingEntryAnimation == false)
        {
            PlayNextEntryAnimation();
        }
    }

    /// <summary>
    /// Takes the next list off the queue and plays it. An empty queue ends playback and clears the
    /// playing flag; empty lists and lists whose first user has neither listed team type are
    /// skipped by calling this method again, so one call can run through several lists.
    /// </summary>
    private void PlayNextEntryAnimation()
    {
        if (m_EntryUserQueue.Count <= 0)
        {
            m_IsPlayingEntryAnimation = false;
            return;
        }
        m_IsPlayingEntryAnimation = true;

        IList<BattleNewEntryPlayer.NewEntryUserData> joinUserList = m_EntryUserQueue.Dequeue();
        if (joinUserList.Count > 0)
        {
            // The first user's team decides which animation plays for the whole list. Other team
            // types play nothing and move on to the next queued list.
            switch (joinUserList[0].TeamType)
            {
                case ASClientOperations.Room.Game.Base.TeamType.TEAM_2:
                    m_NewEntry.PlayEntryEnemy(joinUserList);
                    break;
                case ASClientOperations.Room.Game.Base.TeamType.TEAM_1:
                    m_NewEntry.PlayEntryUser(joinUserList);
                    break;
                default:
                    PlayNextEntryAnimation();
                    break;
            }
        }
        else
        {
            PlayNextEntryAnimation();
        }
    }

    /// <summary>
    /// Both calls are passed straight on to the main view.
    /// </summary>
    public void WaitReceiveData(bool isMain) { MainView.WaitReceiveData(isMain); }
    public void CancelWaitReceiveData() { MainView.CancelWaitReceiveData(); }

    /// <summary>
    /// Applies the new speed to the base, the main view and the entry animation view alike, so
    /// their animations stay at the same rate.
    /// </summary>
    public override void SetSpeedRate(float speedRate, bool isSlow)
    {
        base.SetSpeedRate(speedRate, isSlow);
        m_MainView.SetSpeedRate(speedRate);
        m_NewEntry.SetSpeedRate(speedRate);
    }

    #region Tutorial

    /// <summary>
    /// Routes a tutorial state to the step handler that owns it; states not listed here do nothing.
    /// oldState is not used in this method.
    /// </summary>
    public void SetTutorialStep(eTutorialState state, eTutorialState oldState)
    {
        switch (state)
        {
            case eTutorialState.FREEPLAY_WAIT_AttackStep3:
            case eTutorialState.FREEPLAY_WAIT_AttackStep4:
            case eTutorialState.FREEPLAY_WAIT_AttackOneMin:
            case eTutorialState.FREEPLAY_WAIT_AttackStepFinish:
            case eTutorialState.FREEPLAY_WAIT_AttackStepSuccess:
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand1:
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_HIT1:
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand2:
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_HIT2:
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_PlayCommand1:
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_HIT1:
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_PlayCommand2:
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_HIT2:
                SetTutorialStep1(state);
                break;
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_NoReceiveWait:
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_HIT1:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_OneThousandWait:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AttackStart:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_HIT1:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_HIT2:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AfterFirstHit:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AttackAfterFirstHit:
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_OneThousandWait:
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_AttackStart:
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_NoReceiveWait:
                SetTutorialStep2(state);
                break;
            case eTutorialState.FREEPLAY_RECEIVE_Receive_PlayCommand1:
            case eTutorialState.FREEPLAY_RECEIVE_Receive_AlternativeAttack:
            case eTutorialState.FREEPLAY_RECEIVE_Receive_AlternativeBurstDamage:
            case eTutorialState.FREEPLAY_RECEIVE_FinishAfterTreasureReceive:
            case eTutorialState.FREEPLAY_RECEIVE_FinishOut:
            case eTutorialState.FREEPLAY_SKILL_STEP3_SHIELD_UP:
            case eTutorialState.FREEPLAY_RECEIVE_NoReceiveTreasure:
            case eTutorialState.FREEPLAY_RECEIVE_Wait:
                SetTutorialStep3(state);
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV:
            case eTutorialState.FREEPLAY_SKILL_STEP4_Buff_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_SHIELD_UP:
            case eTutorialState.FREEPLAY_MANUAL_PlayCommand1:
            case eTutorialState.FREEPLAY_MANUAL_1:
            case eTutorialState.FREEPLAY_MANUAL_2:
            case eTutorialState.FREEPLAY_INFO_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF:
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV:
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_Buff:
            case eTutorialState.FREEPLAY_SKILL_STEP4_Buff:
                SetTutorialStep4(state);
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_INFO:
            case eTutorialState.FREEPLAY_SKILL_STEP4_INFO_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_RESULT:
            case eTutorialState.FREEPLAY_SKILL_STEP3_RESULT:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_3:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_4:
            case eTutorialState.FREEPLAY_SKILL_STEP3_INFO:
            case eTutorialState.FREEPLAY_SKILL_STEP3_INFO_2:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO:
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_2:
                SetTutorialStep5(state);
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_PlayCommand1:
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_HP:
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit:
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_3:
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_3:
            case eTutorialState.FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DELETE_RECEIVE:
            case eTutorialState.FREEPLAY_SKILL_STEP3_DELETE_RECEIVE_2:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_1:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_2:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_3:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_4:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_5:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_6:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_7:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_8:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_9:
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_10:
                SetTutorialStep6(state);
                break;
        }
    }

    /// <summary>
    /// Unlocks one tutorial button after a wait: it clears its forbidden flag, shows its arrow and
    /// sets the listener that runs when it is tapped. count uses -1 as the "no value" marker, so
    /// the default waits TUTORIAL_WAIT_TIME (0.6 s) while a caller passing 4f waits 4 s.
    /// </summary>
    private IEnumerator WaitSetTutorialButton(BattleCommandButton _btn, System.Action<BattleTutorialBalloon> _clickTutorialListener, float count = -1f)
    {
        var waitTime = TUTORIAL_WAIT_TIME;
        if (count != -1f)
        {
            waitTime = count;
        }

        yield return new WaitForSeconds(waitTime);
        _btn.SetForbidden(false);
        _btn.SetTutorialArrow(true);
        _btn.SetOnClickTutorialListener(null, _clickTutorialListener);
    }
    #region Step Tutorial
    /// <summary>
    /// Handles the team-attack and wait states of the first free-play part: it blocks buttons,
    /// shows balloons on team displays that close after a few seconds, and pauses play until the
    /// player taps the HealTeamAdd1 button.
    /// </summary>
    private void SetTutorialStep1(eTutorialState tutorialState)
    {

        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand1:
                {
                    // All tutorial buttons are blocked so the player cannot act before the next
                    // step allows it.
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        m_TutorialUseButtonList[i].SetForbidden(true);
                    }
                }
                break;

            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_HIT1:
                {
                    // Show and close are called together: the close call removes the dictionary
                    // entry at once and passes the delay of 3 seconds to the balloon's own Close,
                    // so it stays visible that long while the key is already free to be shown
                    // again.
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.5f, new Vector2(0, -45f), 0, TextAnchor.UpperCenter);
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_PlayCommand2:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-58.0f, -100.0f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentTeamAttack_HIT2:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-45.0f, 68.0f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_PlayCommand1:
                {
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        m_TutorialUseButtonList[i].SetForbidden(true);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_HIT1:
                {
                    // This balloon has no timed close; the button's tap listener closes it with no
                    // delay.
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-88f, -75f), 0, TextAnchor.UpperCenter);
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                        // Every button with this command id gets the delayed unlock, and the tap
                        // listener closes the balloon, hides all arrows and sets play speed back
                        // to 1.
                        if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
                        {
                            StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialBalloon(eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_HIT1, 0f);
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        }
                    }
                    // Play speed goes to 0 right after the unlock is scheduled, so the battle
                    // stands still until the player taps the unlocked button.
                    BattleManager.Instance.ChangePlaySpeed(0f);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_PlayCommand2:
                break;
            case eTutorialState.FREEPLAY_ATTACK_MyTeamAttack_HIT2:
                {
                    // This balloon points at the first enemy team and is only shown while the
                    // treasure is held by a team other than the player's.
                    if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.38f, new Vector2(65f, -50f));
                        CloseTutorialBalloon(tutorialState, 5);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_WAIT_AttackStep3:
                break;
            case eTutorialState.FREEPLAY_WAIT_AttackStep4:
                {
                    if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.38f, new Vector2(65.0f, 10.0f));
                        CloseTutorialBalloon(tutorialState, 3);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_WAIT_AttackOneMin:
                {
                    if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.44f, new Vector2(65.0f, 10.0f));
                        CloseTutorialBalloon(tutorialState, 3);
                    }
                    // Queues a repeat balloon for the HealTeamAdd1 button that appears after 4
                    // seconds of battle time; it is queued whoever holds the treasure.
                    m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon1, 4));
                }
                break;
            case eTutorialState.FREEPLAY_WAIT_AttackStepSuccess:
                {
                    // Anchored to the team status transform, so this goes through the Transform
                    // overload, which does nothing when that transform is null.
                    ShowTutorialBalloon(tutorialState, m_MainView.GetTeamStatus().GetRectTransform(), eTutorialBalloonPosition.Top, 0.5f, new Vector2(0, 40f));
                    CloseTutorialBalloon(tutorialState, 4);
                }
                break;
        }
    }
    /// <summary>
    /// Attaches a balloon to the first HealTeamAdd1 button. Tapping the button closes the balloon
    /// and only deactivates it, so the button's active listener can switch the same instance back
    /// on. The key is fixed, so a second call before the dictionary is cleared would make Add
    /// throw.
    /// </summary>
    private void ShowRepeatTutorialBalloon1()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_1_99";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                balloon.gameObject.SetActive(true);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

        

    /// <summary>
    /// Handles the sub-attack states: blocks buttons while waiting, shows balloons on both teams,
    /// and pauses play until the player taps the DownAdd1 button, using an attention marker over
    /// the HealTeamAdd1 command balloon.
    /// </summary>
    private void SetTutorialStep2(eTutorialState tutorialState) {
        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_OneThousandWait:
                {
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        m_TutorialUseButtonList[i].SetForbidden(true);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AttackStart:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(50f, -75f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_HIT1:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.85f, new Vector2(0f, 88f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_HIT2:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Top, 0.75f, new Vector2(0, 20.0f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_NoReceiveWait:
                {
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        m_TutorialUseButtonList[i].SetForbidden(true);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AfterFirstHit:
                break;
            case eTutorialState.FREEPLAY_ATTACK_OpponentSubAttack_AttackAfterFirstHit:
                {
                    // The attention marker is placed over the HealTeamAdd1 command balloon from
                    // BattleManager, while the button actually unlocked below is DownAdd1.
                    ShowTutorialAttention(CommandID.HealTeamAdd1, false, tutorialState, eTutorialBalloonPosition.Right, 0.35f, new Vector2(70f, 0f));
                    for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                    {
                        BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                        if (TutorialCommandButton.commandId == CommandID.DownAdd1)
                        {
                            StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialAttention();
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        }
                    }
                    BattleManager.Instance.ChangePlaySpeed(0f);
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_OneThousandWait:
                break;
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_AttackStart:
                {
                    // Shown only while the player's team holds the treasure; the repeat balloon at
                    // HIT1 is queued in either case.
                    if (BattleManager.Instance.treasureOwnerTeamId == BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.35f, new Vector2(-85f, -50f));
                        CloseTutorialBalloon(tutorialState, 3);
                    }
                }
                break;
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_NoReceiveWait:
                break;
            case eTutorialState.FREEPLAY_ATTACK_MySubAttack_HIT1:
                {
                    if (BattleManager.Instance.treasureOwnerTeamId == BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(50f, 90.0f));
                        CloseTutorialBalloon(tutorialState, 2);
                    }
                    // The DownAdd1 repeat balloon appears after 3 seconds of battle time.
                    m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon2, 3));
                }
                break;
        }
    }
    /// <summary>
    /// Same pattern as the first repeat balloon, attached to the first DownAdd1 button under its
    /// own key.
    /// </summary>
    private void ShowRepeatTutorialBalloon2()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.DownAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_2_99";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                balloon.gameObject.SetActive(true);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

    /// <summary>
    /// Handles the receive states: balloons on the player's team, the how-to popup when no treasure
    /// was received, and two repeat balloons once the part ends.
    /// </summary>
    private void SetTutorialStep3(eTutorialState tutorialState) {
        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_RECEIVE_Receive_PlayCommand1:
                break;
            case eTutorialState.FREEPLAY_RECEIVE_Receive_AlternativeAttack:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.5f, new Vector2(65f, -50f));
                    CloseTutorialBalloon(tutorialState, 4.5f);
                }
                break;
            case eTutorialState.FREEPLAY_RECEIVE_Receive_AlternativeBurstDamage:
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.35f, new Vector2(-75, -50.0f));
                    CloseTutorialBalloon(tutorialState, 3);
                }
                break;
            case eTutorialState.FREEPLAY_RECEIVE_NoReceiveTreasure:
            {
                // Opens the how-to popup as an exclusive popup and moves it to the first sibling
                // slot, which puts it behind its siblings in UI draw order; play is paused until
                // FinishAfterTreasureReceive hides it and sets speed back to 1.
                m_HowToBattlePopup = MenuManager.OpenExclusivePopup<HowToBattlePopup>(null);
                m_HowToBattlePopup.transform.SetAsFirstSibling();
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
            break;
            case eTutorialState.FREEPLAY_RECEIVE_Wait:
                break;
            case eTutorialState.FREEPLAY_RECEIVE_FinishAfterTreasureReceive:
                {
                    CloseHowToBattlePopup();
                    BattleManager.Instance.ChangePlaySpeed(1f);
                }
                break;
            case eTutorialState.FREEPLAY_RECEIVE_FinishOut:
                {
                    if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Top, 0.85f, new Vector2(0f, 100f));
                        CloseTutorialBalloon(tutorialState, 3);
                    }
                    // Two repeat balloons are queued with equal delays of 4 seconds, so both
                    // appear in the same update, one on the HealTeamAdd1 button and one on
                    // DownAdd1.
                    m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon3Attack, 4));
                    m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon3Shield, 4));
                }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_SHIELD_UP:
                {
                    if (BattleManager.Instance.treasureOwnerTeamId == BattleManager.Instance.myTeamId)
                    {
                        ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.85f, new Vector2(0f, 70f));
                        CloseTutorialBalloon(tutorialState, 4.5f);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Repeat balloon on the first HealTeamAdd1 button, with the same tap-to-hide and reactivate
    /// behaviour as the earlier repeat balloons.
    /// </summary>
    private void ShowRepeatTutorialBalloon3Attack()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_3_98";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                balloon.gameObject.SetActive(true);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) => {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }
    /// <summary>
    /// Repeat balloon on the first DownAdd1 button under its own key.
    /// </summary>
    private void ShowRepeatTutorialBalloon3Shield()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.DownAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_3_99";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                balloon.gameObject.SetActive(true);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) => {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }
    /// <summary>
    /// Handles the manual and skill states of the fourth part: blocks buttons, shows balloons on
    /// both teams, and in two states pauses or guides the player to a specific button.
    /// </summary>
    private void SetTutorialStep4(eTutorialState tutorialState)
    {
        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_MANUAL_PlayCommand1:
            {
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    m_TutorialUseButtonList[i].SetForbidden(true);
                }
            }
            break;
            case eTutorialState.FREEPLAY_MANUAL_1:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.8f, new Vector2(0, -30.0f));
                CloseTutorialBalloon(tutorialState, 3);
            }
            break;
            case eTutorialState.FREEPLAY_MANUAL_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-45.0f, -55.0f));
                CloseTutorialBalloon(tutorialState, 3);
            }
            break;
            case eTutorialState.FREEPLAY_INFO_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.8f, new Vector2(0, -25.0f));
                CloseTutorialBalloon(tutorialState, 3);
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF:
                break;
            // Unlike the other tap-guided states, this one does not pause play and the listener
            // does not change the speed; it only closes the balloon and hides the arrows.
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-75f, -50f));
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList [i];
                    if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialBalloon(eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_2, 0f);
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                            }));
                    }
                }
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_Buff:
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_Buff:
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF:
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_2:
            {
                // Marks the DownAdd1 command balloon and unlocks the AtkTeamAdd1 button; tapping
                // it also clears the forbidden flag on all tutorial buttons before play resumes.
                ShowTutorialAttention(CommandID.DownAdd1, false, tutorialState, eTutorialBalloonPosition.Right, 0.35f, new Vector2(65f, 0f));
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.AtkTeamAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialAttention();
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                    m_TutorialUseButtonList[j].SetForbidden(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV:
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.5f, new Vector2(65.0f, -10.0f));
                CloseTutorialBalloon(tutorialState, 5);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV:
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_Buff_2:
            {
                if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.5f, new Vector2(80f, 10f));
                    CloseTutorialBalloon(tutorialState, 4);
                }
                // Queues repeat balloons on the HealTeamAdd1 and AtkTeamAdd1 buttons, both after 5
                // seconds of battle time.
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon4Attack, 5));
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon4Break, 5));
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_SHIELD_UP:
            {
                if (BattleManager.Instance.treasureOwnerTeamId == BattleManager.Instance.myTeamId)
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.85f, new Vector2(0f, 70f));
                    CloseTutorialBalloon(tutorialState, 4.5f);
                }
            }
                break;
        }
    }
    /// <summary>
    /// Creates the balloon for the first HealTeamAdd1 button but shows it only if the button is
    /// active; the active listener shows it again whenever the button becomes active, so the
    /// balloon follows the button's state.
    /// </summary>
    private void ShowRepeatTutorialBalloon4Attack()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_4_98";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                if (TutorialCommandButton.isActive)
                {
                    balloon.gameObject.SetActive(true);
                    balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                }
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) => {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                    balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }
    /// <summary>
    /// Same as the attack variant but on the first AtkTeamAdd1 button; the active listener re-shows
    /// the balloon it is passed.
    /// </summary>
    private void ShowRepeatTutorialBalloon4Break()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.AtkTeamAdd1)
            {
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_4_99";
                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);
                if (TutorialCommandButton.isActive)
                {
                    balloon.gameObject.SetActive(true);
                    balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                }
                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) => {
                    bal.Close((b) => {
                        b.gameObject.SetActive(false);
                    });
                });
                TutorialCommandButton.SetOnActiveListener((b) =>
                {
                    b.gameObject.SetActive(true);
                    b.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperCenter, true);
                });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }
    /// <summary>
    /// Handles the skill-info states: it blocks buttons, shows labels on the four command buttons,
    /// records which one the player taps, pauses for a tap guard that reports back to
    /// BattleManager, then clears everything and queues repeat labels.
    /// </summary>
    private void SetTutorialStep5(eTutorialState tutorialState) {
        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE:
            {
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    m_TutorialUseButtonList[i].SetForbidden(true);
                }
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.75f, new Vector2(30f, -40f));
                CloseTutorialBalloon(tutorialState, 3);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_3:
            {
                ShowTutorialBalloon(tutorialState, m_MainView.GetMemberListTransform(), eTutorialBalloonPosition.Bottom, 0.1f, new Vector2(130f, -30f));
                CloseTutorialBalloon(tutorialState, 3);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_RECEIVE_4:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Top, 0.75f, new Vector2(10f, 60f));
                CloseTutorialBalloon(tutorialState, 3);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO:
            {
                // Buttons are told apart by command id and, for HealTeamAdd1, by owner: the main
                // player's copy is the main attack and the sub player's copy the sub attack. When
                // several buttons match one slot the later one in the list wins.
                BattleCommandButton mainAttackButton = null;
                BattleCommandButton mainShieldButton = null;
                BattleCommandButton subAttackButton = null;
                BattleCommandButton subBreakButton = null;
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    // Every button is unblocked here and given a listener that stores the tapped
                    // button for FindSetOtherButton in a later state.
                    TutorialCommandButton.SetForbidden(false);
                    TutorialCommandButton.SetOnCustomClickListener((btn) =>
                        {
                            m_SelectedButtonForTutorial5 = btn;
                        });
                    if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1 && TutorialCommandButton.userId == BattleManager.Instance.MyMainPlayer.UserId)
                    {
                        mainAttackButton = TutorialCommandButton;
                    }
                    if (TutorialCommandButton.commandId == CommandID.DownAdd1)
                    {
                        mainShieldButton = TutorialCommandButton;
                    }
                    if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1 && TutorialCommandButton.userId == BattleManager.Instance.MySubPlayer.UserId)
                    {
                        subAttackButton = TutorialCommandButton;
                    }
                    if (TutorialCommandButton.commandId == CommandID.AtkTeamAdd1)
                    {
                        subBreakButton = TutorialCommandButton;
                    }
                }

                // Each label is shown only if its button was found; the pivot values differ per
                // label while the offset (0, 4) and delay 0.5 s are shared.
                Vector2 positionOffset = new Vector2(0, 4);
                if (mainAttackButton != null)
                {
                    ShowCommandTutorialBalloon(TUTORIAL5_FREE_MAIN_ATTACK_KEY, mainAttackButton, eTutorialBalloonPosition.Top, 0.84f, positionOffset, 0.5f, TextAnchor.UpperCenter);
                }
                if (mainShieldButton != null)
                {
                    ShowCommandTutorialBalloon(TUTORIAL5_FREE_MAIN_SHIELD_KEY, mainShieldButton, eTutorialBalloonPosition.Top, 0.145f, positionOffset, 0.5f, TextAnchor.UpperCenter);
                }
                if (subAttackButton != null)
                {
                    ShowCommandTutorialBalloon(TUTORIAL5_FREE_SUB_ATTACK_KEY, subAttackButton, eTutorialBalloonPosition.Top, 0.16f, positionOffset, 0.5f, TextAnchor.UpperCenter);
                }
                if (subBreakButton != null)
                {
                    ShowCommandTutorialBalloon(TUTORIAL5_FREE_SUB_BREAK_KEY, subBreakButton, eTutorialBalloonPosition.Top, 0.88f, positionOffset, 0.5f, TextAnchor.UpperCenter);
                }
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP2_INFO_2:
            {
                // Closes the four labels; missing keys are ignored, and removing them here frees
                // the keys that the repeat labels queued later register again.
                CloseCommandTutorialBalloon(TUTORIAL5_FREE_MAIN_ATTACK_KEY);
                CloseCommandTutorialBalloon(TUTORIAL5_FREE_MAIN_SHIELD_KEY);
                CloseCommandTutorialBalloon(TUTORIAL5_FREE_SUB_ATTACK_KEY);
                CloseCommandTutorialBalloon(TUTORIAL5_FREE_SUB_BREAK_KEY);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_INFO:
            {
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_INFO_2:
            {
                // If the player tapped a button in the info step, the same owner's other button
                // gets a pointer balloon.
                if (m_SelectedButtonForTutorial5 != null)
                {
                    FindSetOtherButton(m_SelectedButtonForTutorial5);
                }
                // Opens a tap guard; its callback, when the guard is tapped, asks BattleManager to
                // send the tutorial state change.
                MenuManager.OpenTapGuard(0f, false, (view) =>
                    {
                        BattleManager.Instance.SendChangeTutorialState();
                    });
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_INFO:
            {
                // Closes the guard, removes every tutorial balloon (which also drops queued repeat
                // balloons and empties the command-button balloon dictionary), and sets play speed
                // back to 1.
                MenuManager.CloseTapGuard();
                CloseAllTutorialBalloon();
                BattleManager.Instance.ChangePlaySpeed(1f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_INFO_2:
            {
                // All four repeat labels are queued with the same 5-second delay, so they appear
                // in the same update; their keys must be free by then or Add throws.
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon5AttackLeft, 5));
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon5AttackRight, 5));
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon5Shield, 5));
                m_EndlessBalloonDataList.Add(new EndlessBalloonData(ShowRepeatTutorialBalloon5Break, 5));
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_RESULT:
            {
                // Only when the enemy holds the treasure: the balloon side is picked from the
                // enemy display's x position against the root layer's rect, with a 200-unit
                // margin. Example: root xMin -640 and x -500 is below -440, so it goes Right with
                // offset (65, 10); with xMax 640, x 500 goes Left; x 0 goes Top.
                if (BattleManager.Instance.treasureOwnerTeamId != BattleManager.Instance.myTeamId)
                {
                    BattleTeamInfo enemyTeamInfo = GetTeamUiInfoByFirstEnemy();
                    RectTransform enemyRectTransform = enemyTeamInfo.GetRectTransform();
                    // Uses the first root layer's rect as the screen bounds; the cast yields null
                    // if that layer is not a RectTransform.
                    RectTransform rootRectTransform = m_RootLayerList[0] as RectTransform;
                    Rect rootRect = rootRectTransform.rect;
                    Vector2 positionOffset;
                    eTutorialBalloonPosition displayPosition;
                    if (enemyRectTransform.anchoredPosition.x < rootRect.xMin + 200f)
                    {
                        positionOffset = new Vector2(65f, 10f);
                        displayPosition = eTutorialBalloonPosition.Right;
                    }
                    else if (enemyRectTransform.anchoredPosition.x > rootRect.xMax - 200f)
                    {
                        positionOffset = new Vector2(-65f, 10f);
                        displayPosition = eTutorialBalloonPosition.Left;
                    }
                    else
                    {
                        positionOffset = new Vector2(0f, 10f);
                        displayPosition = eTutorialBalloonPosition.Top;
                    }
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), displayPosition, 0.5f, positionOffset);
                    CloseTutorialBalloon(tutorialState, 4);
                }
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_RESULT:
            {
                if (BattleManager.Instance.treasureOwnerTeamId == BattleManager.Instance.myTeamId)
                {
                    ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.85f, new Vector2(0f, 10f));
                    CloseTutorialBalloon(tutorialState, 4.5f);
                }
            }
                break;

        }

    }
    /// <summary>
    /// Handles the receive-side skill states. Many states only block all tutorial buttons; the
    /// others show balloons or pause play until a specific button is tapped.
    /// </summary>
    private void SetTutorialStep6(eTutorialState tutorialState)
    {
        switch (tutorialState)
        {
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_PlayCommand1:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_HP:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Top, 0.75f, new Vector2(30f, -40f));
                CloseTutorialBalloon(tutorialState, 2);
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Top, 0.75f, new Vector2(0, 20.0f));
                CloseTutorialBalloon(tutorialState, 2);
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_RECEIVE_MonsterHit_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-45.0f, 68.0f));
                CloseTutorialBalloon(tutorialState, 2);
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-88f, -75f), 0, TextAnchor.UpperCenter);
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialBalloon(eTutorialState.FREEPLAY_SKILL_STEP3_BREAK_AFTER_RECEIVE_2, 0f);
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        // The break stops after the first matching button, so only one button is
                        // unlocked here.
                        break;
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_1:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_2:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_3:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_DEBUFF_RECEIVE_2:
            {
                ShowTutorialAttention(CommandID.HealTeamAdd1, false, tutorialState, eTutorialBalloonPosition.Right, 0.35f, new Vector2(70f, 0f));
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.DownAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialAttention();
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        break;
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_4:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_CV_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Left, 0.5f, new Vector2(-88f, -75f), 0, TextAnchor.UpperCenter);
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialBalloon(eTutorialState.FREEPLAY_SKILL_STEP3_CV_RECEIVE_2, 0f);
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        break;
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_5:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_6:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
            break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_DEBUFF_RECEIVE_2:
            {
                ShowTutorialAttention(CommandID.DownAdd1, false, tutorialState, eTutorialBalloonPosition.Right, 0.35f, new Vector2(65f, 0f));
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.AtkTeamAdd1)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialAttention();
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }));
                        break;
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_CV_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.5f, new Vector2(65.0f, -10.0f));
                CloseTutorialBalloon(tutorialState, 3);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_7:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_8:
            {
                SetTutorialCommandForbidden();
            }
                break;
            // No balloon is shown here; the unlock waits 4 seconds instead of 0.6, and the tap
            // listener closes the balloon that the BUFF_RECEIVE_3 state shows without a timed
            // close.
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE:
            {
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    if (TutorialCommandButton.commandId == CommandID.SkillTeamLifeDrain)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                CloseTutorialBalloon(eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_3, 0f);
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }, 4f));
                        break;
                    }
                }

                // Pauses right away; the SkillTeamLifeDrain button becomes usable only after the
                // 4-second wait.
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfoByFirstEnemy(), eTutorialBalloonPosition.Right, 0.5f, new Vector2(65f, -10f));
                CloseTutorialBalloon(tutorialState, 1.5f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP4_BUFF_RECEIVE_3:
            {
                // Left open on purpose: the SkillTeamLifeDrain tap listener set up in BUFF_RECEIVE
                // closes it.
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(65f, -75f), 0, TextAnchor.UpperCenter);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_9:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE:
            {
                for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
                {
                    BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
                    // Same flow as the step-4 buff receive but for the LastStand button; its
                    // listener closes the STEP3_BUFF_RECEIVE_3 balloon.
                    if (TutorialCommandButton.commandId == CommandID.LastStand)
                    {
                        StartCoroutine(WaitSetTutorialButton(TutorialCommandButton, (bal) =>
                            {
                                for (int j = 0; j < m_TutorialUseButtonList.Count; j++)
                                {
                                    m_TutorialUseButtonList[j].SetTutorialArrow(false);
                                    // This runs once per button; after the first pass the key is
                                    // gone from the dictionary, so later calls find nothing and
                                    // return.
                                    CloseTutorialBalloon(eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_3, 0f);
                                }
                                BattleManager.Instance.ChangePlaySpeed(1f);
                            }, 4f));
                        break;
                    }
                }
                BattleManager.Instance.ChangePlaySpeed(0f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(65f, -75f), 0, TextAnchor.UpperCenter);
                CloseTutorialBalloon(tutorialState, 1.5f);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_BUFF_RECEIVE_3:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(65f, -75f), 0, TextAnchor.UpperCenter);
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_RECEIVE_WAIT_10:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_DELETE_RECEIVE:
            {
                SetTutorialCommandForbidden();
            }
                break;
            case eTutorialState.FREEPLAY_SKILL_STEP3_DELETE_RECEIVE_2:
            {
                ShowTutorialBalloon(tutorialState, GetTeamUiInfo(BattleManager.Instance.myTeamId), eTutorialBalloonPosition.Right, 0.45f, new Vector2(65f, -75f), 0, TextAnchor.UpperCenter);
                CloseTutorialBalloon(tutorialState, 3);
            }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Blocks every tutorial button; several receive-wait states use it so the player cannot act
    /// during scripted play.
    /// </summary>
    private void SetTutorialCommandForbidden()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            m_TutorialUseButtonList[i].SetForbidden(true);
        }
    }

    /// <summary>
    /// Finds the first tutorial button owned by the same user as btn but with a different command
    /// number and attaches a pointer balloon to it. If none exists, nothing is created. The fixed
    /// key means a second call before the dictionary is cleared would make Add throw.
    /// </summary>
    private void FindSetOtherButton(BattleCommandButton btn)
    {
        BattleCommandButton findButton = null;
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton selectTutorialCommandButton = m_TutorialUseButtonList[i];
            if (selectTutorialCommandButton.userId == btn.userId && selectTutorialCommandButton.CommandNumber != btn.CommandNumber)
            {
                findButton = selectTutorialCommandButton;
                break;
            }
        }

        if (findButton == null)
        {
            return;
        }

        const string MESSAGE_KEY = "Tutorial_Battle_STEP_5_4_1";
        var balloon = Instantiate(m_PrefabTutorialBalloon);
        balloon.gameObject.SetActive(true);
        balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.5f, 0, TextAnchor.UpperLeft, true);
        m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
        findButton.SetTutorialBaloon(balloon);
    }

    /// <summary>
    /// Clones a balloon, attaches it to the command button, shows the text for key, then sets its
    /// anchored position to the offset; setting the position after Show keeps the offset as the
    /// final value. The balloon is registered under key and returned.
    /// </summary>
    private BattleTutorialBalloon ShowCommandTutorialBalloon(string key, BattleCommandButton commandBtn, eTutorialBalloonPosition displayPosition, float pivot, Vector2 positionOffset, float delay = 0, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        var balloon = Instantiate(m_PrefabTutorialBalloon);
        commandBtn.SetTutorialBaloon(balloon);
        balloon.gameObject.SetActive(true);
        balloon.Show(TextGetter.Get(key), displayPosition, pivot, delay, textAnchor, true);
        balloon.GetRectTransform().anchoredPosition = positionOffset;
        m_CommandBtnBalloonDict.Add(key, balloon);
        return balloon;
    }

    /// <summary>
    /// Removes the key at once and closes the balloon after delay, destroying its GameObject in the
    /// close callback; an unknown key is ignored.
    /// </summary>
    private void CloseCommandTutorialBalloon(string key, float delay = 0)
    {
        if (m_CommandBtnBalloonDict.ContainsKey(key))
        {
            var balloonData = m_CommandBtnBalloonDict[key];
            balloonData.Close((b) =>
            {
                GameObject.Destroy(balloonData.gameObject);
            }, delay);
            m_CommandBtnBalloonDict.Remove(key);
        }
    }

    /// <summary>
    /// Labels the first HealTeamAdd1 button; a long tap on the button closes the label without
    /// destroying it.
    /// </summary>
    private void SetCommandInfoTutorialBalloon()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            if (m_TutorialUseButtonList[i].commandId == CommandID.HealTeamAdd1)
            {
                BattleCommandButton commandButton = m_TutorialUseButtonList[i];
                const string MESSAGE_KEY = "Tutorial_Battle_FREEPLAY_5_2";
                var balloon = ShowCommandTutorialBalloon(MESSAGE_KEY, commandButton, eTutorialBalloonPosition.Top, 0.45f, Vector2.zero);
                commandButton.SetOnLongTapTutorialListener(balloon, (bal) =>
                    {
                        bal.Close(null);
                    });
                break;
            }
        }
    }

    /// <summary>
    /// Label for the main player's HealTeamAdd1 button, shown only while the button is active.
    /// Tapping it hides this label and also hides the main shield label, so one tap clears both
    /// labels of that player; the active listener brings this one back.
    /// </summary>
    private void ShowRepeatTutorialBalloon5AttackLeft()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1 && TutorialCommandButton.userId == BattleManager.Instance.MyMainPlayer.UserId)
            {
                const string MESSAGE_KEY = TUTORIAL5_FREE_MAIN_ATTACK_KEY;

                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);

                var positionOffset = new Vector2(0, 4);

                balloon.gameObject.SetActive(TutorialCommandButton.isActive);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.84f, 0, TextAnchor.UpperCenter, TutorialCommandButton.isActive);
                balloon.GetRectTransform().anchoredPosition = positionOffset;

                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                    {
                        bal.Close((b) =>
                            {
                                b.gameObject.SetActive(false);

                                if (m_CommandBtnBalloonDict.ContainsKey(TUTORIAL5_FREE_MAIN_SHIELD_KEY))
                                {
                                    m_CommandBtnBalloonDict[TUTORIAL5_FREE_MAIN_SHIELD_KEY].gameObject.SetActive(false);
                                }

                            });
                    });
                TutorialCommandButton.SetOnActiveListener((b) =>
                    {
                        b.gameObject.SetActive(true);
                        b.Show(0f);
                    });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

    /// <summary>
    /// Label for the sub player's HealTeamAdd1 button; tapping it hides this label and the sub
    /// break label.
    /// </summary>
    private void ShowRepeatTutorialBalloon5AttackRight()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.HealTeamAdd1 && TutorialCommandButton.userId == BattleManager.Instance.MySubPlayer.UserId)
            {
                const string MESSAGE_KEY = TUTORIAL5_FREE_SUB_ATTACK_KEY;

                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);

                Vector2 positionOffset = new Vector2(0, 4);

                balloon.gameObject.SetActive(TutorialCommandButton.isActive);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.16f, 0, TextAnchor.UpperCenter, TutorialCommandButton.isActive);
                balloon.GetRectTransform().anchoredPosition = positionOffset;

                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                    {
                        bal.Close((b) =>
                            {
                                b.gameObject.SetActive(false);

                                if (m_CommandBtnBalloonDict.ContainsKey(TUTORIAL5_FREE_SUB_BREAK_KEY))
                                {
                                    m_CommandBtnBalloonDict[TUTORIAL5_FREE_SUB_BREAK_KEY].gameObject.SetActive(false);
                                }
                            });
                    });
                TutorialCommandButton.SetOnActiveListener((b) =>
                    {
                        b.gameObject.SetActive(true);
                        b.Show(0f);
                    });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

    /// <summary>
    /// Label for the first DownAdd1 button; tapping it hides this label and the main attack label.
    /// </summary>
    private void ShowRepeatTutorialBalloon5Shield()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.DownAdd1)
            {
                const string MESSAGE_KEY = TUTORIAL5_FREE_MAIN_SHIELD_KEY;

                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);

                Vector2 positionOffset = new Vector2(0, 4);

                balloon.gameObject.SetActive(TutorialCommandButton.isActive);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.145f, 0, TextAnchor.UpperCenter, TutorialCommandButton.isActive);
                balloon.GetRectTransform().anchoredPosition = positionOffset;

                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                    {
                        bal.Close((b) =>
                            {
                                b.gameObject.SetActive(false);

                                if (m_CommandBtnBalloonDict.ContainsKey(TUTORIAL5_FREE_MAIN_ATTACK_KEY))
                                {
                                    m_CommandBtnBalloonDict[TUTORIAL5_FREE_MAIN_ATTACK_KEY].gameObject.SetActive(false);
                                }
                            });
                    });
                TutorialCommandButton.SetOnActiveListener((b) =>
                    {
                        b.gameObject.SetActive(true);
                        b.Show(0f);
                    });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

    /// <summary>
    /// Label for the first AtkTeamAdd1 button; tapping it hides this label and the sub attack
    /// label.
    /// </summary>
    private void ShowRepeatTutorialBalloon5Break()
    {
        for (int i = 0; i < m_TutorialUseButtonList.Count; i++)
        {
            BattleCommandButton TutorialCommandButton = m_TutorialUseButtonList[i];
            if (TutorialCommandButton.commandId == CommandID.AtkTeamAdd1)
            {
                const string MESSAGE_KEY = TUTORIAL5_FREE_SUB_BREAK_KEY;

                var balloon = Instantiate(m_PrefabTutorialBalloon);
                TutorialCommandButton.SetTutorialBaloon(balloon);

                Vector2 positionOffset = new Vector2(0, 4);

                balloon.gameObject.SetActive(TutorialCommandButton.isActive);
                balloon.Show(TextGetter.Get(MESSAGE_KEY), eTutorialBalloonPosition.Top, 0.88f, 0, TextAnchor.UpperCenter, TutorialCommandButton.isActive);
                balloon.GetRectTransform().anchoredPosition = positionOffset;

                TutorialCommandButton.SetOnClickTutorialListener(balloon, (bal) =>
                    {
                        bal.Close((b) =>
                            {
                                b.gameObject.SetActive(false);

                                if (m_CommandBtnBalloonDict.ContainsKey(TUTORIAL5_FREE_SUB_ATTACK_KEY))
                                {
                                    m_CommandBtnBalloonDict[TUTORIAL5_FREE_SUB_ATTACK_KEY].gameObject.SetActive(false);
                                }
                            });
                    });
                TutorialCommandButton.SetOnActiveListener((b) =>
                    {
                        b.gameObject.SetActive(true);
                        b.Show(0f);
                    });
                m_CommandBtnBalloonDict.Add(MESSAGE_KEY, balloon);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the key from the state and shows that text on a team display.
    /// </summary>
    private void ShowTutorialBalloon(eTutorialState tutorialState, BattleTeamInfo parent, eTutorialBalloonPosition displayPosition, float pivot, Vector2 positionOffset, float delay = 0, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        ShowTutorialBalloon(GetTutorialBalloonKey(tutorialState), parent, displayPosition, pivot, positionOffset, delay, textAnchor);
    }

    /// <summary>
    /// Shows a balloon under the first root layer and asks the team display to trace it at the
    /// given offset, so it follows the team as it moves. The entry is stored so
    /// CloseTutorialBalloon can undo the trace; a key already present makes Add throw.
    /// </summary>
    private void ShowTutorialBalloon(string key, BattleTeamInfo parent, eTutorialBalloonPosition displayPosition, float pivot, Vector2 positionOffset, float delay = 0, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        var balloon = Instantiate(m_PrefabTutorialBalloon);
        balloon.gameObject.SetActive(true);
        balloon.Show(TextGetter.Get(key), displayPosition, pivot, delay, textAnchor, true);
        balloon.transform.SetParent(m_RootLayerList[0], false);

        parent.AddTraceObject(balloon.gameObject, positionOffset);
        m_TutorialBalloonDict.Add(key, new TutorialBalloonData(balloon, parent));
    }

    /// <summary>
    /// Variant that attaches the balloon directly under a transform at the given anchored offset,
    /// with no tracing; a null parent shows nothing.
    /// </summary>
    private void ShowTutorialBalloon(eTutorialState tutorialState, Transform parent, eTutorialBalloonPosition displayPosition, float pivot, Vector2 positionOffset, float delay = 0, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        if (parent == null)
        {
            return;
        }

        string key = GetTutorialBalloonKey(tutorialState);

        var balloon = Instantiate(m_PrefabTutorialBalloon);
        balloon.gameObject.SetActive(true);
        balloon.Show(TextGetter.Get(key), displayPosition, pivot, delay, textAnchor, true);
        balloon.CachedTransform.AttachParent(parent);
        balloon.CachedTransform.anchoredPosition = positionOffset;
        m_TutorialBalloonDict.Add(key, new TutorialBalloonData(balloon, parent));
    }

    /// <summary>
    /// Closes the balloon registered for this state, after delay seconds.
    /// </summary>
    private void CloseTutorialBalloon(eTutorialState tutorialState, float delay = 0)
    {
        CloseTutorialBalloon(GetTutorialBalloonKey(tutorialState), delay);
    }

    /// <summary>
    /// The enum value's name forms the key, e.g. FREEPLAY_MANUAL_1 gives
    /// "Tutorial_Battle_FREEPLAY_MANUAL_1"; the same string is used to fetch the text and to index
    /// the dictionary.
    /// </summary>
    private string GetTutorialBalloonKey(eTutorialState tutorialState)
    {
        return "Tutorial_Battle_" + tutorialState;
    }

    /// <summary>
    /// The dictionary entry is removed at once while the balloon closes after delay, so the key can
    /// be used again right away; an unknown key does nothing.
    /// </summary>
    private void CloseTutorialBalloon(string key, float delay = 0)
    {
        if (m_TutorialBalloonDict.ContainsKey(key))
        {
            var balloonData = m_TutorialBalloonDict[key];
            balloonData.Remove(delay);
            m_TutorialBalloonDict.Remove(key);
        }
    }

    /// <summary>
    /// Places an attention marker over a command balloon in the battle world, with a text balloon
    /// as its child. A missing command balloon shows nothing. The balloon's world position goes to
    /// the screen through the game camera, and then into the root UI rect's local space through the
    /// UI camera.
    /// </summary>
    private void ShowTutorialAttention(CommandID commandId, bool isMyTeam, eTutorialState tutorialState, eTutorialBalloonPosition displayPosition, float pivot, Vector2 positionOffset, TextAnchor textAnchor = TextAnchor.UpperLeft)
    {
        CommandBalloon balloon = BattleManager.Instance.GetCommandBalloonByCommandId(commandId, isMyTeam);
        if (balloon == null)
        {
            return;
        }
        m_Attention = Instantiate(m_PrefabTutorialAttention);
        m_Attention.gameObject.SetActive(true);

        Vector2 attentionPosition = Vector2.zero;
        Camera uiCamera = MenuManager.Instance.UICamera;
        Camera gameCamera = BattleCamera.Instance.Camera;
        RectTransform rootRectTransform = MenuManager.RootUI.GetRectTransform();
        Vector2 balloonPosition = RectTransformUtility.WorldToScreenPoint(gameCamera, balloon.GetWorldPosition());
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, balloonPosition, uiCamera, out attentionPosition);

        // The marker is parented with worldPositionStays false and then positioned, so the
        // computed local point is the position it ends up at.
        m_Attention.transform.SetParent(m_RootLayerList[0], false);
        m_Attention.transform.SetPos(attentionPosition);

        var key = "Tutorial_Battle_" + tutorialState;
        var tutorialBalloon = Instantiate(m_PrefabTutorialBalloon);
        tutorialBalloon.gameObject.SetActive(true);
        tutorialBalloon.Show(TextGetter.Get(key), displayPosition, pivot, 0, textAnchor, true);
        // As a child of the marker, the text balloon is destroyed with it in
        // CloseTutorialAttention.
        tutorialBalloon.transform.SetParent(m_Attention.transform, false);
        tutorialBalloon.GetRectTransform().anchoredPosition = positionOffset;
    }

    /// <summary>
    /// Removes all tutorial balloons at once: command-button balloons are destroyed right away,
    /// arrows are hidden, queued repeat balloons are dropped before they fire, and team balloons
    /// are closed without delay. The null check uses Unity's comparison, so balloons whose objects
    /// are already destroyed are skipped.
    /// </summary>
    public void CloseAllTutorialBalloon()
    {
        foreach (var tutorialBalloon in m_CommandBtnBalloonDict)
        {
            if (tutorialBalloon.Value != null)
            {
                DestroyImmediate(tutorialBalloon.Value.gameObject);
            }
        }
        m_CommandBtnBalloonDict.Clear();

        foreach (var tutorialCommandButton in m_TutorialUseButtonList)
        {
            tutorialCommandButton.SetTutorialArrow(false);
        }

        m_EndlessBalloonDataList.Clear();

        foreach (var tutorialBalloonData in m_TutorialBalloonDict)
        {
            tutorialBalloonData.Value.Remove();
        }
        m_TutorialBalloonDict.Clear();
    }

    /// <summary>
    /// Destroys the marker together with its child balloon and clears the reference; does nothing
    /// when none is shown.
    /// </summary>
    private void CloseTutorialAttention()
    {
        if (m_Attention != null)
        {
            DestroyImmediate(m_Attention.gameObject);
            m_Attention = null;
        }
    }

    /// <summary>
    /// Hides the how-to popup if one is open and forgets it, so repeated calls are harmless.
    /// </summary>
    private void CloseHowToBattlePopup()
    {
        if (m_HowToBattlePopup != null)
        {
            m_HowToBattlePopup.Hide();
            m_HowToBattlePopup = null;
        }
    }

    /// <summary>
    /// Pairs a tutorial balloon with the team display or transform it is attached to, so it can be
    /// removed with the right cleanup.
    /// </summary>
    private class TutorialBalloonData
    {
        private BattleTutorialBalloon m_Balloon;
        private BattleTeamInfo m_Parent;
        private Transform m_ParentTransform;

        public TutorialBalloonData(BattleTutorialBalloon balloon, BattleTeamInfo parent)
        {
            m_Balloon = balloon;
            m_Parent = parent;
            // Reads the team's transform from the team info, so parent and its team must be set.
            m_ParentTransform = parent.team.CachedTransform;
        }

        /// <summary>
        /// Used for balloons attached to a plain transform; m_Parent stays null, so no trace is
        /// removed on close.
        /// </summary>
        public TutorialBalloonData(BattleTutorialBalloon balloon, Transform parent)
        {
            m_Balloon = balloon;
            m_ParentTransform = parent;
        }

        /// <summary>
        /// Closes the balloon after delay and, once closed, stops the team display tracing it when
        /// there is one.
        /// </summary>
        public void Remove(float delay = 0f)
        {
            m_Balloon.Close((b) =>
                    {
                        if (m_Parent != null)
                        {
                            m_Parent.RemoveTraceObject(b.gameObject);
                        }
                    }, delay);
        }
    }

    /// <summary>
    /// Walks the list from the end so that RemoveAt on an expired entry does not shift entries not
    /// yet visited.
    /// </summary>
    private void UpdateTutorial()
    {
        for (int i = m_EndlessBalloonDataList.Count - 1; i >= 0; i--)
        {
            var result = m_EndlessBalloonDataList[i].Update();
            if (result)
            {
                m_EndlessBalloonDataList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A one-shot timer: it counts down battle time and runs its callback once when the time runs
    /// out.
    /// </summary>
    private class EndlessBalloonData
    {
        private System.Action mCallback = null;
        private float mDelay = 0f;

        public EndlessBalloonData(System.Action callback, float delay)
        {
            mCallback = callback;
            mDelay = delay;
        }

        /// <summary>
        /// Subtracts this update's battle time and returns true once the delay is used up, after
        /// running the callback. Example: delay 4 with deltaTime 0.02, SlowRate 1 and speed 1 fires
        /// after 200 updates; with either factor at 0 the timer does not advance.
        /// </summary>
        public bool Update()
        {
            float deltaTime = BattleManager.Instance.deltaTime;
            deltaTime *= BattleManager.Instance.SlowRate;
            deltaTime *= BattleManager.Instance.MasterPlaySpeed;

            mDelay -= deltaTime;
            if (mDelay <= 0f)
            {
                if (mCallback != null)
                {
                    mCallback();
                }
                return true;
            }
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Passed straight on to the main view.
    /// </summary>
    public void SetLightingCommand(bool isMain, byte commandNumber, bool isEffective)
    {
        m_MainView.SetLightingCommand(isMain, commandNumber, isEffective);
    }

    /// <summary>
    /// Shows or ends the start countdown for a team. Another team's countdown is only handled when
    /// the player's team is MAX_WIN and that team is GAME_WIN. A PLAY_QUEST team ends the countdown
    /// and starts the BGM; states ordered before PLAY_QUEST create or reuse the countdown view.
    /// </summary>
    public void SetCountdownTeam(BattleTeam countdownTeam)
    {
        if (BattleManager.Instance.myTeam != countdownTeam)
        {
            if (BattleManager.Instance.myTeam.TeamState != TeamState.MAX_WIN || countdownTeam.TeamState != TeamState.GAME_WIN)
            {
                return;
            }
        }

        if (countdownTeam.TeamState == TeamState.PLAY_QUEST)
        {
            if (m_CountdownStart != null)
            {
                // After DestroyImmediate the field keeps a destroyed object, which Unity's null
                // comparison treats as null, so the later checks in this class recreate or skip
                // it.
                GameObject.DestroyImmediate(m_CountdownStart.gameObject);
            }
            BattleManager.Instance.StartBgm();
            return;
        }

        // This relies on the enum order of TeamState: only states declared before PLAY_QUEST start
        // a countdown.
        if (countdownTeam.TeamState < TeamState.PLAY_QUEST)
        {
            if (m_CountdownStart == null)
            {
                m_CountdownStart = Instantiate(Resources.Load<BattleCountdownStart>("Battle/UIComponent/BattleCountDown"));
                m_CountdownStart.transform.SetParent(m_RootLayerList[5], false);
            }
            
            // For the player's team the countdown is created with true when it has no wins yet and
            // false otherwise; for another team it is created only when the player's team has at
            // least 1 win, but its team is still set either way.
            if (countdownTeam.IsMyTeam)
            {
                if (countdownTeam.GetData().WinCount <= 0)
                {
                    m_CountdownStart.Create(true);
                }
                else
                {
                    m_CountdownStart.Create(false);
                }
            }
            else
            {
                if (BattleManager.Instance.myTeam.GetData().WinCount >= 1)
                {
                    m_CountdownStart.Create(false);
                }
            }

            m_CountdownStart.SetCountdownTeam(countdownTeam);
        }
    }

    /// <summary>
    /// False when no countdown view exists or it has been destroyed; otherwise the view reports its
    /// own state.
    /// </summary>
    public bool IsCountdown()
    {
        if (m_CountdownStart == null)
        {
            return false;
        }

        return m_CountdownStart.IsCountdown();
    }

    /// <summary>
    /// Outside a replay, creates the result view on first use under root layer 6 and fills it with
    /// the players, the mask canvas and both click callbacks. In a replay it schedules the replay
    /// end display instead.
    /// </summary>
    public void ShowResult(List<BattlePlayer> playerList, System.Action onClickResult, System.Action onClickOk)
    {
        if (BattleManager.Instance.IsReplay == false)
        {
            if (m_GameResult == null)
            {
                m_GameResult = Instantiate(Resources.Load<BattleGameResult2>("Battle/UIComponent/BattleGameResult2"));
                m_GameResult.transform.SetParent(m_RootLayerList[6], false);
            }
            
            if (m_GameResult != null)
            {
                m_GameResult.Create(playerList, m_MaskCanvas, onClickResult, onClickOk);
            }
        }
        else
        {
            ShowEndReplay();
        }
    }

    /// <summary>
    /// Creates the replay controls on first use under root layer 7, activates them and binds the
    /// speed-change and end callbacks.
    /// </summary>
    public void BindReplay(System.Action<float> onChangeReplaySpeed, System.Action onReplayEnd)
    {
        if (m_ReplayMenu == null)
        {
            m_ReplayMenu = Instantiate(Resources.Load<BattleReplay>("Battle/UIComponent/BattleReplay"));
            m_ReplayMenu.transform.SetParent(m_RootLayerList[7], false);
        }

        if (m_ReplayMenu != null)
        {
            m_ReplayMenu.gameObject.SetActive(true);
            m_ReplayMenu.Bind(onChangeReplaySpeed, onReplayEnd);
        }
    }

    /// <summary>
    /// Needs BindReplay to have run first, since the replay controls are only created there.
    /// </summary>
    public void PauseReplay()
    {
        m_ReplayMenu.SetPause(true);
    }

    /// <summary>
    /// Shows the replay end object 4 seconds after the call; like PauseReplay it needs the replay
    /// controls from BindReplay.
    /// </summary>
    public void ShowEndReplay()
    {
        StartCoroutine(UtilCoroutine.WaitForSeconds(DELAY_SHOW_REPLAY_END, () =>
                {
                    //ReplayMenu
                    m_ReplayMenu.ShowEndObject();
                }));
    }
}
