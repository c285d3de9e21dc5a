/*
 * Drives a 5×5 guild bingo card panel. It fetches the card state from the server, builds one icon
 * per cell, and tallies stamps, completed lines and lucky bonuses into gold. It then plays the
 * line, bingo and reach effects in sequence. Cells map to bits 0–24 of uint masks, with bit 12 as
 * the free centre, and BINGO_LINE holds twelve line masks: five rows, five columns and two
 * diagonals. Initialize must run first, and the success handler of its request parses the response
 * and calls DispInitialize. Icons report back through ClearCallback and CallbackFinishCounter;
 * once 25 have finished, EffectCheck runs repeatedly until nothing is queued, then merges the new
 * stamps and runs the close callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// Card state is kept as bit masks shared by the network, display and effect methods.
/// m_UserExistBit marks cells that have data, and m_BingoBit marks cells stamped before this view.
/// m_NewBingoBit collects cells stamped during this view until EffectCheck merges them into
/// m_BingoBit.
/// </summary>
public class GuildBingo : MonoBehaviour
{
	//================================================================================
	// 列挙型
	//================================================================================

	public enum eCounterType
	{
		None,
		/// <summary>
		/// CallbackFinishCounter ignores this value; only AllFinish advances the count that
		/// triggers line analysis.
		/// </summary>
		AnimFinish,
		AllFinish,
	}

	//================================================================================
	// 定数
	//================================================================================

	private const int FREE_INDEX = 12;
	/// <summary>
	/// Bit 12 is 4096, the free centre cell. ApiDataParse sets it in both m_BingoBit and
	/// m_UserExistBit before applying server data, so lines through the centre need only four real
	/// stamps.
	/// </summary>
	private const uint FREE_BIT = 1u << FREE_INDEX;
	/// <summary>
	/// Cell count of the card. It serves as the array size, as a loop bound, and as the number of
	/// AllFinish reports that starts line analysis.
	/// </summary>
	private const int BINGO_MAX_INDEX = 25;

	private const float FIRST_DELAY = 1.5f;	// 最初の押印までの待ち時間
	/// <summary>
	/// Each newly stamped cell adds this to the running delay, so three new stamps get delays of
	/// 1.7, 1.9 and 2.1 seconds and land one after another.
	/// </summary>
	private const float CLEAR_DELAY	= 0.2f;	// 押印ごとの追加待ち時間
	private const float AFTER_DELAY = 2f;	// 演出後の待ち時間

	// ビンゴ演出用アニメーション名
	private const string ANIMATION_NAME_BINGO = "uef_Bingo_bingo_a";
	private const string ANIMATION_NAME_REACH = "uef_Bingo_reach_a";

	// ビンゴ演出用アニメーションポイント名
	private const string POINT_BINGO_SKIP = "BINGO_SKIP";
	private const string POINT_BINGO_FINISH = "BINGO_FINISH";
	private const string POINT_REACH_SKIP = "REACH_SKIP";
	private const string POINT_REACH_FINISH = "REACH_FINISH";

	private const string STAMP_INFO_VALUE = "+30";
	private const string BINGO_INFO_VALUE = "+30";
	private const string LUCKY_INFO_VALUE = "+15";

	//================================================================================
	// Inspector
	//================================================================================

	[SerializeField]
	private BingoIcon m_BingoIconPrefab;

	[SerializeField]
	private List<GameObject> m_IconRootList;

	[SerializeField]
	private List<GameObject> m_TempIconRootList;	// 演出用

	[SerializeField]
	private List<GameObject> m_BingoLineRootList;	// ビンゴライン

	[SerializeField]
	private Text m_ScoreText;

	[SerializeField]
	private Text m_ScoreStampValue;		// 押印数

	[SerializeField]
	private Text m_ScoreBingoValue;		// ビンゴ数

	[SerializeField]
	private Text m_ScoreLuckyValue;		// ラッキー数（おみくじ）

	[SerializeField]
	private Text m_StampGoldValue;		// 押印分賞金

	[SerializeField]
	private Text m_BingoGoldValue;		// ビンゴ分賞金

	[SerializeField]
	private Text m_ScoreTotalGoldValue;	// 合計賞金

	[SerializeField]
	private Text m_DateValue;			// 本日の日付

	[SerializeField]
	private Text m_InfoStampText;		// 押印賞金の説明文

	[SerializeField]
	private Text m_InfoStampValue;		// 押印賞金

	[SerializeField]
	private Text m_InfoBingoText;		// ビンゴ賞金の説明文

	[SerializeField]
	private Text m_InfoBingoValue;		// ビンゴ賞金

	[SerializeField]
	private Text m_InfoLuckyText1;		// おみくじボーナス説明文１

	[SerializeField]
	private Text m_InfoLuckyText2;		// おみくじボーナス説明文２
	
	[SerializeField]
	private Text m_InfoLuckyText3;		// おみくじボーナス説明文３

	[SerializeField]
	private Text m_InfoLuckyValue;		// おみくじボーナス価格

	[SerializeField]
	private GameObject m_EffectTempRootLayer3;

	[SerializeField]
	private GameObject m_EffectTempRootLayer2;

	[SerializeField]
	private GameObject m_EffectTempRootLayer1;

	[SerializeField]
	private GameObject m_EffectMask;	// 演出用マスク

	[SerializeField]
	private GameObject m_SkipCollider;	// スキップ用コライダ

	[SerializeField]
	private Text m_BingoAchievementStampText;

	[SerializeField]
	private Text m_BingoAchievementConditionText;

	[SerializeField]
	private Text m_BingoEndTimeText;

	[SerializeField]
	private TorokkoButton m_TapScreenButton;

	[SerializeField]
	private BlinkGraphic m_TapScreenButtonBlink;

	//================================================================================
	// メンバ
	//================================================================================

	private GuildBingoData[] m_BingoDataList = new GuildBingoData[BINGO_MAX_INDEX];
	private List<BingoIcon> m_BingoIconList = new List<BingoIcon>();

	/// <summary>
	/// Defaults until ApiDataParse replaces them with the server's priceData. The info texts filled
	/// in Initialize use these defaults, and DispInitialize rewrites them with the server values.
	/// </summary>
	private int m_LightPrice = 30;
	private int m_BingoPrice = 30;
	private int m_LuckyBonusPrice = 15;

	private IconResource m_IconRes;

	private uint m_BingoBit;		// ビンゴ済みインデックス
	private uint m_UserExistBit;	// ユーザーが存在するインデックス
	private int m_LuckyCount;		// ラッキーおみくじ数

	/// <summary>
	/// Total stamping time: FIRST_DELAY, plus CLEAR_DELAY per new stamp, plus AFTER_DELAY. Update
	/// measures m_Timer against it while m_ResultCalc is set.
	/// </summary>
	private float m_Delay;

	private bool m_Result;
	private float m_Timer;

	private Action m_CloseCallback;
	private int m_Gold;
	private bool m_ResultCalc;

	// エフェクト
	private GameObject m_StampEffectObj;	// 押印エフェクト

	// ビンゴエフェクト
	private GuildBingoEffectComponent m_BingoEffectComponent;
	private AnimatorCallbackReceiver m_BingoEffect;
	private AnimatorCallbackReceiver m_ReachEffect;
	private bool m_EnableSkip;
	/// <summary>
	/// Counts AllFinish reports from icons; line analysis runs when it equals BINGO_MAX_INDEX.
	/// </summary>
	private int m_AnimEndCount;
	private uint m_NewBingoBit = 0;	// 今回でビンゴしたインデックス

	// BINGO演出用
	private List<int> m_BingoLines;
	/// <summary>
	/// m_BingoLines queues completed lines still to flash. Each played line moves here, and a
	/// non-empty list tells EffectCheck that the combined bingo effect is still due.
	/// </summary>
	private List<int> m_BingoTempLines;

	// REACH演出用
	private List<int> m_ReachLines;
	/// <summary>
	/// Same pairing for reach: m_ReachLines holds lines waiting to flash, and this list marks that
	/// the reach animation is still due.
	/// </summary>
	private List<int> m_ReachTempLines;

	// おみくじ
	private GameObject m_LuckyBonus;
	private AlphaSplitImage m_LuckyBonusPlus;

	// フラッシュエフェクトカウント
	private int m_FlashCount;
	/// <summary>
	/// Reach cell flashes still running; CallbackReachFlashFinish counts this down to zero.
	/// </summary>
	private int m_ReachEffectCount;

	private Action m_CloseActiveCallback;
	private Action<bool> m_CancelableSwitchCallback;

	// ビンゴ締め切り日時
	private DateTime m_BingoEndTime;
	/// <summary>ビンゴリセット時間</summary>
	private DateTime m_BingoResetTime;

	private string m_BingoEndFormat;
	private string m_BingoResetFormat;

	// 取得メッセージ
	private string m_ResultMessage;

	// ラインビンゴ判定
	private readonly uint[] BINGO_LINE = new uint[]
	{
		(1u<<0|1u<<1|1u<<2|1u<<3|1u<<4),
		(1u<<5|1u<<6|1u<<7|1u<<8|1u<<9),
		(1u<<10|1u<<11|1u<<12|1u<<13|1u<<14),
		(1u<<15|1u<<16|1u<<17|1u<<18|1u<<19),
		(1u<<20|1u<<21|1u<<22|1u<<23|1u<<24),

		(1u<<0|1u<<5|1u<<10|1u<<15|1u<<20),
		(1u<<1|1u<<6|1u<<11|1u<<16|1u<<21),
		(1u<<2|1u<<7|1u<<12|1u<<17|1u<<22),
		(1u<<3|1u<<8|1u<<13|1u<<18|1u<<23),
		(1u<<4|1u<<9|1u<<14|1u<<19|1u<<24),

		(1u<<0|1u<<6|1u<<12|1u<<18|1u<<24),
		(1u<<4|1u<<8|1u<<12|1u<<16|1u<<20),
	};

	// 残り時間表示用

	private int m_TempHours;
	private int m_TempMinutes;

	/// <summary>
	/// True while the bingo end time is still ahead, so Update counts down to the end; otherwise it
	/// counts down to the reset time.
	/// </summary>
	private bool m_EndDispFlag;

	void Start()
	{
		m_BingoEndFormat = TextGetter.Get( "GuildBingo_EndLimitFormat" );
		m_BingoResetFormat = TextGetter.Get( "GuildBingo_ResetLimitFormat" );
		m_BingoEndTimeText.text = string.Format( m_BingoEndFormat, 0, 0 );

		// MaxValue makes the first countdown comparison in Update pass, so the label gets written
		// on that first pass.
		m_TempHours = int.MaxValue;
		m_TempMinutes = int.MaxValue;
	}

	/// <summary>
	/// Advances the stamping timer in result mode and refreshes the remaining-time label against
	/// server-adjusted time.
	/// </summary>
	void Update()
	{
		if( m_ResultCalc )
		{
			m_Timer += Time.deltaTime;
			if( m_Timer >= m_Delay )
			{
				m_ResultCalc = false;
			}
		}

		// Local clock shifted by the server offset, the same basis ApiDataParse uses to set
		// m_EndDispFlag.
		DateTime now = DateTime.Now + NetworkAPI.GetDiffTimeFromServer();

		DateTime displayEndTime;
		string displayEndFormat;
		if ( m_EndDispFlag )
		{
			displayEndTime = m_BingoEndTime;
			displayEndFormat = m_BingoEndFormat;
		}
		else
		{
			displayEndTime = m_BingoResetTime;
			displayEndFormat = m_BingoResetFormat;
		}

		// MinValue means the response had no such time, so no countdown is shown.
		if( displayEndTime > DateTime.MinValue )
		{
			TimeSpan timeSpan = displayEndTime - now;
			if( timeSpan.Hours >= 0 || timeSpan.Minutes >= 0 )
			{
				// Rewrites the label only when the remaining whole hours, or the minutes within
				// the same hour, drop below the last shown pair. Going from 5h 30m to 5h 29m
				// updates it, while seconds ticking inside 5h 29m do not. TotalHours keeps spans
				// longer than a day comparable.
				if( (int)timeSpan.TotalHours < m_TempHours || ( (int)timeSpan.TotalHours == m_TempHours && timeSpan.Minutes < m_TempMinutes ) ) {
					m_TempHours = (int)timeSpan.TotalHours;
					m_TempMinutes = timeSpan.Minutes;
					m_BingoEndTimeText.text = string.Format( displayEndFormat,
						UtilTime.MakeRemainingTimeString( displayEndTime, UtilTime.eLocale.Japanese, UtilTime.eFormat.Remaining ) );
				}
			}
		}
	}

	void OnDestroy()
	{
		// Releases the icon resource created in Initialize.
		if( m_IconRes != null )
		{
			m_IconRes.Release();
			m_IconRes = null;
		}
	}

	/// <summary>
	/// Stores the callbacks, fills the static texts with the default prices, and prepares icon
	/// loading and the shared effect objects. It then starts the info request, or the result
	/// request when _result is true.
	/// </summary>
	public void Initialize( bool _result, Action _closeActive, Action<bool> _cancelable, Action _onClose = null )
	{
		m_Result = _result;
		m_CloseActiveCallback = _closeActive;
		m_CancelableSwitchCallback = _cancelable;
		m_CloseCallback = _onClose;
		m_ResultCalc = false;
		m_Gold = 0;

		m_BingoEndTime = DateTime.MinValue;

		m_TapScreenButton.gameObject.SetActive( false );

		m_ScoreText.text = TextGetter.Get( "GuildBingo_Score" );
		m_InfoStampText.text = string.Format( TextGetter.Get( "GuildBingo_InfoStamp_Text" ), m_LightPrice );
		m_InfoStampValue.text = m_LightPrice.ToString( "00" );
		m_InfoBingoText.text = string.Format( TextGetter.Get( "GuildBingo_InfoBingo_Text" ), m_BingoPrice );
		m_InfoBingoValue.text = m_BingoPrice.ToString( "00" );
		m_InfoLuckyText1.text = TextGetter.Get( "GuildBingo_InfoLucky_Text1" );
		m_InfoLuckyText2.text = TextGetter.Get( "GuildBingo_InfoLucky_Text2" );
		m_InfoLuckyText3.text = string.Format( TextGetter.Get( "GuildBingo_InfoLucky_Text3" ), m_LuckyBonusPrice );

		m_BingoAchievementStampText.text = TextGetter.Get( "GuildBingo_AchievementStamp" );
		m_BingoAchievementConditionText.text = TextGetter.Get( "GuildBingo_AchievementCondition" );

		m_DateValue.text = DateTime.Now.ToString( "yy/MM/dd" );

		// CompleteLoadUserIcon is the load-completion hook. GetUserAtlas loads through this
		// resource, so it has to exist before DispInitialize hands that loader to the icons.
		m_IconRes = new IconResource( (int)eAssetBundle.GuildBingoBasePanel, this, CompleteLoadUserIcon, gameObject ); // アンロード依存元をシーンにする

		for( int i = 0; i < m_BingoLineRootList.Count; i++ )
		{
			m_BingoLineRootList[i].gameObject.SetActive( false );
		}

		// Asset読み込み
		var m_StampEffectPrefab = TorokkoUtil.LoadEffect( "Effects/SingleEffects/uef_Bingo_stamp/Prefab/uef_Bingo_stamp" );	// 押印エフェクト
		// The loaded prefab itself, not an instance, is passed to each icon in DispInitialize as
		// its stamp effect.
		m_StampEffectObj = m_StampEffectPrefab;
		var m_BingoEffectPrefab = TorokkoUtil.LoadEffect( "Effects/SingleEffects/uef_Bingo_bingo/Prefab/uef_Bingo_bingo" );
		m_BingoEffectComponent = Instantiate( m_BingoEffectPrefab ).GetComponent<GuildBingoEffectComponent>();
		// The bingo effect component receives DispTapScreen to show the tap button; tapping then
		// ends the bingo effect through OnClickTapScreen.
		m_BingoEffectComponent.Initialize( DispTapScreen );
		m_BingoEffect = m_BingoEffectComponent.GuildBingoAnimReceiver;
		m_BingoEffect.gameObject.SetActive( false );
		m_BingoEffect.transform.SetParent( m_EffectTempRootLayer1.transform, false );
		// Skipping becomes allowed 2.16 into the bingo animation.
		m_BingoEffect.AddCallback( ANIMATION_NAME_BINGO, POINT_BINGO_SKIP, 2.16f, OnEnableSkipAnimation );
		{	// リーチエフェクト設定
			var reachEffectPrefab = TorokkoUtil.LoadEffect( "Effects/SingleEffects/uef_Bingo_reach/Prefab/uef_Bingo_reach" );
			m_ReachEffect = Instantiate( reachEffectPrefab ).GetComponent<AnimatorCallbackReceiver>();
			m_ReachEffect.gameObject.SetActive( false );
			m_ReachEffect.transform.SetParent( m_EffectTempRootLayer1.transform, false );
			// The reach effect ends itself at its finish point, whereas the bingo effect waits for
			// a tap.
			m_ReachEffect.AddCallback( ANIMATION_NAME_REACH, POINT_REACH_FINISH, OnFinishedReachAnimation );
			m_ReachEffect.AddCallback( ANIMATION_NAME_REACH, POINT_REACH_SKIP, 2.16f, OnEnableSkipAnimation );
		}

		// API
		if( _result )
		{
			StartCoroutine( PostGuildBingoGetResult() );
		}
		else
		{
			StartCoroutine( PostGuildBingoInfo() );
		}
	}

	/// <summary>
	/// Builds the card from parsed data. It must run after ApiDataParse, because it reads
	/// m_BingoDataList, m_BingoBit, m_UserExistBit and the server prices.
	/// </summary>
	private void DispInitialize()
	{
		m_BingoIconList.Clear();

		// The delay restarts at FIRST_DELAY and grows as new stamps are met in cell order.
		m_Delay = FIRST_DELAY;

		m_ScoreText.text = TextGetter.Get( "GuildBingo_Score" );
		m_InfoStampText.text = string.Format( TextGetter.Get( "GuildBingo_InfoStamp_Text" ), m_LightPrice );
		m_InfoStampValue.text = m_LightPrice.ToString( "00" );
		m_InfoBingoText.text = string.Format( TextGetter.Get( "GuildBingo_InfoBingo_Text" ), m_BingoPrice );
		m_InfoLuckyText1.text = TextGetter.Get( "GuildBingo_InfoLucky_Text1" );
		m_InfoLuckyText2.text = TextGetter.Get( "GuildBingo_InfoLucky_Text2" );
		m_InfoLuckyText3.text = string.Format( TextGetter.Get( "GuildBingo_InfoLucky_Text3" ), m_LuckyBonusPrice );

		m_InfoLuckyValue.text = m_LuckyBonusPrice.ToString("00");

		m_BingoLines = new List<int>();
		m_BingoTempLines = new List<int>();
		m_ReachLines = new List<int>();
		m_ReachTempLines = new List<int>();

		// Icon i sits on root i and uses data slot i, so the root lists are expected in grid
		// order.
		for( int i = 0; i < m_IconRootList.Count; i++ )
		{
			BingoIcon bingoIcon = Instantiate( m_BingoIconPrefab );
			bingoIcon.gameObject.SetActive( true );
			RectTransform rectTransform = bingoIcon.gameObject.GetRectTransform();
			rectTransform.SetParent( m_IconRootList[i].transform, false );
			// Zero offsets stretch the icon to fill its root.
			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;
			rectTransform.SetScale( 1.0f );

			m_BingoIconList.Add( bingoIcon );
			if( i == FREE_INDEX )
			{
				// フリー
				bingoIcon.InitializeFree( m_IconRootList[i].transform, m_TempIconRootList[i].transform, CallbackFinishCounter );
			}
			else
			{
				// Cells before the first new stamp keep the current delay; each new stamp pushes
				// its own delay and every later one back by 0.2 s.
				if( m_BingoDataList[i] != null && m_BingoDataList[i].displayStatus == 1 )	// 新規押印
				{
					m_Delay += CLEAR_DELAY;
				}
				bingoIcon.Initialize( m_BingoDataList[i], GetUserAtlas, m_Delay, ClearCallback, m_StampEffectObj, m_IconRootList[i].transform, m_TempIconRootList[i].transform, m_EffectTempRootLayer3.transform, m_EffectTempRootLayer2.transform, CallbackFinishCounter );

				// 既にリーチのラインを表示
				if( m_BingoDataList[i] != null )
				{
					// Flags cells of lines that already stood at reach before this view. The line
					// must contain this cell, have data in all five cells, and have exactly four
					// cells set in m_BingoBit. For example, the middle row with the free centre
					// plus three old stamps counts four and flags the cell.
					for( int lineIndex = 0; lineIndex < BINGO_LINE.Length; lineIndex++ )
					{
						uint line = BINGO_LINE[lineIndex];
						if( !Util.IsBit( line, (uint)(1 << m_BingoDataList[i].gridNo ) ) )
						{
							continue;
						}
						if( Util.GetBit( m_UserExistBit, line ) != line )
						{
							continue;
						}

						uint addBit = Util.GetBit( m_BingoBit, line );
						uint bitCount = Util.CountBit( addBit );
						if( bitCount == 4 )
						{
							bingoIcon.SetReachFirst();
						}
					}
				}
			}
		}

		// AFTER_DELAY is added once; with three new stamps the total is 1.5 + 3×0.2 + 2 = 4.1 s.
		m_Delay += AFTER_DELAY;

		// Only result mode starts the timer in Update.
		m_ResultCalc = m_Result ? true : false;

		DispUpdate();
	}

	//================================================================================
	// Method
	//================================================================================

	private void DispUpdate()
	{
		// Recomputes the score labels and gold from m_BingoBit, so stamps held in m_NewBingoBit
		// count here only after EffectCheck merges them. m_LuckyCount, in contrast, grows as soon
		// as ClearCallback sees a lucky stamp.
		int stampCount = 0;
		for( int i = 0; i < BINGO_MAX_INDEX; i++ )
		{
			if( Util.IsBit( m_BingoBit, (uint)( 1 << i ) ) )
			{
				stampCount++;
			}
		}
		// The free centre bit set in ApiDataParse is counted above, so one is taken off; free plus
		// six stamps gives 6.
		stampCount--;	// フリー分を差し引く

		int bingoCount = 0;
		for( int i = 0; i < BINGO_LINE.Length; i++ )
		{
			// A line counts only when all five of its bits are set.
			if( Util.IsBit( m_BingoBit, BINGO_LINE[i] ) )
			{
				bingoCount++;
			}
		}

		// The per-line prize grows with lucky stamps: a price of 30 and lucky of 15 with two lucky
		// stamps gives 30 + 2×15 = 60.
		m_InfoBingoValue.text = ( m_BingoPrice + ( m_LuckyBonusPrice * m_LuckyCount ) ).ToString("00");

		m_ScoreStampValue.text = stampCount.ToString();
		m_ScoreBingoValue.text = bingoCount.ToString();
		m_ScoreLuckyValue.text = m_LuckyCount.ToString();

		int lightGold = m_LightPrice * stampCount;
		m_StampGoldValue.text = lightGold.ToString();
		int bingoGold = ( m_BingoPrice + ( m_LuckyBonusPrice * m_LuckyCount ) ) * bingoCount;
		m_BingoGoldValue.text = bingoGold.ToString();

		// For example, six stamps at 30 and one line at 60 give 180 + 60 = 240 gold.
		m_Gold = lightGold + bingoGold;
		m_ScoreTotalGoldValue.text = m_Gold.ToString();
	}

	private void DispTapScreen()
	{
		m_TapScreenButton.gameObject.SetActive( true );
	}

	/// <summary>
	/// Bound to the tap button, and also called by OnClickSkip while the bingo effect is active. It
	/// ends the bingo effect and hides the button.
	/// </summary>
	public void OnClickTapScreen()
	{
		OnFinishedBingoAnimation();
		m_TapScreenButton.gameObject.SetActive( false );
	}

	//================================================================================
	// NetworkAPI
	//================================================================================
	private IEnumerator PostGuildBingoInfo()
	{
		// Waits one frame, then locks the panel against cancel and starts the request.
		yield return null;

		m_CancelableSwitchCallback.Invoke( false );
		MenuManager.OpenTapGuard( 0.5f );

		NetworkAPI_GuildBingoInfo api = new NetworkAPI_GuildBingoInfo();
		api.Run( OnSuccessGuildBingoInfo, OnFailedGuildBingoInfo );
	}

	/// <summary>
	/// Parses the info. If the response switched to result mode, ApiDataParse has already started
	/// the result request, and that handler builds the card instead.
	/// </summary>
	private void OnSuccessGuildBingoInfo( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		ApiDataParse( api );

		if( !m_Result )
		{
			DispInitialize();
		}
	}

	private void OnFailedGuildBingoInfo( NetworkAPI_Base api )
	{
		m_CancelableSwitchCallback.Invoke( true );
		MenuManager.CloseTapGuard();
		// On failure, cancel is re-enabled and the alert's button closes the panel.
		MenuManager.Instance.OpenAlert( string.Empty, api.GetResCodeMsg(), TextGetter.Get( "Popup_Yes" ), ( alert, which ) =>
		{
			alert.Dismiss();
			m_CloseCallback.Invoke();
		}, null );
	}

	public IEnumerator PostGuildBingoGetResult()
	{
		yield return null;

		m_CancelableSwitchCallback.Invoke( false );
		MenuManager.OpenTapGuard( 0.5f );

		NetworkAPI_GuildBingoGetResult api = new NetworkAPI_GuildBingoGetResult();
		api.Run( OnSuccessGuildBingoGetResult, OnFailedGuildBingoGetResult );
	}

	private void OnSuccessGuildBingoGetResult( NetworkAPI_Base api )
	{
		MenuManager.CloseTapGuard();
		ApiDataParse( api );
		DispInitialize();
	}

	private void OnFailedGuildBingoGetResult( NetworkAPI_Base api )
	{
		m_CancelableSwitchCallback.Invoke( true );
		MenuManager.CloseTapGuard();
		MenuManager.Instance.OpenAlert( string.Empty, api.GetResCodeMsg(), TextGetter.Get( "Popup_Yes" ), ( alert, which ) =>
		{
			alert.Dismiss();
			// Response code 341 only closes the panel; any other code flags the error on GuildMenu
			// and returns to the main menu.
			if( api.GetResCode() == 341 )
			{
				m_CloseCallback.Invoke();
			}
			else
			{
				GuildMenu.IsResultBingoError = true;	// ビンゴ結果取得エラーフラグ
				SceneControlManager.Instance.ScreenTransitionPreMainMenuBack();
			}
		}, null );
	}

	/// <summary>
	/// Rebuilds the card state from a response. When the result flag is 1, it switches to result
	/// mode, requests the result and returns before touching the existing state.
	/// </summary>
	private void ApiDataParse( NetworkAPI_Base api )
	{
		Dictionary<string, object> dictParam = api.responce.GetResult();

		if( dictParam.ContainsKey( "guildBingoResultFlag" ) )
		{
			bool resultFlag = DataGetter.GetDictData<int>( dictParam, "guildBingoResultFlag" ) == 1 ? true : false;
			if( resultFlag )
			{
				m_Result = true;
				StartCoroutine( PostGuildBingoGetResult() );
				return;
			}
		}

		// Resets to the free cell alone before applying the list, so nothing carries over from an
		// earlier parse.
		m_BingoBit = FREE_BIT;
		m_UserExistBit = FREE_BIT;
		m_LuckyCount = 0;
		m_ResultMessage = null;
		m_BingoDataList = new GuildBingoData[BINGO_MAX_INDEX];

		var dictBingoList = DataGetter.GetDictData<List<object>>( dictParam, "guildBingoList" );
		for( int i = 0; i < dictBingoList.Count; i++ )
		{
			var bingoData = new GuildBingoData( (Dictionary<string, object>)dictBingoList[i], m_Result );
			// Data is stored by its gridNo, not by list order; a later entry with the same gridNo
			// replaces the earlier one.
			m_BingoDataList[bingoData.gridNo] = bingoData;

			Util.SetBit( ref m_UserExistBit, 1u << bingoData.gridNo );
			// Status 2 cells are already stamped and are counted now, lucky flag included. Status
			// 1 cells are left for ClearCallback, which adds them to m_NewBingoBit and counts
			// their lucky flag then.
			if( bingoData.displayStatus == 2 )	// ビンゴ済み
			{
				Util.SetBit( ref m_BingoBit, 1u << bingoData.gridNo );
				if( bingoData.isLucky )
				{
					m_LuckyCount++;
				}
			}
		}

		var dicPrice = DataGetter.GetDictData<object>( dictParam, "priceData" ) as Dictionary<string, object>;
		m_LightPrice = DataGetter.GetDictData<int>( dicPrice, "lighting" );
		m_BingoPrice = DataGetter.GetDictData<int>( dicPrice, "bingo" );
		m_LuckyBonusPrice = DataGetter.GetDictData<int>( dicPrice, "lucky" );

		if( dictParam.ContainsKey( "guildBingoResetTime" ) ) {
			// A missing time becomes MinValue, which Update reads as no countdown.
			m_BingoResetTime = DateTime.Parse( DataGetter.GetDictData<string>( dictParam, "guildBingoResetTime" ) );
		} else {
			m_BingoResetTime = DateTime.MinValue;
		}

		if( dictParam.ContainsKey( "guildBingoEndTime" ) ) {
			m_BingoEndTime = DateTime.Parse( DataGetter.GetDictData<string>( dictParam, "guildBingoEndTime" ) );
		} else {
			m_BingoEndTime = DateTime.MinValue;
		}

		DateTime now = DateTime.Now + NetworkAPI.GetDiffTimeFromServer();
		// Picks the countdown target once per parse: the end time while it lies ahead, otherwise
		// the reset time.
		m_EndDispFlag = ( m_BingoEndTime > now ) ? true : false;	// ビンゴ締め切り時間が過ぎていなかったら

		if( dictParam.ContainsKey( "message" ) )
		{
			// Shown in the alert at the end of EffectCheck in result mode.
			m_ResultMessage = DataGetter.GetDictData<string>( dictParam, "message" );
		}
	}

	//================================================================================
	// 画像共通化関連
	//================================================================================
	private AlphaSplitAtlas GetUserAtlas( string _atlasName )
	{
		// Passed to the icons so each one loads its user atlas through the shared resource.
		return m_IconRes.LoadAtlas( _atlasName, eAssetType.UserIcon );
	}

	private void CompleteLoadUserIcon()
	{
		// Runs when the resource reports that loading is done; each icon then applies its image.
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetupIcon();
		}
	}

	//================================================================================
	// 押印確定時登録
	//================================================================================
	private void ClearCallback( GuildBingoData _bingoData )
	{
		// Called by an icon when its stamp lands. New stamps go into m_NewBingoBit rather than
		// m_BingoBit so that line analysis can tell old stamps from new ones; the score is
		// refreshed on every call.
		if( _bingoData.displayStatus == 1 )	// 新規押印
		{
			Util.SetBit( ref m_NewBingoBit, 1u << _bingoData.gridNo );
			if( _bingoData.isLucky )
			{
				m_LuckyCount++;
			}
		}
		DispUpdate();
	}

	//================================================================================
	// カウンター終了後登録
	//================================================================================
	private void CallbackFinishCounter( eCounterType _type )
	{
		// Counts icons that fully finished; once the count equals 25, it classifies the lines for
		// the effects.
		if( _type == eCounterType.AllFinish )
		{
			m_AnimEndCount++;
		}

		if( m_AnimEndCount == BINGO_MAX_INDEX )
		{
			// A line qualifies only if all five cells have data and at least one of them is new in
			// this view. Old and new stamps are combined: five set queues a bingo line, four
			// queues a reach. The middle row with free, two old and one new counts four; with two
			// new it counts five.
			for( int lineIndex = 0; lineIndex < BINGO_LINE.Length; lineIndex++ )
			{
				uint line = BINGO_LINE[lineIndex];
				if( Util.GetBit( m_UserExistBit, line ) != line )
				{
					continue;
				}

				if( !Util.IsAnyOneBit( line, m_NewBingoBit ) )
				{
					continue;
				}

				uint addBit = m_BingoBit | m_NewBingoBit;
				addBit = Util.GetBit( addBit, line );
				uint bitCount = Util.CountBit( addBit );
				if( bitCount == 5 )
				{
					m_BingoLines.Add( lineIndex );
				}
				else if( bitCount == 4 )
				{
					m_ReachLines.Add( lineIndex );
				}
			}

			// Starts the effect chain; each effect's finish handler re-enters EffectCheck.
			StartCoroutine( EffectCheck() );
		}
	}

	//================================================================================
	// エフェクター起動チェック
	//================================================================================
	private IEnumerator EffectCheck()
	{
		// Plays the next pending effect in priority order: one queued bingo line, then the
		// combined bingo effect, then, outside result mode, the reach lines and the reach effect.
		// When nothing is left, it finalises the view.
		m_EnableSkip = false;

		yield return null;

		if( m_BingoLines.Count > 0 )
		{
			BingoLineEffectStart();
			yield break;
		}
		else if( m_BingoTempLines.Count > 0 )
		{
			BingoEffectStart();
			yield break;
		}
		else
		{
			if( !m_Result )
			{
				// リザルト中はリーチ演出を行わない
				m_ReachEffectCount = 0;
				// The counter is cleared here so that ReachLineEffectStart can add one per
				// flashing cell.
				if( m_ReachLines.Count > 0 )
				{
					ReachLineEffectStart();
					yield break;
				}
				else if( m_ReachTempLines.Count > 0 )
				{
					ReachEffectStart();
					yield break;
				}
			}
		}

		// Finalising merges the new stamps into m_BingoBit, brings the arrows back, re-enables
		// cancel and hides the mask; DispUpdate then counts every stamp.
		Util.SetBit( ref m_BingoBit, m_NewBingoBit );

		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetArrowEnable( true );
		}

		m_CancelableSwitchCallback.Invoke( true );
		m_EffectMask.SetActive( false );

		DispUpdate();

		// The close-active callback runs before the result alert, and the alert's OK button closes
		// the panel.
		m_CloseActiveCallback();

		// ビンゴエフェクト終了後にリザルト表示
		if( m_Result )
		{
			MenuManager.Instance.OpenGuildAlert( string.Empty, m_ResultMessage, TextGetter.Get( "Popup_Ok" ), ( dialog, button ) =>
			{
				dialog.Dismiss();
				m_CloseCallback();
			}, null );
		}
	}

	//================================================================================
	// ラインビンゴ
	//================================================================================
	private void BingoLineEffectStart()
	{
		// Plays one queued line. Its five cells flash in grid order with delays of 0, 0.1, 0.2,
		// 0.3 and 0.4 s, the other cells return to their base parent, and the line graphic grows
		// from zero width.
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetCalcFlag( false );
			m_BingoIconList[i].SetArrowEnable( false );
		}

		m_FlashCount = 0;

		float delay = 0;
		uint line = BINGO_LINE[m_BingoLines[0]];

		for( int i = 0; i < BINGO_MAX_INDEX; i++ )
		{
			if( Util.IsBit( line, (uint)( 1 << i ) ) )
			{
				m_BingoIconList[i].SetEffectOwner();
				m_BingoIconList[i].SetReach( false );
				// Each flash reports to CallbackFlashFinish, which ends this effect after five
				// reports.
				m_BingoIconList[i].SetBingoFlashEffect( delay, CallbackFlashFinish );
				delay += 0.1f;
			}
			else
			{
				m_BingoIconList[i].SetBaseOwner();
			}
		}

		m_EffectMask.SetActive( true );
		m_SkipCollider.SetActive( true );
		m_EnableSkip = false;

		m_BingoLineRootList[m_BingoLines[0]].gameObject.SetActive( true );
		m_BingoLineRootList[m_BingoLines[0]].gameObject.transform.SetScaleX( 0 );
		Hashtable hash = new Hashtable();
		hash.Add( "x", 1f );
		hash.Add( "delay", 0.05f );
		hash.Add( "time", 0.3f );
		hash.Add( "easetype", iTween.EaseType.linear );
		// The line scale runs from 0 to 1 over 0.3 s, after a 0.05 s wait.
		iTween.ScaleTo( m_BingoLineRootList[m_BingoLines[0]].gameObject, hash );

		SoundManager.PlaySE( SoundConst.GuildBingoLine, 1.0f, false, 0.03f );

		// Moving the line to the temp list both dequeues it and marks the combined bingo effect as
		// due.
		m_BingoTempLines.Add( m_BingoLines[0] );
		m_BingoLines.RemoveAt( 0 );
	}

	/// <summary>
	/// Five matches the cell count of one line: the fifth report ends the line effect and re-enters
	/// EffectCheck.
	/// </summary>
	private void CallbackFlashFinish()
	{
		m_FlashCount++;
		if( m_FlashCount >= 5 )
		{
			OnFinishedBingoAnimation();
		}
	}

	//================================================================================
	// ビンゴ
	//================================================================================
	private void BingoEffectStart()
	{
		// Shows the combined bingo effect with the total number of complete lines across old and
		// new stamps, not only the ones just made, together with the lucky bonus sum.
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetCalcFlag( false );
			m_BingoIconList[i].SetArrowEnable( false );
		}

		for( int i = 0; i < BINGO_MAX_INDEX; i++ )
		{
			m_BingoIconList[i].SetBaseOwner();
		}

		if( m_LuckyCount > 0 )
		{
			// The bonus shown is count × price, for example 2 × 15 = 30.
			m_BingoEffectComponent.SetLuckyBonus( true, m_LuckyCount * m_LuckyBonusPrice );
		}
		else
		{
			m_BingoEffectComponent.SetLuckyBonus( false, 0 );
		}
		uint result = m_BingoBit | m_NewBingoBit;
		int lineCount = 0;
		for( int i = 0; i < BINGO_LINE.Length; i++ )
		{
			if( !Util.IsBit( result, BINGO_LINE[i] ) )
			{
				continue;
			}
			lineCount++;
		}

		m_EffectMask.SetActive( true );
		m_SkipCollider.SetActive( true );
		m_EnableSkip = false;

		StartCoroutine( ActiveBingoEffect( lineCount ) );
		// 演出用リストをクリア
		m_BingoTempLines.Clear();
	}

	private IEnumerator ActiveBingoEffect(int _count)
	{
		// Starts 0.3 s later; the effect then waits for the tap button shown through
		// DispTapScreen.
		yield return new WaitForSeconds( 0.3f );

		m_BingoEffectComponent.SetBingoCount( _count );
		SoundManager.PlaySE( SoundConst.GuildBingoResult, 1.0f, false, 0.05f );

		m_BingoEffect.gameObject.SetActive( true );
	}

	//================================================================================
	// リーチ
	//================================================================================

	private void ReachLineEffectStart()
	{
		// 全てのセルを初期位置に
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			// Flashes all queued reach lines at once, unlike bingo lines, which play one per pass.
			m_BingoIconList[i].SetCalcFlag( false );
			m_BingoIconList[i].SetArrowEnable( false );
			m_BingoIconList[i].SetBaseOwner();
		}

		// リーチセルをフラッシュ用に登録
		for( int j = 0; j < m_ReachLines.Count; j++ )
		{
			uint line = BINGO_LINE[m_ReachLines[j]];

			for( int i = 0; i < BINGO_MAX_INDEX; i++ )
			{
				if( Util.IsBit( line, (uint)( 1 << i ) ) )
				{
					m_BingoIconList[i].SetEffectOwner();
					m_BingoIconList[i].SetReach( true );
					// A cell shared by two reach lines is called once per line. Only calls that
					// return true add to m_ReachEffectCount, which CallbackReachFlashFinish counts
					// down.
					bool enableReach = m_BingoIconList[i].SetReachFlashEffect( 0.05f, CallbackReachFlashFinish );

					if( enableReach )
					{
						m_ReachEffectCount++;
					}
				}
			}
		}

		m_EffectMask.SetActive( true );
		m_SkipCollider.SetActive( true );
		m_EnableSkip = false;

		// All reach lines move to the temp list in one step, so the next pass plays the reach
		// animation.
		m_ReachTempLines.AddRange( m_ReachLines );
		m_ReachLines.Clear();
	}

	private void CallbackReachFlashFinish()
	{
		// When the count reaches zero, the reach flash ends and EffectCheck runs again.
		m_ReachEffectCount--;
		if( m_ReachEffectCount <= 0 )
		{
			OnFinishedReachAnimation();
		}
	}

	/// <summary>
	/// Plays the single reach animation 0.3 s later; it ends at its finish point through
	/// OnFinishedReachAnimation.
	/// </summary>
	private void ReachEffectStart()
	{
		// 全てのセルを初期位置に
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetCalcFlag( false );
			m_BingoIconList[i].SetArrowEnable( false );
		}

		for( int i = 0; i < BINGO_MAX_INDEX; i++ )
		{
			m_BingoIconList[i].SetBaseOwner();
		}

		m_EffectMask.SetActive( true );
		m_SkipCollider.SetActive( true );
		m_EnableSkip = false;

		StartCoroutine( ActiveReachEffect() );
		// 演出用リストをクリア
		m_ReachTempLines.Clear();
	}

	private IEnumerator ActiveReachEffect()
	{
		yield return new WaitForSeconds( 0.3f );

		m_ReachEffect.gameObject.SetActive( true );
	}

	//================================================================================
	// エフェクト終了監視
	//================================================================================
	private void OnFinishedBingoAnimation()
	{
		// Shared finish path: it resets the icons, hides the effect, refreshes the score and
		// re-enters EffectCheck for the next effect.
		AnimationEnd();
		m_BingoEffect.gameObject.SetActive( false );
		DispUpdate();
		StartCoroutine( EffectCheck() );
	}

	private void OnFinishedReachAnimation()
	{
		AnimationEnd();
		m_ReachEffect.gameObject.SetActive( false );
		DispUpdate();
		StartCoroutine( EffectCheck() );
	}

	private void OnEnableSkipAnimation()
	{
		// Set by the animation skip points at 2.16; each effect start clears it again.
		m_EnableSkip = true;
	}

	private void AnimationEnd()
	{
		// Returns the icons to their base parent and lets them calculate again, then hides all
		// line graphics and the skip collider.
		for( int i = 0; i < m_BingoIconList.Count; i++ )
		{
			m_BingoIconList[i].SetBaseOwner();
			m_BingoIconList[i].SetCalcFlag( true );
		}
		for( int i = 0; i < m_BingoLineRootList.Count; i++ )
		{
			m_BingoLineRootList[i].gameObject.SetActive( false );
		}

		m_SkipCollider.SetActive( false );
	}

	/// <summary>
	/// Ignored until a skip point enables it. An active reach effect finishes at once, an active
	/// bingo effect ends as if the screen were tapped, and otherwise EffectCheck moves on.
	/// </summary>
	public void OnClickSkip()
	{
		if( m_EnableSkip )
		{
			if( m_ReachEffect.gameObject.activeSelf )
			{
				OnFinishedReachAnimation();
			}
			else if( m_BingoEffect.gameObject.activeSelf )
			{
				OnClickTapScreen();
			}
			else
			{
				StartCoroutine( EffectCheck() );
			}
		}
	}
}
