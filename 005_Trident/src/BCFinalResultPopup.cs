/*
 * Plays the final battle campaign result popup as a timed chain of coroutines. Init resets the
 * view, lowers the BGM and starts SetClassUp, which reveals the class icon and hands off to the BP
 * count animation. The BP animation's finish callback starts the class rewards, which lead into
 * the ranking count, the ranking rewards and the experience popup. Both count-ups run through
 * PlayTextAnimation with a value function that reads the shown text back, so the number only moves
 * toward its target. The tap screen appears once, after the experience step, and only then does a
 * tap dismiss; closing writes the received badge, item and campaign user data to PlayerManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// BCリザルトポップアップ[Final]
/// </summary>
public class BCFinalResultPopup : BasePopupView
{
	//==================================================================================
	// 定数.
	//==================================================================================
	/** BP初期値. */
	private const int CONST_FIRST_BP = 0;

	/** 順位表記初期値. */
	private const int CONST_FIRST_RANKING = 0;

	/** アニメ遷移時間. */
	private const float ANIMATION_TIME = 0.5f;

	/** エフェクト位置X秒クラス用 */
	private static readonly Vector3 READONLY_S_CLASS_ICON_POS = new Vector3(0.0f, 40.0f, 0.0f);

	/** エフェクト位置 */
	private static readonly Vector3 READONLY_CLASS_ICON_POS = new Vector3(0.0f, 90.0f, 0.0f);

	/** 報酬エフェクトサイズX */
	private const float CONST_EFFECT_SIZE_REWARD = 90.0f;

	/** 戦隊戦か、蹂躙戦か */
	private const string CONST_WIN_IMAGE = "icon_BC_win";
	private const string CONST_LOSE_IMAGE = "icon_BC_lose";
	private const string CONST_CLASS_IMAGE_NAME = "class{0}_ef";
	private const string CONST_POPUP_LAYER_NAME = "Popup";

	/** ポップを最大表示可能な時間 */
	private const float CONST_CLOSE_POPUP_TIME = 5.0f;

	

	//==================================================================================
	// UnitInspectorパラメータ
	//==================================================================================
	[SerializeField]
	private NpcGirlOperator m_Operator = null;

	[SerializeField]
	private GameObject m_SClassObj = null;

	[SerializeField]
	private GameObject m_ClassObj = null;

	[SerializeField]
	private UnityEngine.UI.Text m_BpText = null;

	[SerializeField]
	private UnityEngine.UI.Text m_RankingText = null;

	

	/** 順位が有る時表示するオブジェ */
	[SerializeField]
	private GameObject m_EnableRankingRoot = null;

	/** 順位が無い時表示するオブジェ */
	[SerializeField]
	private GameObject m_DisableRankingRoot = null;


	/** セカンダリクラス画像 */
	[SerializeField]
	private AlphaSplitImage m_SClassImage = null;

	/** クラス画像 */
	[SerializeField]
	private AlphaSplitImage m_ClassImage = null;

	/// <summary>
	/// Parent of the class icon; Init positions it and keeps it hidden until SetClassUp has set
	/// both of its sprites.
	/// </summary>
	[SerializeField]
	private GameObject m_ClassUpObj = null;

	[SerializeField]
	private SpriteRenderer	m_NowClass = null;

	[SerializeField]
	private SpriteRenderer m_NowClassEffect = null;

	/// <summary>
	/// Hidden until DisplayTapScreen runs; OnTapScreen does nothing before that.
	/// </summary>
	[SerializeField]
	private GameObject m_TapScreenObj = null;
	/// <summary>
	/// Used only as a prefab: every reward slot gets its own new instance from GetGlitterInstance.
	/// </summary>
	[SerializeField]
	private Animator m_TreasureRewardGlitter = null;

	[SerializeField]
	private UnityEngine.UI.Text m_ClassRewardText = null;

	[SerializeField]
	private GameObject m_ResultObj = null;
	[SerializeField]
	private GameObject[] m_ResultImageWinList = null;
	[SerializeField]
	private GameObject[] m_ResultImageLoseList = null;

	/** クラス報酬 リスト */
	[SerializeField]
	private ResultRewardItem[] m_SClassRewardItemList = null;

	/** 順位報酬 リスト */
	[SerializeField]
	private ResultRewardItem[] m_RankingRewardItem = null;

	[SerializeField]
	private GameObject m_RankingRewardNone = null;

	/** クラス報酬 リスト */
	[SerializeField]
	private ResultRewardItem[] m_ClassRewardItemList = null;

	/// クラス画像リスト 
	[SerializeField]
	private Sprite[] m_ClassImageList = null;

	/// クラスエフェクト画像リスト
	[SerializeField]
	private Sprite[] m_ClassEffectImageList = null;


	//==================================================================================
	// メンバ
	//==================================================================================
	/** リザルト前レスポンスデータ */
	private BattleCampaignGetResultData m_BCFinalResultData = null;

	/** スキップ */
	private bool m_SkipFlag = false;
	/** スキップ可能（タップスクリーンまでは進んだ場合） */
	private bool m_IsTapScreen = false;

	/// <summary>
	///  表示非表示
	/// </summary>
	public void Init( BattleCampaignGetResultData data )
	{
		// Lowers the BGM while the jingle plays; SetRankingReward fades it back to the player's
		// master BGM volume near the end of the sequence.
		SoundManager.FadeBGMVolume( 0.2f, TorokkoSound.GetBGMDownVolume(0.3f) );
		SoundManager.PlaySE( SoundConst.JingleFinalResult, 1.0f, new SoundManager.PlayEnd(this.stopJingleCallBack), false );

		// Every later coroutine reads this object, so it must be set before any of them start;
		// both flags are cleared so the popup starts closed to taps.
		m_BCFinalResultData = data;
		m_SkipFlag = false;
		m_IsTapScreen = false;

		this.m_ClassUpObj.SetActive(false);
		this.m_SClassObj.SetActive(false);
		this.m_ClassObj.SetActive(false);
		m_ResultObj.SetActive( false );
		this.m_TapScreenObj.SetActive(false);

		// バトルポイント初期値
		this.m_BpText.text = CONST_FIRST_BP.ToString();
		// 順位初期値
		this.m_RankingText.text = CONST_FIRST_RANKING.ToString();

		// All win and lose images start hidden.
		foreach( GameObject winObj in m_ResultImageWinList ) 
		{
			winObj.SetActive( false );
		}
		foreach( GameObject loseObj in m_ResultImageLoseList ) 
		{
			loseObj.SetActive( false );
		}

		// A finishing class of 1 puts the class icon at y 40; every other class puts it at y 90.
		if (m_BCFinalResultData.BattleCampaignData.FinishClass == 1u)
		{
			m_ClassUpObj.transform.position = READONLY_S_CLASS_ICON_POS;
		}
		else
		{
			m_ClassUpObj.transform.position = READONLY_CLASS_ICON_POS;
		}
		

		// クラス報酬名
		this.m_ClassRewardText.text = string.Format(
			TextGetter.Get("BattleCampaign_FinalResult_ClassReward"),
			(eClassKind)(byte)m_BCFinalResultData.BattleCampaignData.FinishClass);

		m_SClassObj.SetActive(true);

		// With no ranking rewards the 'none' placeholder shows and every reward slot is hidden;
		// with any, the slots stay active and SetRankingReward fills them.
		bool isEnableRanking = (0 < m_BCFinalResultData.RankingRewardList.Count);
		// ランキング報酬があるか
		this.m_RankingRewardNone.gameObject.SetActive(!isEnableRanking);
		foreach ( var item in this.m_RankingRewardItem)
		{
			item.gameObject.SetActive(isEnableRanking);
		}
		// A ranking of 0 counts as unranked: the ranking number root is hidden and the alternative
		// root shown instead.
		bool isEnableRankingCount = (m_BCFinalResultData.BattleCampaignData.Ranking != 0 );
		// 順位数が表示するべきか
		this.m_EnableRankingRoot.SetActive(isEnableRankingCount);
		this.m_DisableRankingRoot.SetActive(!isEnableRankingCount);

		// クラス画像の更新
		StartCoroutine(SetClassUp());
	}

	/// <summary>
	/// 更新
	/// </summary>
	private IEnumerator SetClassUp()
	{
		// About one second after Init the class sprites are chosen. FinishClass indexes both
		// sprite arrays directly and any class of 5 or more uses entry 5, so each array needs at
		// least six sprites; class 3 shows entry 3.
		yield return new WaitForSeconds(1.0f);

		// クラス画像
		this.m_NowClass.sprite = m_BCFinalResultData.BattleCampaignData.FinishClass >= 5 ? m_ClassImageList[5] : m_ClassImageList[m_BCFinalResultData.BattleCampaignData.FinishClass];
		this.m_NowClassEffect.sprite = m_BCFinalResultData.BattleCampaignData.FinishClass >= 5 ? m_ClassEffectImageList[5] : m_ClassEffectImageList[m_BCFinalResultData.BattleCampaignData.FinishClass];
		this.m_ClassUpObj.SetActive(true);

		// One more second before the BP count; SetBattlePointText then waits a further second
		// itself.
		yield return new WaitForSeconds(1.0f);

		//　バトルポイント更新
		yield return StartCoroutine(SetBattlePointText());
	}

	/// <summary>
	///  Bp加算アニメーション
	/// </summary>
	private IEnumerator SetBattlePointText()
	{
		yield return new WaitForSeconds(1.0f);

		// Bp更新
		Func<float, string> func = (rate) =>
		{
			// Maps an animation rate to the BP text: the target is rate × Point truncated to int,
			// e.g. Point 200 at rate 0.5 gives 100. When the current text parses, a value behind
			// what is already shown (lower for a positive Point, higher for zero or negative) is
			// rejected and the shown text kept, so the number never moves backward.
			int loadText;
			int newPoint;
			if (int.TryParse(m_BpText.text, out loadText))
			{
				int tempPoint = 1;
				newPoint = (int)(rate * tempPoint * m_BCFinalResultData.BattleCampaignData.Point);

				// NOTE:減算されるときに上限を超えてしまわないように
				if (m_BCFinalResultData.BattleCampaignData.Point > 0)
				{
					if (newPoint < loadText)
					{ return loadText.ToString(); }
				}
				else
				{
					if (newPoint > loadText)
					{ return loadText.ToString(); }
				}
			}
			else
			{
				newPoint = (int)(rate * m_BCFinalResultData.BattleCampaignData.Point);
			}

			// Clamping to Point is what makes the final call with rate 2.0 land exactly on the
			// target: for Point 200, 400 becomes 200; for Point −50, −100 becomes −50.
			if (m_BCFinalResultData.BattleCampaignData.Point > 0 )
			{
				if(newPoint >= m_BCFinalResultData.BattleCampaignData.Point)
				{ newPoint = m_BCFinalResultData.BattleCampaignData.Point; }
			}
			else
			{
				if (newPoint <= m_BCFinalResultData.BattleCampaignData.Point)
				{ newPoint = m_BCFinalResultData.BattleCampaignData.Point; }
			}
			return newPoint.ToString();
		};
		// The count is started, not awaited; the S-class rewards begin only from its finish
		// callback.
		StartCoroutine(PlayTextAnimation(m_BpText, func, () =>
		{
			// Sクラスアニメーション
			StartCoroutine(SetSClassReward());
		}, () =>
		{
			// Stops the count early once the shown text has reached Point. With Point 0 the text
			// '0' already satisfies this, so the loop ends after its first frame.
			int loadText;
			if (int.TryParse(m_BpText.text, out loadText))
			{
				if (m_BCFinalResultData.BattleCampaignData.Point > 0)
				{
					return (loadText >= m_BCFinalResultData.BattleCampaignData.Point);
				}
				else
				{
					return (loadText <= m_BCFinalResultData.BattleCampaignData.Point);
				}
			}
			return false;
		}));

	}

	/// <summary>
	/// Sクラス報酬値更新
	/// </summary>
	private IEnumerator SetSClassReward()
	{
		// Fills one slot per class reward in list order, so m_SClassRewardItemList needs at least
		// as many slots as ClassRewardList has entries.
		yield return new WaitForSeconds(0.8f);

		int index = 0;
		foreach(var data in m_BCFinalResultData.ClassRewardList)
		{
			// 報酬表示
			m_SClassRewardItemList[index].Initialize(data);
			m_SClassRewardItemList[index].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
			m_SClassRewardItemList[index].PlayGetAnimation(null);
			index++;
		}

		yield return new WaitForSeconds(1.0f);

		// 順位アニメーション
		yield return StartCoroutine(SetRankingText());
	}

	/// <summary>
	/// 順位表示
	/// </summary>
	private IEnumerator SetRankingText()
	{
		// 順位値更新
		Func<float, string> func = (rate) =>
		{
			// Same mapping, backward-move guard and clamping as the BP function, applied to
			// Ranking.
			int loadText;
			int newPoint;
			if (int.TryParse(m_RankingText.text, out loadText))
			{
				int tempPoint = 1;
				newPoint = (int)(rate * tempPoint * m_BCFinalResultData.BattleCampaignData.Ranking);

				// NOTE:減算されるときに上限を超えてしまわないように
				if (m_BCFinalResultData.BattleCampaignData.Ranking > 0)
				{
					if (newPoint < loadText)
					{ return loadText.ToString(); }
				}
				else
				{
					if (newPoint > loadText)
					{ return loadText.ToString(); }
				}
			}
			else
			{
				newPoint = (int)(rate * m_BCFinalResultData.BattleCampaignData.Ranking);
			}

			if (m_BCFinalResultData.BattleCampaignData.Ranking > 0)
			{
				if (newPoint >= m_BCFinalResultData.BattleCampaignData.Ranking)
				{ newPoint = (int)m_BCFinalResultData.BattleCampaignData.Ranking; }
			}
			else
			{
				if (newPoint <= m_BCFinalResultData.BattleCampaignData.Ranking)
				{ newPoint = (int)m_BCFinalResultData.BattleCampaignData.Ranking; }
			}

			return newPoint.ToString();
		};
		// The ranking count is not awaited and its finish callback is empty, so SetRankingReward
		// starts at once and its 0.8 s wait overlaps the 0.5 s count.
		StartCoroutine(PlayTextAnimation(m_RankingText, func, () =>
		{
		}, () =>
		{
			int loadText;
			if (int.TryParse(m_RankingText.text, out loadText))
			{
				if (m_BCFinalResultData.BattleCampaignData.Ranking > 0)
				{
					return (loadText >= m_BCFinalResultData.BattleCampaignData.Ranking);
				}
				else
				{
					return (loadText <= m_BCFinalResultData.BattleCampaignData.Ranking);
				}
			}
			return false;
		}));
		yield return StartCoroutine(SetRankingReward());
	}


	/// <summary>
	/// 順位報酬表示
	/// </summary>
	private IEnumerator SetRankingReward()
	{
		// Each slot is switched back on as it is filled; with an empty list the loop does nothing
		// and the 'none' object set in Init stays visible.
		yield return new WaitForSeconds(0.8f);

		int index = 0;
		foreach (var data in m_BCFinalResultData.RankingRewardList)
		{
			m_RankingRewardItem[index].gameObject.SetActive(true);
			// 報酬表示
			m_RankingRewardItem[index].Initialize(data);
			m_RankingRewardItem[index].SetGlitter(GetGlitterInstance(m_TreasureRewardGlitter, CONST_POPUP_LAYER_NAME), CONST_EFFECT_SIZE_REWARD);
			m_RankingRewardItem[index].PlayGetAnimation(null);
			index++;
		}

		// The rewards get four seconds before the BGM is faded back up and the experience step
		// starts.
		yield return new WaitForSeconds(4.0f);
		SoundManager.FadeBGMVolume( 0.2f, PlayerManager.Instance.GetMasterVolumeBGM() );
		yield return new WaitForSeconds(0.5f);

		// 経験値獲得アニメーション
		yield return StartCoroutine(ExpEffect());


		// タップを待つ
		if( m_BCFinalResultData.LevelData == null )
		{
			// Without level data ExpEffect does nothing, so the tap screen is shown here. With
			// level data ExpEffect shows it itself, either at once or from the experience popup's
			// callback.
			StartCoroutine( DisplayTapScreen() );
		}
	}

	/// <summary>
	/// Creates a new copy of the prefab and moves every Renderer under it, inactive ones included,
	/// onto the named sorting layer so the glitter draws in that layer.
	/// </summary>
	private Animator GetGlitterInstance(Animator prefab, string layer)
	{
		var glitter = GameObject.Instantiate(prefab);
		var sortingID = SortingLayer.NameToID(layer);
		var spriteRnederers = glitter.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < spriteRnederers.Length; i++)
		{
			spriteRnederers[i].sortingLayerID = sortingID;
		}
		return glitter;
	}

	/// <summary>
	/// テキストアニメーション
	/// </summary>
	/// <param name="onFinished">アニメーション終了時に呼び出される</param>
	/// <param name="finishCondition">スキップ判定</param>
	/// <returns></returns>
	IEnumerator PlayTextAnimation(Text targetText, Func<float, string> textString, Action onFinished, Func<bool> finishCondition = null)
	{
		// 0,100%
		targetText.text = textString(0f);
		// Runs for ANIMATION_TIME (0.5 s) of TimeManager time. The text is set with rate 0, then
		// once per frame with elapsed / 0.5; elapsed is added after the text is set, so the first
		// frame repeats rate 0. The loop also ends when m_SkipFlag is set or finishCondition
		// returns true.
		float elapsed = 0;

		while (elapsed < ANIMATION_TIME)
		{
			// NOTE:スキップ
			if (m_SkipFlag) { break; }

			yield return null;
			var rate = elapsed / ANIMATION_TIME;
			targetText.text = textString(rate);

			elapsed += TimeManager.deltaTime;

			// NOTE:スキップ判定がかね合ったらスキップ
			if (null != finishCondition)
			{
				if (finishCondition.Invoke())
				{
					break;
				}
			}
		}
		// 終了時
		targetText.text = textString(2.0f);

		// The text has just been set with rate 2.0, which the value functions clamp to the exact
		// target, so onFinished always sees the final number.
		if (null != onFinished)
		{
			onFinished.Invoke();
		}
	}

	/// <summary>
	/// 経験値発生
	/// </summary>
	private IEnumerator ExpEffect()
	{
		// Simple Levelの経験値発生.
		if (m_BCFinalResultData.LevelData != null)
		{
			// Level data without an experience change skips the popup and goes straight to the tap
			// screen.
			if (!(m_BCFinalResultData.LevelData.IsExpChanged))
			{
				StartCoroutine( DisplayTapScreen() );
				yield break;
			}

			NewResponceLevelData simpleLevelData = m_BCFinalResultData.LevelData;
			// The popup is placed on the Popup sorting layer with order 5 and receives the gain
			// AfterExp − BeforeExp; e.g. 1200 → 1500 passes 300.
			BasePopupView.CanvasSetting setting = new BasePopupView.CanvasSetting( SortingLayer.NameToID( CONST_POPUP_LAYER_NAME ), 5 );
			var expEffect = MenuManager.OpenPopup<ExpEffectView>( ( ExpEffectView v ) => {
				v.Init( 
					simpleLevelData.BeforeLevel
					, simpleLevelData.BeforeExp
					, simpleLevelData.AfterExp - simpleLevelData.BeforeExp
					, simpleLevelData.NormalExp
					, simpleLevelData.UpRate
					, () => {
						StartCoroutine( DisplayTapScreen() );
					}
					, setting );
			}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly, null, null );
			// The popup cannot be cancelled, and its completion callback is the only route to the
			// tap screen on this path.
			expEffect.SetCancelable(false);
		}
		yield return null;
	}

	//--------------------------------------------------
	/// <summary>
	///  画面タップ
	/// </summary>
	private IEnumerator DisplayTapScreen()
	{
		// Repeated calls activate the tap object only once; m_IsTapScreen is also the flag
		// OnTapScreen checks before dismissing.
		if (false == m_IsTapScreen)
		{
			m_IsTapScreen = true;
			this.m_TapScreenObj.SetActive(true);
		}
		yield return null;
	}

	//--------------------------------------------------
	/// <summary>
	///  画面タップ
	/// </summary>
	public void OnTapScreen()
	{
		if(m_IsTapScreen)
		{
			Dismiss();
		}
	}

	//--------------------------------------------------
	public override void OnPreShow()
	{
		// Puts the operator character into its talking pose before the popup shows.
		this.m_Operator.SetOperatorTalkPose();
	}


	//--------------------------------------------------
	public override void OnPostShow()
	{
			
    }

	//--------------------------------------------------
	public override void OnPreClose()
	{

	}

	//--------------------------------------------------
	public override void OnPostClose()
	{
		// Player state is updated from the result data only after the popup has closed: badge
		// class and ranking, item list, then campaign user data.
		PlayerManager.Instance.SetBadgeClass( m_BCFinalResultData.UserData.BadgeClass, m_BCFinalResultData.UserData.BadgeRanking );
		PlayerManager.Instance.UpdateUserItemList( m_BCFinalResultData.UserItemList );
		PlayerManager.Instance.UpdateBattleCampaignUserData( m_BCFinalResultData.UserData );
	}

	/// <summary>
	/// Empty end-of-jingle callback handed to PlaySE in Init.
	/// </summary>
	private void stopJingleCallBack()
	{
	}
}
