/*
 * Runs the battle result popup as a queue of reveal steps, followed by a count-up of total gold
 * and experience. Initialize computes the totals, fills the friend card, hides the inner sections
 * and queues the steps, and StartStepping starts taking steps off the queue once the fade view
 * closes. Plain steps show a section and call StepNext themselves, while the action-reward pop and
 * the count-up set m_Phase and let Update drive them frame by frame. The count phase waits for
 * both number animations to report back, and a short coroutine then moves to Finished, the only
 * phase in which OnClickClose dismisses the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultTotalRewardView : BasePopupView {
    private const float PLUS_TEXT_ANIMATION_TIME = 0.12f;
    private const float DEFAULT_STEP_INTERVAL = 0.3f;
    private const float START_DELAY = 0.4f;
    private const float TECHNICAL_POP_TIME = 0.05f;
    private const float CELL_WIDTH = 304f;
    private const float CELL_HEIGHT = 48f;

	[SerializeField, Header ("---Animation---")]
	private float m_AnimationInterval = DEFAULT_STEP_INTERVAL;

	[SerializeField]
	private float m_TextAnimationTime = 1f;

	[SerializeField, Header("----- BattleResultTotalRewardView -----------------")]
	private GameObject m_RootGetReward;

	[SerializeField]
	private GameObject m_RootTechnicalReward;

	[SerializeField]
	private GameObject m_RootPoints;

	[SerializeField]
	private GameObject m_RootFriends;

	[SerializeField]
	private GameObject m_InRootGetReward;

	[SerializeField]
	private GameObject m_InRootTechnicalReward;

	[SerializeField]
	private GameObject m_InRootPoints;

	[SerializeField]
	private GameObject m_InRootFriends;

	[SerializeField]
	private RectTransform m_RewardListParent = null;

	[SerializeField]
	private BattleRewardListItem m_RewardListItemPrefab = null;

	[SerializeField]
	private GameObject m_RootGetNoItem = null;

	[SerializeField]
	private List<BattleResultTechnicalRewardItem> m_TechnicalItemList = null;

	[SerializeField]
	private Text m_TxtBonus = null;

	[SerializeField]
	private Text m_TotalGoldText = null;

	[SerializeField]
	private Text m_TotalExpText = null;

	[SerializeField]
	private IconComponent m_UserIcon = null;

	[SerializeField]
	private ClassBadgeComponent m_ClassBadge = null;

	[SerializeField]
	private Text m_UserNameText = null;

	[SerializeField]
	private Text m_UserLevelText = null;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_FriendBGTop;

    [SerializeField]
    private UnityUI.AlphaSplitImage m_FriendBGBottom;

	[SerializeField]
	private Button m_FriendRequestButton;
	
	[SerializeField]
	private Image m_ImgFriendRequestButton;

	[SerializeField]
	private AnimationCurve m_TechnicalPopupCurve = null;

	[SerializeField]
	private Animator m_PlusGoldAnimator;

    [SerializeField]
    private Button m_SkipButton;

    [SerializeField]
    private Button m_TapScreenButton;

	// 終了待ちカウンタ
	private ushort m_WaitCount;

	// 基礎獲得Keen
	private uint m_BattleRewardGold = 0;

	// フォーメーションボーナス獲得Keen
	private uint m_TechnicalRewardGold = 0;

	// フォーメーションボーナス獲得経験値
	private uint m_TechnicalRewardExp = 0;

	// 友好度ボーナス獲得Keen
	private int m_GoodFriendBonusGold = 0;


	// Keen合計
	private int m_TotalGold = 0;

	// 経験値合計
	private int m_TotalExp = 0;

	// 獲得報酬データ
	private IList<RewardData> m_RewardData = null;

	// フレンド申請用データ
	private ResultFriendData m_FriendData = null;

	// ユーザーアイコン
	private IconResource m_UserIconResource = null;

	/// <summary>
	/// Seconds spent in the current technical-reward phase; it is reset to zero on entering each of
	/// the two phases.
	/// </summary>
	private float m_PopTime = 0f;

	/// <summary>
	/// Only OnClickSkipAnimation sets this, and nothing clears it, so once it is set every later
	/// Delay, Interval and count animation that checks it ends at once.
	/// </summary>
	private bool m_SkipAnimationFlag = false;

    /// <summary>
    /// Handle of the count-up sound effect; zero means no sound is tracked, and StopCountSE relies
    /// on that.
    /// </summary>
    private uint m_SysCountUpSeId = 0;

    /// <summary>
    /// Update acts only on the delay, pop, count and OnFinish values; the others are resting
    /// states. The numeric order matters, because the count callbacks compare the phase against
    /// WaitingCountAnimation.
    /// </summary>
    private enum ePhase : int {
		None = 0,
		Initialized,
		Idle,
		TechnicalAnimationDelay,
		TechnicalAnimation,
		CountAnimation,
		WaitingCountAnimation,
		OnFinish,
		WaitingFinish,
		Finished,
	}

	private ePhase m_Phase = ePhase.Initialized;
	/// <summary>
	/// Steps run in the order they were queued. Each step must either call StepNext or hand control
	/// to Update, which calls StepNext later; otherwise the sequence stalls.
	/// </summary>
	private Queue<Action> m_StepQueue = new Queue<Action>();

    private void Awake()
    {
        // The bonus text stays hidden until Initialize decides whether a friend bonus applies.
        m_TxtBonus.gameObject.SetActive(false);
    }

    void Update()
	{
		switch(m_Phase)
		{
			case ePhase.TechnicalAnimationDelay:
				m_PopTime += TimeManager.deltaTime;
				// Waits 0.1 seconds before the rows start to pop, unless skipping.
				if (m_PopTime >= 0.1f || m_SkipAnimationFlag) {
					m_Phase = ePhase.TechnicalAnimation;
					m_PopTime = 0f;
				}
				break;

			case ePhase.TechnicalAnimation:
				m_PopTime += TimeManager.deltaTime;
				if (m_PopTime >= TECHNICAL_POP_TIME || m_SkipAnimationFlag) {
					// Clamping m_PopTime makes t exactly 1 below, so this frame draws the final
					// pose. StepNext only starts a delayed coroutine, so the scaling below still
					// runs this frame.
					m_PopTime = TECHNICAL_POP_TIME;
					m_Phase = ePhase.Idle;
					StepNext();
				}

				// Worked example: with m_PopTime at 0.025, t is 0.5. For a curve value c, xscale
				// is (256 + 48c) / 304, which gives 1.0 at c = 1 and about 0.842 at c = 0. The Y
				// scale is c itself.
				float t = m_PopTime / TECHNICAL_POP_TIME;
				float curveModifier = m_TechnicalPopupCurve.Evaluate (t);

				float yOffset = CELL_HEIGHT * curveModifier;
				float actionHeight = 256f + yOffset;
				float xscale = actionHeight / CELL_WIDTH;

				for (int i = 0; i < m_TechnicalItemList.Count; i++) {
					m_TechnicalItemList [i].SetScale (xscale, curveModifier);
				}
				break;

			case ePhase.CountAnimation:
				// The counter is reset before both count coroutines start, so only their two
				// callbacks are counted.
				m_WaitCount = 0;
				PlayCountAnimation ();
				m_Phase = ePhase.WaitingCountAnimation;
				break;

			case ePhase.WaitingCountAnimation:
				// Two means one callback from the gold animation and one from the experience
				// animation.
				if( m_WaitCount == 2 )
					m_Phase = ePhase.OnFinish;
				break;

			case ePhase.OnFinish: {
				// The phase is switched before the coroutine starts, so the finish coroutine
				// starts only once.
				m_Phase = ePhase.WaitingFinish;
				StartCoroutine (WaitingNextCoroutine());
				break;
			}
		}
	}

	private void OnDestroy()
	{
		// Releases the icon resource that SetFriend creates; it stays null when no friend is
		// shown.
		if (m_UserIconResource != null)
			m_UserIconResource.Release ();
	}

	private void OnDisable()
	{
		// Stops a looping count-up sound so it does not outlive the disabled view.
		StopCountSE ();
	}
	
    public override void OnPreShow() {
        SetCancelable(true);
    }
    public override void OnPostShow() {
        // スキップボタン表示
        m_SkipButton.gameObject.SetActive(true);
        StartCoroutine(Interval(() => {
            
        }));
    }
    public override void OnPreClose() { }

    public override void OnPostClose() { }

    public override void OnClickClose() {
        // Clicks before the count-up has fully finished are ignored.
        if (m_Phase == ePhase.Finished) {
            TorokkoSound.PlaySubmitSe();
            Dismiss();
        }
    }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_resultData"></param>
	public void Initialize( BattleResultData _resultData, IList<RewardData> rewardItems, ResultFriendData memberFriendData )
	{
		// Sets up the whole result screen and starts the step sequence; call it once, after the
		// view exists.
		m_RewardData = rewardItems;
		m_FriendData = memberFriendData;

		m_TotalGoldText.text = "0";
		m_TotalExpText.text = "0";
        m_TapScreenButton.gameObject.SetActive(false);

		// Base gold comes from the reward list; the friend-guild bonus and the action rewards are
		// added later.
		m_BattleRewardGold = RewardData.CalculateGetGold (m_RewardData);
		m_GoodFriendBonusGold = _resultData.friendGuildMemberBonusKeen;
		
		// The bonus label is shown only for a positive bonus, which also makes PlayCountAnimation
		// wait for the label first.
		if (m_GoodFriendBonusGold > 0) {
			m_TxtBonus.gameObject.SetActive (true);
			m_TxtBonus.text = string.Format (TextGetter.Get ("Battle_Result_FriendGuildBonus"), _resultData.friendGuildMemberBonusRate);
		} else {
			m_TxtBonus.gameObject.SetActive (false);
			m_TxtBonus.text = string.Empty;
		}

        bool enableTechnicalReward = false;
        // A null or empty action list hides the technical section and leaves its step out of the
        // queue.
        if (_resultData.actionRewardList != null && _resultData.actionRewardList.Count > 0) {
			enableTechnicalReward = true;
			// Bounded by both counts, so rewards beyond the available rows are neither shown nor
			// added to the totals.
			for (int i = 0; i < m_TechnicalItemList.Count && i < _resultData.actionRewardList.Count; i++) {
				ActionRewardData reward = _resultData.actionRewardList [i];
				m_TechnicalItemList [i].Initialize (reward);
				m_TechnicalRewardGold += reward.keen;
				m_TechnicalRewardExp += reward.exp;
			}
		}

		// uint plus int is evaluated as long and then narrowed to int. Example: base 100 + bonus
		// 20 + action 30 gives 150.
		m_TotalGold = (int)(m_BattleRewardGold + m_GoodFriendBonusGold + m_TechnicalRewardGold);
		m_TotalExp = (int)(_resultData.expData.total + m_TechnicalRewardExp);

		// The friend card is set up before the steps run, so it is ready when SetUser reveals its
		// section.
		SetFriend();

		m_Phase = ePhase.Initialized;

		// The outer section roots become visible, but their inner contents stay hidden until each
		// step reveals them. The friend root is left to SetFriend.
		m_RootGetReward.SetActive (true);
		m_RootTechnicalReward.SetActive (enableTechnicalReward ? true : false);
		m_RootPoints.SetActive (true);
		m_InRootGetReward.SetActive (false);
		m_InRootTechnicalReward.SetActive(false);
		m_InRootPoints.SetActive (false);
		m_InRootFriends.SetActive (false);

        // Queue order: received rewards, then action rewards if any, then total points, then the
        // user, then the count-up.
        AddStepQueue(SetGetReward);

        if (enableTechnicalReward) {
            AddStepQueue(SetTechnicalReward);
        }

        AddStepQueue(SetTotalPoints);
        AddStepQueue(SetUser);
        AddStepQueue(CountUp);

        StartStepping();
    }

    protected void AddStepQueue(Action process) {
        m_StepQueue.Enqueue(process);
    }

    protected void StartStepping(float startDelay = START_DELAY) {
        // IsAllLoaded always returns true here, so the wait ends at once. The fade view then
        // closes over 0.5 seconds before the first step waits startDelay (0.4 by default).
        base.StartCoroutine(UtilCoroutine.WaitWhile(
            () => !IsAllLoaded(),
            () => {
                MenuManager.CloseFadeView(() => {
                    StepNext(startDelay);
                }, 0.5f);
            }
        ));
    }

    protected bool IsAllLoaded() {
        return true;
    }

    protected void StepNext() {
        StepNext(DEFAULT_STEP_INTERVAL);
    }

    protected void StepNext(float delay) {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a step
        // requested after destruction does nothing.
        if (this == null || base.gameObject == null) {
            return;
        }
        StartCoroutine(Delay(delay, () => {
            // Checked again after the delay, because the object may have been destroyed while
            // waiting.
            if (this == null || base.gameObject == null) {
                return;
            }
            // When nothing is left in the queue, the finish sequence is handed to Update.
            if (m_StepQueue.Count <= 0) {
                m_Phase = ePhase.OnFinish;
                return;
            }
            m_StepQueue.Dequeue().Invoke();
        }));
    }

    protected IEnumerator Delay(float time, Action callback) {
        float elapsedTime = 0.0f;
        // With the skip flag already set, the loop never runs and the callback fires inside the
        // StartCoroutine call itself, so skipped steps chain within the same frame.
        while (elapsedTime < time && !m_SkipAnimationFlag) {
            yield return null;
            elapsedTime += TimeManager.deltaTime;
        }
        callback.Invoke();
    }

    private void SetGetReward() {
        // 獲得報酬を表示
        m_InRootGetReward.SetActive(true);
        // An empty reward list shows the no-item placeholder instead of the list.
        if (m_RewardData.Count <= 0) {
            m_RootGetNoItem.SetActive(true);
            m_RewardListParent.gameObject.SetActive(false);
        } else {
            m_RootGetNoItem.SetActive(false);
            m_RewardListParent.gameObject.SetActive(true);
            // 獲得報酬のセル作成
            for (int i = 0, count = m_RewardData.Count; i < count; i++) {
                RewardData reward = m_RewardData[i];
                // Creates one cell per reward under the list parent, keeping local layout. The
                // closure captures the reward variable declared inside the loop, so each callback
                // redraws its own reward.
                BattleRewardListItem newItem = Instantiate<BattleRewardListItem>(m_RewardListItemPrefab);
                newItem.gameObject.SetActive(true);
                newItem.transform.SetParent(m_RewardListParent, false);
                newItem.Initialize(() => {
                    newItem.UpdateItem(reward, true);
                });
                newItem.UpdateItem(reward, true);
            }
            
        }
        // Continues the sequence after the default interval.
        StepNext();
    }

    private void SetTechnicalReward() {
        m_InRootTechnicalReward.SetActive(true);
        m_PopTime = 0.0f;
        // Does not call StepNext; Update resumes the queue when the pop ends.
        m_Phase = ePhase.TechnicalAnimationDelay;
    }

    private void SetTotalPoints() {
        m_InRootPoints.SetActive(true);
        StepNext();
    }

    private void SetUser() {
        m_InRootFriends.SetActive(true);
        StepNext();
    }

    private void CountUp() {
        // The last queued step: it calls no StepNext, and Update carries on through the count
        // phases to Finished.
        m_Phase = ePhase.CountAnimation;
    }

	private void SetFriend()
	{
		// With no data or a zero userId the friend section is hidden, and no icon resource is
		// created.
		if (m_FriendData == null || m_FriendData.userId == 0)
		{
			m_RootFriends.SetActive (false);
			return;
		}

		m_RootFriends.SetActive (true);
		m_UserNameText.text = m_FriendData.friendName;
		m_UserLevelText.text = m_FriendData.friendLevel;
		// m_UserIconResource is assigned before the direct Initialize call below, so LoadAtlas has
		// a resource to load from. The callback repeats the same Initialize.
		m_UserIconResource = new IconResource (14u, this, () => {
			m_UserIcon.Initialize (MasterUserIcons.GetIconName (m_FriendData.iconId), MasterUserIcons.GetAtlasName (), LoadAtlas, null);
		}, this.gameObject);
		m_UserIcon.Initialize (MasterUserIcons.GetIconName (m_FriendData.iconId), MasterUserIcons.GetAtlasName (), LoadAtlas, null);
		m_ClassBadge.Initialize (m_FriendData.badgeClass, m_FriendData.badgeRanking, false, ClassBadgeComponent.eOutlineType.None, false);
        m_FriendBGTop.SetSprite(TorokkoUtil.GetUserTopColorImage((eMemberKind)m_FriendData.memberKind, true), false);
        m_FriendBGBottom.SetSprite(TorokkoUtil.GetUserBottomColorImage((eMemberKind)m_FriendData.memberKind, true), false);

		// NPC users cannot receive friend requests, so the button is hidden regardless of status.
		if (TorokkoUtil.IsNPCUser ((uint)m_FriendData.userId)) {
			m_ImgFriendRequestButton.color = UtilColor.InvalidButtonColor;
			m_FriendRequestButton.gameObject.SetActive (false);
			return;
		}

		// Registered and already-requested friends get no button; every other status shows an
		// enabled white button.
		switch(m_FriendData.status)
		{
			case eFriendStatus.FRIEND_STATUS_REGISTERED:
				m_ImgFriendRequestButton.color = UtilColor.InvalidButtonColor;
				m_FriendRequestButton.gameObject.SetActive (false);
				break;
			case eFriendStatus.FRIEND_STATUS_REQUEST:
				m_ImgFriendRequestButton.color = UtilColor.InvalidButtonColor;
				m_FriendRequestButton.gameObject.SetActive (false);
				break;
			default:
				m_ImgFriendRequestButton.color = Color.white;
				m_FriendRequestButton.gameObject.SetActive (true);
				break;
		}
	}
	
	private void PlayCountAnimation()
	{
		Func<float, string> goldFunc = (float rate) => {
			// Scales the total by the animation rate; for example, a rate of 0.5 with a total of
			// 150 shows "75".
			return ((uint)(rate * m_TotalGold)).ToString();
		};
		Func<float, string> expFunc = (float rate) => {
			return ((uint)(rate * m_TotalExp)).ToString();
		};

		if (m_GoodFriendBonusGold > 0) {
			Debug.Log ("Bonusあり");

			StartCoroutine (PlusTextAnimWait (m_TxtBonus.gameObject, () => {
				// The callbacks count only while the phase is at or before WaitingCountAnimation,
				// so late reports cannot disturb a finished screen. Totals below 10 skip the
				// tween.
				StartCoroutine(PlayTextAnimation (m_TotalGoldText, goldFunc, () => { if( (int)m_Phase <= (int)ePhase.WaitingCountAnimation ) m_WaitCount++; }, () => m_TotalGold < 10));

				StartCoroutine(PlayTextAnimation (m_TotalExpText, expFunc, () => { if( (int)m_Phase <= (int)ePhase.WaitingCountAnimation ) m_WaitCount++; }, () => m_TotalExp < 10));
			}));
		}
		else {
			Debug.Log ("Bonusなし");

			StartCoroutine(PlayTextAnimation (m_TotalGoldText, goldFunc, () => { if( (int)m_Phase <= (int)ePhase.WaitingCountAnimation ) m_WaitCount++; }, () => m_TotalGold < 10));

			StartCoroutine(PlayTextAnimation (m_TotalExpText, expFunc, () => { if( (int)m_Phase <= (int)ePhase.WaitingCountAnimation ) m_WaitCount++; }, () => m_TotalExp < 10));
		}
	}

	/// <summary>
	/// アニメーションスキップ
	/// </summary>
	public void OnClickSkipAnimation()
	{
		m_SkipAnimationFlag = true;
		// A very high animator speed lets the plus-gold animation end almost at once.
		m_PlusGoldAnimator.speed = 10000f;
	}

	/// <summary>
	/// フレンド申請
	/// </summary>
	public void OnClickFriendRequest()
	{
		MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;

        menuManager.OpenAlert(  
            TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Title"), 
            TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Message"), 
            TextGetter.Get("Popup_Yes"),
            (dialog, button) => {
	            var request = new NetworkAPI_FriendRequest();
	            // The request is sent with the friend's userId, and the dialog closes at once
	            // without waiting for the response.
	            request.Run (
	            	m_FriendData.userId, 
					(response) => OnSuccessFriendRequest(response), 
					(response) => OnFailedFriendRequest(response) 
	           );

	           dialog.Dismiss();
            }, 
            TextGetter.Get("Popup_No"),
            (dialog, button) => {
                dialog.Dismiss();
            },
            (Dialog dialog) => { },
            null
        );
	}

	private void OnSuccessFriendRequest(NetworkAPI_Base api)
	{
		MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
		string completeTitle = TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Title");
		string completeMsg = string.Format (TextGetter.Get("Guild_UserDetail_FriendRequestPopup_Message_Success"), m_FriendData.friendName);

		menuManager.OpenAlert (
			//申請しました
			completeTitle,
			//申請メッセージ
			completeMsg,
			TextGetter.Get("Popup_Ok"),
			(AlertDialog dialog, AlertDialog.eButton button) => {
				dialog.Dismiss ();
			}, dialog=>{
				// Runs from the second callback given to OpenAlert; it greys out the request
				// button and disables it.
				m_ImgFriendRequestButton.color = new Color(0.5f,0.5f,0.5f,1);
				m_FriendRequestButton.interactable = false;
			});
	}

	private void OnFailedFriendRequest(NetworkAPI_Base api)
	{
		var popupData = api.GetPopupData (true);
		MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
		menuManager.OpenAlert (
			TextGetter.Get("Popup_Head_Error"),
			popupData.message,
			popupData.leftBtnName,
			(alert, which) => {
				alert.Dismiss();
			},
			(_dialog) => {
				// A nonempty leftBtnUrl from the error popup data leads to a screen transition.
				if (!string.IsNullOrEmpty(popupData.leftBtnUrl)) {
					SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(popupData.leftBtnUrl);
				}
			});
	}

	private IEnumerator Interval(Action onFinished)
	{
		float elapsed = 0f;
		// Waits m_AnimationInterval of TimeManager time unless skipping.
		while (elapsed < m_AnimationInterval && !m_SkipAnimationFlag)
		{
			yield return null;
			elapsed += TimeManager.deltaTime;
		}

		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// テキスト加算用
	/// </summary>
	/// <returns></returns>
	private IEnumerator PlusTextAnimWait(GameObject _plusTextObject, Action _endCallback)
	{
		_plusTextObject.SetActive (true);
		// Measured with realtimeSinceStartup and not checked against the skip flag, so the 0.12
		// second bonus-label wait runs even after a skip.
		float animTime = TimeManager.realtimeSinceStartup;
		float sinceTime = 0f;
		while (sinceTime < PLUS_TEXT_ANIMATION_TIME) {
			sinceTime = TimeManager.realtimeSinceStartup - animTime;
			yield return null;
		}

		if (_endCallback != null) {
			_endCallback ();
		}
	}
    
    private IEnumerator PlayTextAnimation(Text targetText, Func<float, string> textString, Action onFinished, Func<bool> finishCondition = null)
	{
		if (finishCondition == null) {
			// With no condition, the animation never ends early.
			finishCondition = () => false;
		}

		// When skipping or for a small total, the text jumps straight to its final value. A single
		// non-looping sound plays only if base reward gold is positive.
		if (m_SkipAnimationFlag || finishCondition ()) {
            if (m_BattleRewardGold > 0) {
                PlayCountSE(false);
            }
		} else {
            // Both count coroutines share m_SysCountUpSeId, so the second PlayCountSE call
            // replaces the first sound, and whichever loop ends first stops it.
            PlayCountSE(true);
            float elapsed = 0f;
            do
            {
                // Example: with m_TextAnimationTime at 1 and 0.25 seconds elapsed, the rate is
                // 0.25. Clamp01 keeps the rate at or below 1.
                targetText.text = textString(Mathf.Clamp01(elapsed / m_TextAnimationTime));
                yield return null;
                elapsed += TimeManager.deltaTime;
            }
            while (elapsed < m_TextAnimationTime && !m_SkipAnimationFlag && !finishCondition ());
            StopCountSE();
        }
        
        // Always ends on the exact total, whichever condition stopped the loop.
        targetText.text = textString (1.0f);

        if (onFinished != null) {
			onFinished ();
		}
	}

    private void PlayCountSE(bool isLoop) {
        // Stops any tracked sound first, so at most one handle is kept.
        StopCountSE();
        m_SysCountUpSeId = SoundManager.PlaySE(SoundConst.SysCountUp, 2.5f, isLoop, 0f);
    }

    private void StopCountSE() {
        if (m_SysCountUpSeId != 0) {
            SoundManager.StopSEDirect(m_SysCountUpSeId);
            m_SysCountUpSeId = 0;
        }
    }

    private IEnumerator WaitingNextCoroutine()
	{
        // WaitForSeconds uses scaled time and ignores the skip flag.
        yield return new WaitForSeconds(0.2f);

        // SKipボタンを非表示
        m_SkipButton.gameObject.SetActive(false);
        // タップボタンを表示
        m_TapScreenButton.gameObject.SetActive(true);
        // The totals are written again so the final text matches even if a count coroutine has not
        // finished.
        m_TotalGoldText.text = m_TotalGold.ToString();
        m_TotalExpText.text = m_TotalExp.ToString();
        // Finished is the only state in which OnClickClose dismisses the popup.
        m_Phase = ePhase.Finished;
    }

	private UnityUI.AlphaSplitAtlas LoadAtlas( string atlasName )
	{
		// Used by the icon component as its atlas loader, through the resource created in
		// SetFriend.
		return m_UserIconResource.LoadAtlas (atlasName, eAssetType.UserIcon);
	}
}
