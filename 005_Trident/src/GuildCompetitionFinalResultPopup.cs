/*
 * Presents the guild competition final result as one timed sequence of coroutines started from
 * Init. Init plays the jingle, resets every counter and object, and picks the S-class layout
 * (class 1) or the normal-class layout. SetClassUp then reveals the class icon and counts up the
 * points. For S class, the count's completion callback chains the S-class rewards, the ranking
 * count and the ranking rewards. Other classes go to the class rewards instead. Both paths end in
 * ExpEffect and DisplayTapScreen. m_GuildCompetitionFinalResultData is set once by Init and read
 * by every later step. m_IsTapScreen gates OnTapScreen, so the popup can only be dismissed after
 * the sequence reaches DisplayTapScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ギルド対抗戦最終結果ポップアップ.
/// </summary>
public class GuildCompetitionFinalResultPopup : BasePopupView
{

	/** 初めてのバトルポイント */
	private readonly int CONST_FIRST_BP = 0;
	/** 初めてのランキング */
	private readonly int CONST_FIRST_RANKING = 0;
	/** 数値アニメーション時間 */
	private readonly float ANIMATION_TIME = 0.5f;
	/** アイテム演出のサイズ. */
	private const float CONST_EFFECT_SIZE_REWARD = 90f;
	/** クラス名 リザルト勝利. */
	private const string CONST_WIN_IMAGE = "icon_BC_win";
	/** クラス名 リザルト敗北. */
	private const string CONST_LOSE_IMAGE = "icon_BC_lose";
	/** マスタークラス(Sクラス)) */
	private const int CONST_S_CLASS_ID = 1;
	/** クラス名 */
	private const string CONST_CLASS_IMAGE_NAME = "class{0}_ef";
	/** ポップアップのLayer名. */
	private const string CONST_POPUP_LAYER_NAME = "Popup";
    /** ポップアップ沿うじタイム. */
    private const float CONST_CLOSE_POPUP_TIME = 5f;

    /** Sクラス画像表示位置. */
    private readonly Vector3 READONLY_S_CLASS_ICON_POS = new Vector3(0f, 40f, 0f);
    /** Sクラス以外画像表示位置. */
    private readonly Vector3 READONLY_CLASS_ICON_POS = new Vector3(0f, 90f, 0f);

    /** オペレーター. */
	[SerializeField]
	private NpcGirlOperator m_Operator;
	/** Sクラスオブジェクト. */
	[SerializeField]
	private GameObject m_SClassObj;
	/** 通常クラスオブジェクト. */
	[SerializeField]
	private GameObject m_ClassObj;
	/** GP文言. */
	[SerializeField]
	private Text m_GpText;
	/** 順位文言 */
	[SerializeField]
	private Text m_RankingText;
	/** 通常クラスGP文言. */
	[SerializeField]
	private Text m_GpNormalText;
	/** Sクラスイメージ. */
	[SerializeField]
	private UnityUI.AlphaSplitImage m_SClassImage;
	/** クラスイメージ. */
	[SerializeField]
	private UnityUI.AlphaSplitImage m_ClassImage;
	/** 昇格先イメージ. */
	[SerializeField]
	private GameObject m_ClassUpObj;
	/** 下位クラスイメージ. */
	[SerializeField]
	private SpriteRenderer m_NowClass;
    /** 下位クラスエフェクトイメージ. */
    [SerializeField]
    private SpriteRenderer m_NowClassEffect;
    /** エンブレム表示. */
    [SerializeField]
	private SpriteRenderer m_SRankSprite;
    /** TAP表示制御. */
    [SerializeField]
    private GameObject m_TapScreenObj;
    /** 宝箱大当たり演出. */
    [SerializeField]
	private Animator m_TreasureRewardGlitter;
	/** NewClass報酬文言. */
	[SerializeField]
	private Text m_ClassRewardText;
	/** 結果表示. */
	[SerializeField]
	private GameObject m_ResultObj;
	/** 勝利表示画像リスト. */
	[SerializeField]
	private GameObject[] m_ResultImageWinList;
	/** 敗北表示画像リスト. */
	[SerializeField]
	private GameObject[] m_ResultImageLoseList;
	/** Sクラス報酬一覧. */
	[SerializeField]
	private ResultRewardItem[] m_SClassRewardItemList;
	/** 順位報酬一覧. */
	[SerializeField]
	private ResultRewardItem[] m_RankingRewardItem;
	/** 順位報酬なしオブジェクト. */
	[SerializeField]
	private GameObject m_RankingRewardNone;
	/** Sクラス順位報酬オブジェクト. */
	[SerializeField]
	private GameObject m_SRankRankingRoot;
	/** Sクラス順位報酬圏外オブジェクト. */
	[SerializeField]
	private GameObject m_SRankOutsideRankingRoot;
	/** Sクラス以外報酬一覧. */
	[SerializeField]
	private ResultRewardItem[] m_ClassRewardItemList;
	/** クラス名画像一覧. */
	[SerializeField]
	private Sprite[] m_ClassImageList;
	/** クラス名エフェクト画像一覧. */
	[SerializeField]
	private Sprite[] m_ClassEffectImageList;
    /** 最終結果. */
    private GuildCompetitionFinalResultData m_GuildCompetitionFinalResultData;
    /** スキップフラグ. */
    private bool m_SkipFlag = false;
    /** TAPできる状態かどうか. */
    private bool m_IsTapScreen = false;

    /**
     * 初期化.
     */
    public void Init(GuildCompetitionFinalResultData data)
	{
		// JINGLE設定
		SoundManager.FadeBGMVolume(0.2f, TorokkoSound.GetBGMDownVolume(0.3f));
		// stopJingleCallBack is empty, so the lowered BGM stays down until SetRankingReward or
		// SetClassReward fades it back to the player's master volume.
		SoundManager.PlaySE(SoundConst.JingleFinalResult, 1.0f, stopJingleCallBack, false);

		// Every coroutine and Update read this data, and Update does nothing until it is set, so
		// Init must run before the popup animates.
		m_GuildCompetitionFinalResultData = data;
		// Resets flags and hides the class, result and tap objects so a reused popup starts blank
		// and cannot be dismissed early.
		m_SkipFlag = false;
        m_IsTapScreen = false;
		m_ClassUpObj.SetActive(false);
		m_SClassObj.SetActive(false);
		m_ClassObj.SetActive(false);
		m_ResultObj.SetActive(false);
        m_TapScreenObj.SetActive(false);
		// The counters must start as numeric text because the updaters in SetBattlePointText and
		// SetRankingText parse the current text as the last shown value.
		m_GpText.text = CONST_FIRST_BP.ToString();
		m_RankingText.text = CONST_FIRST_RANKING.ToString();
		m_GpNormalText.text = CONST_FIRST_BP.ToString();
		foreach (GameObject obj in m_ResultImageWinList)
		{
			obj.SetActive(false);
		}
		foreach (GameObject obj in m_ResultImageLoseList)
		{
			obj.SetActive(false);
		}

		// Class 1 is S class. It places the class-up icon at y 40 instead of 90 and prepares the
		// ranking and reward area; other classes show the class reward text.
		if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class == CONST_S_CLASS_ID)
		{
			m_ClassUpObj.transform.position = READONLY_S_CLASS_ICON_POS;
			m_SClassObj.SetActive(true);
			// An empty ranking reward list shows the "none" object and hides every ranking reward
			// slot.
			bool isRankingReward = (0 < m_GuildCompetitionFinalResultData.RankingRewardList.Count);
			m_RankingRewardNone.gameObject.SetActive(!isRankingReward);
			// A Ranking of 0 is treated as outside the ranking, so exactly one of the two ranking
			// roots is active.
			m_SRankRankingRoot.SetActive(m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking != 0);
			m_SRankOutsideRankingRoot.SetActive(m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking == 0);
			foreach (ResultRewardItem item in m_RankingRewardItem)
			{
                item.gameObject.SetActive(isRankingReward);
			}

		}
		else
		{
			m_ClassUpObj.transform.position = READONLY_CLASS_ICON_POS;
			// Casting Class to eClassKind inserts the enum member's name into the localized format
			// string, not the number.
			m_ClassRewardText.text = string.Format(TextGetter.Get("BattleCampaign_FinalResult_ClassReward"), ((eClassKind)m_GuildCompetitionFinalResultData.GuildCompetitionData.Class));
			m_ClassObj.SetActive(true);
		}

		// Starts the whole reveal sequence; nothing else starts it.
		StartCoroutine(SetClassUp());
	}

	/// <summary>
	/// 昇格クラス設定.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetClassUp()
	{
		yield return new WaitForSeconds(1f);
		// Class values of 5 or more all share index 5, so both sprite arrays need at least six
		// entries. For example, class 3 uses index 3 and class 7 uses index 5.
		m_NowClass.sprite = (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class >= 5) ? (m_ClassImageList[5]) : (m_ClassImageList[m_GuildCompetitionFinalResultData.GuildCompetitionData.Class]);
        m_NowClassEffect.sprite = (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class >= 5) ? (m_ClassEffectImageList[5]) : (m_ClassEffectImageList[m_GuildCompetitionFinalResultData.GuildCompetitionData.Class]);
        m_ClassUpObj.SetActive(true);
		yield return new WaitForSeconds(1f);
		if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class == CONST_S_CLASS_ID)
		{
			// SetBattlePointText returns after its one-second wait without waiting for the count.
			// The rest of the S-class sequence is chained from the count's completion callback.
			yield return StartCoroutine(SetBattlePointText(m_GpText));
		}
		else
		{
			// This yield ends before the point count finishes; the ANIMATION_TIME wait below
			// matches the 0.5 s count so the items appear after it.
			yield return StartCoroutine(SetBattlePointText(m_GpNormalText));
			// BPがカウントし終わってからアイテムを掲示するよう
			yield return new WaitForSeconds(ANIMATION_TIME);
			yield return StartCoroutine(SetClassReward());
        }
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// Runs every frame but stays idle until Init has stored the data.
		if (m_GuildCompetitionFinalResultData == null)
		{
			return;
		}

		if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class == CONST_S_CLASS_ID)
		{
			// While the emblem is not fully opaque, it copies the class image's alpha so both fade
			// in together; tracking stops once the alpha reaches 1.
			if (m_SRankSprite.color.a < 1.0f)
			{
				m_SRankSprite.color = new Color(m_SRankSprite.color.r, m_SRankSprite.color.g, m_SRankSprite.color.b, m_NowClass.color.a);
			}
		}
	}

	/// <summary>
	/// GP文言設定.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetBattlePointText(Text _gpText)
	{
		yield return new WaitForSeconds(1f);

		// Maps the rate to rate × GuildPoint without letting the shown number move backward and
		// clamps it at GuildPoint. For example, GuildPoint 200 at rate 0.3 gives 60. If the text
		// already shows 80, it stays 80. The final rate-2 call gives 400, clamped to 200. A
		// negative target counts downward instead.
		System.Func<float, string> textUpdater = (float rate) =>	
        {
            int oldValue;
            int value;

            // If the current text is not an integer, there is no previous value to compare, so
            // only the clamp below applies.
            if (int.TryParse(_gpText.text, out oldValue))
            {
                int positive = 1;
                value = (int)(rate * positive * m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint);
                if (m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint > 0)
                {
                    if (value < oldValue)
                    {
                        return oldValue.ToString();
                    }
                }
                else if (value > oldValue)
                {
                    return oldValue.ToString();
                }
            }
            else
            {
                value = (int)(rate * m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint);
            }

            if (m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint > 0)
            {
                if (value >= m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint)
                {
                    value = m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint;
                }
            }
            else
            {
                if (value <= m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint)
                {
                    value = m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint;
                }
            }

            return value.ToString();
		};

		// The completion callback always starts SetSClassReward, which exits at once for classes
		// other than S.
		StartCoroutine(PlayTextAnimation(_gpText, textUpdater, ()=>
		{
			StartCoroutine(SetSClassReward());
		}, () => 
        {
            int value;
            if (!int.TryParse(_gpText.text, out value))
            {
                return false;
            }

            if(m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint > 0)
            {
                return value >= m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint;
            }

            // For a zero or negative target, the count finishes once the shown value is at or
            // below it. With GuildPoint 0 this holds on the first check, so the loop ends after
            // one frame.
            return value <= m_GuildCompetitionFinalResultData.GuildCompetitionData.GuildPoint;
		}));
	}

	/// <summary>
	/// 報酬獲得.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetSClassReward()
	{
        // Sクラス以外は抜ける
        if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Class != CONST_S_CLASS_ID)
        {
            // The normal-class path reaches this coroutine through the count's completion callback
            // but handles its rewards in SetClassReward.
            yield break;
        }

        yield return new WaitForSeconds(0.8f);
        int i = 0;
		// Slots are filled in list order by index, so m_SClassRewardItemList needs at least as
		// many entries as ClassRewardList. Each reward gets its own glitter instance.
		foreach(NewRewardData rewardData in m_GuildCompetitionFinalResultData.ClassRewardList)
		{
			m_SClassRewardItemList[i].Initialize(rewardData, null, true);
			m_SClassRewardItemList[i].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
			m_SClassRewardItemList[i].PlayGetAnimation();
			i++;
		}

		yield return new WaitForSeconds(1f);
		// Continues the S-class chain with the ranking count one second after the rewards start
		// animating.
		yield return StartCoroutine(SetRankingText());
	}

	/// <summary>
	/// 順位テキスト設定.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetRankingText()
	{
        // Uses the same rules as the point updater, but targets Ranking. A Ranking of 0 finishes
        // in one frame showing 0.
        System.Func<float, string> textUpdater = (float rate) =>
        {
            int oldValue;
            int value;

            if (int.TryParse(m_RankingText.text, out oldValue))
            {
                int positive = 1;
                value = (int)(rate * positive * m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking);
                if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking > 0)
                {
                    if (value < oldValue)
                    {
                        return oldValue.ToString();
                    }
                }
                else if (value > oldValue)
                {
                    return oldValue.ToString();
                }
            }
            else
            {
                value = (int)(rate * m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking);
            }

            if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking > 0)
            {
                if (value >= m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking)
                {
                    value = (int)m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking;
                }
            }
            else
            {
                if (value <= m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking)
                {
                    value = (int)m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking;
                }
            }

            return value.ToString();
		};

        // ランキングテキストのアニメーション
		StartCoroutine(PlayTextAnimation(m_RankingText, textUpdater, () =>
		{

		}, () =>
        {
            int value;
            if (!int.TryParse(m_RankingText.text, out value))
            {
                return false;
            }

            if (m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking > 0)
            {
                return value >= m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking;
            }

            return value <= m_GuildCompetitionFinalResultData.GuildCompetitionData.Ranking;

        }));
		// 順位報酬獲得処理を実行
		yield return StartCoroutine(SetRankingReward());
    }

	/// <summary>
	/// 順位報酬設定.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetRankingReward()
	{
        // アニメーション待機
        yield return new WaitForSeconds(0.8f);

        // ランキング報酬を表示
        int i = 0;
		// Each reward is placed in the slot with the same index, activated, and given its own
		// glitter. RankingRewardItem needs at least as many slots as there are rewards.
		foreach(NewRewardData rewardData in m_GuildCompetitionFinalResultData.RankingRewardList)
		{
			m_RankingRewardItem[i].gameObject.SetActive(true);
			m_RankingRewardItem[i].Initialize(rewardData, null, true);
			m_RankingRewardItem[i].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
			m_RankingRewardItem[i].PlayGetAnimation();
			i++;
		}

        // ポップアップ消えるまで待つ
		yield return new WaitForSeconds(CONST_CLOSE_POPUP_TIME + ANIMATION_TIME);

		// Runs after waiting CONST_CLOSE_POPUP_TIME + ANIMATION_TIME = 5.5 s. The BGM then fades
		// back to the master volume over 0.2 s.
		SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());

		yield return new WaitForSeconds(ANIMATION_TIME);
		yield return StartCoroutine(ExpEffect());

		// Without level data, ExpEffect does nothing, so the tap screen is enabled here. Otherwise
		// ExpEffect enables it, either at once or from the experience popup's callback.
		if (m_GuildCompetitionFinalResultData.LevelData == null)
		{
			StartCoroutine(DisplayTapScreen());
		}

	}

	/// <summary>
	/// クラス報酬設定.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator SetClassReward()
	{
		// This is the path for classes other than S. It mirrors SetRankingReward but uses
		// ClassRewardList and m_ClassRewardItemList, which needs at least as many slots as there
		// are rewards.
		yield return new WaitForSeconds(0.8f);
		int i = 0;
		foreach(NewRewardData rewardData in m_GuildCompetitionFinalResultData.ClassRewardList)
		{
			m_ClassRewardItemList[i].gameObject.SetActive(true);
			m_ClassRewardItemList[i].Initialize(rewardData, null, true);
			m_ClassRewardItemList[i].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
			m_ClassRewardItemList[i].PlayGetAnimation();
			i++;
		}

		yield return new WaitForSeconds(CONST_CLOSE_POPUP_TIME + ANIMATION_TIME);

		SoundManager.FadeBGMVolume(0.2f, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM());

		yield return new WaitForSeconds(ANIMATION_TIME);
		yield return StartCoroutine(ExpEffect());

		if (m_GuildCompetitionFinalResultData.LevelData == null)
		{
			StartCoroutine(DisplayTapScreen());
		}
	}

	/// <summary>
	/// ガチャっち当たりインスタンス取得.
	/// </summary>
	/// <returns>インスタンス.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="layer">Layer.</param>
	private Animator GetGlitterInstance(Animator prefab, string layer)
	{
		// Clones the prefab for each call and moves every renderer, including inactive ones, onto
		// the named sorting layer so the glitter draws on the popup layer.
		var instance = Instantiate(prefab);
		int sortingLayerID = SortingLayer.NameToID(layer);
		foreach (var renderer in instance.GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingLayerID = sortingLayerID;
		}
		return instance;
	}

	/// <summary>
	/// Animates the text over ANIMATION_TIME. Each rate is taken before adding the frame's delta,
	/// so with 0.2 s frames the loop shows rates 0, 0.4 and 0.8 and then stops. The loop also ends
	/// when finishCondition is true or m_SkipFlag is set.
	/// </summary>
	private IEnumerator PlayTextAnimation(Text targetText, System.Func<float, string> textString, System.Action onFinished = null, System.Func<bool> finishCondition = null)
	{
		const float ONE = 1f;
		targetText.text = textString(0f);
		float elapsed = 0f;

		while (elapsed < ANIMATION_TIME && false == m_SkipFlag)
		{
			yield return null;
			float rate = elapsed / ANIMATION_TIME;
			targetText.text = textString(rate);

			elapsed += TimeManager.deltaTime;

			if (finishCondition != null && finishCondition())
			{
				break;
			}
		}
		// Rate 2 overshoots, and the updater clamps it, so the text always ends exactly on the
		// target even when the loop stopped early or below rate 1.
		targetText.text = textString(ONE + ONE);

		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// ExpEffect.
	/// </summary>
	/// <returns>The effect.</returns>
	private IEnumerator ExpEffect()
	{
		// オペレーターのレベル
		if (m_GuildCompetitionFinalResultData.LevelData != null)
		{

			// When the experience did not change, the tap screen is enabled immediately and no
			// popup opens.
			if (!m_GuildCompetitionFinalResultData.LevelData.IsExpChanged)
			{
				// 処理が終わったので、ユーザーをタップ可能に
				StartCoroutine(DisplayTapScreen());

				yield break;
			}

			NewResponceLevelData levelData = m_GuildCompetitionFinalResultData.LevelData;
			// The experience popup draws on the Popup sorting layer with order 5 and receives the
			// gained amount AfterExp − BeforeExp. For example, 1200 − 1000 gives 200.
			BasePopupView.CanvasSetting canvasSetting = new BasePopupView.CanvasSetting(SortingLayer.NameToID(CONST_POPUP_LAYER_NAME), 5);
			MenuManager.OpenPopup<ExpEffectView>(
				(v) =>
				{
					v.Init(levelData.BeforeLevel, levelData.BeforeExp, levelData.AfterExp - levelData.BeforeExp, levelData.NormalExp, levelData.UpRate, () =>
						{
							// 経験値フェードアウト完了

							// 処理が終わったので、ユーザーをタップ可能に
							StartCoroutine(DisplayTapScreen());

						}, canvasSetting);
				},
				Vector3.zero,
				0.85f,
				MenuManager.eAnimType.FadeOnly).SetCancelable(false);
		}
		// Yields only one frame, so callers continue as soon as the popup opens, not when it
		// closes.
		yield return null;
	}

    /// <summary>
    /// TAP可能画面表示.
    /// </summary>
    /// <returns>コルーチン.</returns>
    private IEnumerator DisplayTapScreen()
    {
        // DisplayTapScreen can be reached from more than one path, and this flag makes the
        // activation happen only once.
        if (m_IsTapScreen == false)
        {
            m_IsTapScreen = true;
            m_TapScreenObj.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// タップできる時だけタップできる
    /// </summary>
    public void OnTapScreen()
    {
        // Taps before DisplayTapScreen has run are ignored.
        if(m_IsTapScreen)
        {
            Dismiss();
        }
    }

    #region BasePopupViewのコールバック系

    /// <summary>
    /// ポップアップの開く前処理.
    /// </summary>
    public override void OnPreShow()
	{
		// Sets the operator's talk pose before the popup becomes visible.
		m_Operator.SetOperatorTalkPose();
	}

	/// <summary>
	/// ポップアップの開いた後処理.
	/// </summary>
	public override void OnPostShow()
	{
	}

	/// <summary>
	/// 閉じる前の処理.
	/// </summary>
	public override void OnPreClose()
	{
	}

	/// <summary>
	/// 閉じた後の処理.
	/// </summary>
	public override void OnPostClose()
	{
		//エンブレム表示
		SingletonMonoBehaviour<PlayerManager>.Instance.SetBadgeClass(
			m_GuildCompetitionFinalResultData.UserData.BadgeClass,
			m_GuildCompetitionFinalResultData.UserData.BadgeRanking);
		// 共通のユーザーアイテムを上書き更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList(m_GuildCompetitionFinalResultData.UserItemList);
		// BCユーザーデータ更新
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateBattleCampaignUserData(m_GuildCompetitionFinalResultData.UserData);
	}

	/// <summary>
	/// ジングルエンド.
	/// </summary>
	private void stopJingleCallBack()
	{
	}

	#endregion
}
