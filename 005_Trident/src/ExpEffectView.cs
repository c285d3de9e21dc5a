/*
 * Shows the experience earned in a popup and fills a level gauge from the old total toward the new
 * one, while a looping sound rises in pitch. Init stores the values and works out how much fits in
 * the current level; OnPreShow sets the texts and starts the sound; OnPostShow starts the fill,
 * which Update runs until CheckEnd sees the target. EndEffect then shows either the tap screen or
 * a level-up popup. When gain is left over after a full level, it also chains a new view of this
 * class one level higher with the rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExpEffectView : BasePopupView
{
	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private Text m_GetExpValue;
	[SerializeField]
	private Text m_NomalExpText;
	[SerializeField]
	private Text m_SignText;
	[SerializeField]
	private Text m_BonusExpText;
	[SerializeField]
	private Text m_PlayerLevel;
	[SerializeField]
	private Text m_ExpPercentage;
	[SerializeField]
	private Text m_PlayerExpValue;
	[SerializeField]
	private Text m_CenterText;
	[SerializeField]
	private Text m_NextLevelExpValue;
	[SerializeField]
	private StatusBar m_ExpBar;
	[SerializeField]
	private GameObject m_TapScreen;
	[SerializeField]
	private GameObject m_TapScreenButton;
	/// <summary>
	/// Seconds between the gauge reaching its target and EndEffect running.
	/// </summary>
	private float m_EndDelay = 1f;
	//終了までの時間
	[SerializeField]
	private float m_Second;
	//現在いるレベルのデータ
	private MasterLevel.MasterLevelData m_CurrentLevelData;
	//次のレベルのデータ
	private MasterLevel.MasterLevelData m_NextLevelData;
	private Action m_EndCallback;
	//プレイヤーのレベル
	private uint m_Level;
	private MyUserData m_MyUserData;
	private bool m_PlayFlag = false;
	private int m_NormalExp;
	//ボーナス割合
	private float m_UpRate;
	/// <summary>
	/// Total experience the gauge currently shows; it runs from m_BeforeExp up to m_BeforeExp +
	/// m_PlusGaugeExp.
	/// </summary>
	private int m_GaugeExp;
	private int m_BeforeExp;
	private int m_NextLevelupExp;
	private int m_GetExp;
	/// <summary>
	/// Experience added per second of fill, ceil(m_PlusGaugeExp / m_Second).
	/// </summary>
	private int m_IntervalExp;
	//ゲージで足す総量
	private int m_PlusGaugeExp;
	private uint m_GaugeUpSoundId;
	private int m_PitchUpCnt;
	/// <summary>
	/// Every two filling frames raise the pitch by PITCHUP_RATE, up to MAX_PITCH.
	/// </summary>
	private readonly int MAX_PITCH = 800;
	private readonly int PITCHUP_RATE = 10;

	private void Update()
	{
		if(m_PlayFlag)
		{
			if(m_GaugeExp < m_BeforeExp + m_PlusGaugeExp)
			{
				// The step is rounded up so that small per-frame amounts still move the gauge.
				int _exp = Mathf.CeilToInt(m_IntervalExp * Time.deltaTime);
				// A step is added only while it stays below the target; otherwise the gauge snaps
				// to the exact target, which the equality test in CheckEnd needs.
				if(m_BeforeExp + m_PlusGaugeExp > _exp + m_GaugeExp)
				{
					m_PitchUpCnt++;
					// Example: count 7 gives 3 and a pitch of 30; from count 160 on, the pitch
					// stays at 800.
					int _pitch = m_PitchUpCnt / 2;
					m_GaugeExp += _exp;
					if(_pitch * PITCHUP_RATE > MAX_PITCH)
					{
						_pitch = MAX_PITCH;
					}
					else
					{
						_pitch = _pitch * PITCHUP_RATE;
					}
					SoundManager.PitchSEDirect(m_GaugeUpSoundId, _pitch);
				}
				else
				{
					m_GaugeExp = m_BeforeExp + m_PlusGaugeExp;
				}
			}
			SetExp();
			CheckEnd();
		}
	}

	public override void OnPreShow()
	{
		// The canvas setting is applied once and then cleared, so EndEffect does not apply it
		// again.
		if( m_CanvasSetting != null )
		{
			AddCanvas( m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder );
			m_CanvasSetting = null;
		}
		if(m_Level == m_MyUserData.MaxPlayerLevel())//最高レベルだったら経験値表示しない
		{
			m_PlayerExpValue.gameObject.SetActive(false);
			m_NextLevelExpValue.gameObject.SetActive(false);
			m_ExpPercentage.gameObject.SetActive(false);
			m_CenterText.text = TextGetter.Get("Common_Max");
			m_ExpBar.SetValueFree(1, 1);//MAXになっている
		}
		else
		{
			// Must be set before SetExp, which divides by it.
			m_NextLevelupExp = m_NextLevelData.exp - m_CurrentLevelData.exp;
			m_CenterText.text = TextGetter.Get("Common_Slash");
			m_NextLevelExpValue.text = m_NextLevelupExp.ToString();
			// The looping gauge sound starts at pitch 0; Update raises it and CheckEnd stops it.
			m_GaugeUpSoundId = SoundManager.PlaySE(SoundConst.HunterLvGaugeUp,3.5f,true,0f);
			SoundManager.PitchSEDirect(m_GaugeUpSoundId, 0);
			SetExp();
		}
	}

	public override void OnPostShow()
	{
		// At max level no fill runs and the tap screen appears at once.
		if(m_Level != m_MyUserData.MaxPlayerLevel())
		{
			m_PlayFlag = true;
		}
		else
		{
			m_TapScreen.SetActive(true);
		}
	}

	public override void OnPreClose()
	{
	}

	public override void OnPostClose()
	{
	}
	
	/// <summary>
	/// Overload that shows the gained amount itself as the displayed total.
	/// </summary>
	public void Init(
		uint _level,
		int _beforExp,
		int _getExp,
		int _normalExp,
		float _upRate,
		Action _endCallback = null,
		CanvasSetting _canvasSetting = null)
	{
		Init(
			_level,
			_beforExp,
			_getExp,
			_getExp.ToString(),
			_normalExp,
			_upRate,
			_endCallback,
			_canvasSetting);
	}

	/// <summary>
	/// Must run before the view is shown, because OnPreShow reads m_Level, m_MyUserData and the
	/// level data set here.
	/// </summary>
	public void Init(
		uint _level,
		int _beforExp,
		int _getExp,
		string _displayExp,
		int _normalExp,
		float _upRate,
		Action _endCallback = null,
		CanvasSetting _canvasSetting = null)
	{
		m_CanvasSetting = _canvasSetting;
		m_MyUserData = PlayerManager.Instance.myData;
		//獲得した経験値のテキスト
		m_TitleText.text = TextGetter.Get("Get_Exp_Title");
		// The normal and bonus breakdown texts are filled only when the rate is above 1.
		if(_upRate > 1)
		{
			m_NomalExpText.text = string.Format(TextGetter.Get("Normal_Exp_Text"), _normalExp);
			m_SignText.text = TextGetter.Get("Common_Multiple");
			m_BonusExpText.text = string.Format(TextGetter.Get("Bonus_Exp_Text"), _upRate);
		}
		m_Level = _level;
		var _nextLevel = _level + 1;
		m_EndCallback = _endCallback;
		m_GetExpValue.text = _displayExp;
		m_NormalExp = _normalExp;
		m_UpRate = _upRate;
		m_PlayerLevel.text = m_Level.ToString();
		//0除算してしまうため最高レベルをチェック
		if(_nextLevel <= m_MyUserData.MaxPlayerLevel())
		{
			//現在のプレイヤーレベル(最高レベルではない)は次のレベルから
			m_CurrentLevelData = MasterLevel.Get(_level.ToString());
			m_NextLevelData = MasterLevel.Get(_nextLevel.ToString());
			m_BeforeExp = _beforExp;
			m_GaugeExp = _beforExp;
			//ゲージ9割ぐらいだと2.1とかのレベルを超える加算になるので計算がいる
			m_GetExp = _getExp;
			// The right side reduces to next.exp - m_BeforeExp, the room left in this level.
			// Example: thresholds 100 and 220, before 200, gain 50: the room is 20, so the gauge
			// fills 20 and 30 carries over.
			if(m_GetExp > m_NextLevelData.exp - m_CurrentLevelData.exp - (m_BeforeExp - m_CurrentLevelData.exp))
			{
				//このレベルで貯められる量
				m_PlusGaugeExp = m_NextLevelData.exp - m_CurrentLevelData.exp - (m_BeforeExp - m_CurrentLevelData.exp);
			}
			else
			{
				m_PlusGaugeExp = m_GetExp;
			}
			//1秒間に入る経験値
			m_IntervalExp = Mathf.CeilToInt(m_PlusGaugeExp / m_Second);
		}
	}

	private void SetExp()
	{
		int _exp = m_GaugeExp - m_CurrentLevelData.exp;//今レベルでの経験値
		// The integer division truncates to a whole percent: 45 of 120 gives 4500 / 120 = 37,
		// shown as 37%.
		float _result = ((_exp * 100 / m_NextLevelupExp) / 100f);//パーセンテージ（staticだと引き継ぎが必要でややこしい―）
		m_PlayerExpValue.text = _exp.ToString();
		m_ExpPercentage.text = _result.ToString("#0%");
		m_ExpBar.SetValueFree(_exp, m_NextLevelupExp);
		// Plays on every call made while the bar is full.
		if(_result >= 1)
		{
			SoundManager.PlaySE(SoundConst.HunterLvGaugeOver, 2f, false, 0f);
		}
	}

	private void CheckEnd()
	{
		// The exact equality holds because both Update and TapScreen set the gauge to exactly this
		// target.
		if(m_GaugeExp == m_BeforeExp + m_PlusGaugeExp)
		{
			m_PlayFlag = false;
			if(m_GaugeUpSoundId != 0)
			{
				SoundManager.StopSEDirect(m_GaugeUpSoundId);
			}
			// EndEffect is invoked by name, so the string must match the method name.
			Invoke("EndEffect", m_EndDelay);
		}
	}

	private void EndEffect()
	{
		// True only when the fill reached the next threshold exactly, meaning the level was
		// completed.
		if((m_GaugeExp - m_CurrentLevelData.exp) == m_NextLevelupExp)
		{
			if( m_CanvasSetting != null )
			{
				AddCanvas( m_CanvasSetting.SortingLayer, m_CanvasSetting.SortingOrder );
				m_CanvasSetting = null;
			}
			var _canvasSettrig = new BasePopupView.CanvasSetting(SortingLayer.NameToID("Popup"), 6);
			//[レベルアップ存在チェック] シーケンス
			//前回の量によっては複数回レベルアップする場合が存在するため、チェック処理を追加。
			if (m_GaugeExp != m_BeforeExp + m_GetExp && m_Level + 1 != m_MyUserData.MaxPlayerLevel())
			{
				//テキストレベルアップ演出
				MenuManager.OpenPopup<PlayerLevelupEffectView>(
					(v) =>
					{
						v.Init(
							m_Level + 1,
							() => //コールバックで経験値の演出を起動しレベルアップの演出が終わってから展開する。
							{
								// The new view starts one level up, with m_GaugeExp as its
								// starting total and the gain minus what filled this level; the
								// displayed total text carries over unchanged.
								MenuManager.OpenPopup<ExpEffectView>(
								(ev) =>
								{
									ev.Init(
										m_Level + 1,//レベル
										m_GaugeExp,//残り経験値
										m_GetExp - m_PlusGaugeExp,//レベル上げたときに減らす経験値
										m_GetExpValue.text,//トータル経験値
										m_NormalExp,//ノーマル経験値
										m_UpRate,//ボーナス割合
										m_EndCallback,
										_canvasSettrig);
								},
								Vector3.zero,
								0.85f,
								MenuManager.eAnimType.FadeOnly,
								null,
								null).SetCancelable(false);
							}
							,_canvasSettrig);
					},
					Vector3.zero,
					0.85f,
					MenuManager.eAnimType.FadeOnly,
					null,
					dialog =>
					{
						// Closing the level-up popup hides this view's parent.
						Parent.Hide();
					}).SetCancelable(false);
			}
			//通常シーケンス
			else
			{
				MenuManager.OpenPopup<PlayerLevelupEffectView>(
				(v) =>
				{
					// Simple path: the end callback passes to the level-up popup.
					v.Init(m_Level + 1, m_EndCallback, _canvasSettrig);
				},
				Vector3.zero,
				0.85f,
				MenuManager.eAnimType.FadeOnly,
				null,
				dialog =>
				{
					Parent.Hide();
				}).SetCancelable(false);
			}
		}
		else
		{
			// The level was not filled, so the view waits for a tap.
			m_TapScreen.SetActive(true);
		}
	}

	public void TapScreen()
	{
		// A tap during the fill jumps the gauge to its target, and the next Update runs CheckEnd;
		// a tap once the tap screen shows closes the view and fires the callback.
		if(m_TapScreen.activeSelf)
		{
			TorokkoSound.PlaySubmitSe();
			m_TapScreenButton.SetActive(false);
			Parent.Hide();
			if(m_EndCallback != null)
			{
				m_EndCallback();
			}
		}
		else
		{
			m_GaugeExp = m_BeforeExp + m_PlusGaugeExp;
		}
	}
}
