/*
 * Level gauge that draws progress into its own layered bars instead of the base StatusBar. One bar
 * holds the progress before the gain, a second overlays the progress reached so far while the
 * level is unchanged, and a third replaces both once a level has been crossed. Levelupper's
 * CalcUpdate still runs the animation and calls BarUpdate, OnGaugeMax and OnGaugeFinish, which
 * here redraw the bars and play or stop gauge sounds. The gauge-up sound started in SetCalculate
 * is stopped in OnGaugeFinish through its stored id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaLevelupper : Levelupper
{
	[Header("----- GachaLevelupper -----------------")]
	[SerializeField]
	private Text m_BeforeLvValue;

	[SerializeField]
	private Text m_MaxValue;

	[SerializeField]
	protected float m_MaxWidth;

	[SerializeField]
	protected Image m_StatusBar;

	[SerializeField]
	protected Image m_ExtraStatusBar1;

	[SerializeField]
	protected Image m_ExtraStatusBar2;

	[SerializeField]
	private Text m_LvMaxValue;

	[SerializeField]
	protected GameObject m_DefaultRoot;

	[SerializeField]
	protected GameObject m_MaxRoot;

	/// <summary>
	/// Id of the gauge-up sound. It stays 0 when SetCalculate skipped the sound, and OnGaugeFinish
	/// checks for that.
	/// </summary>
	private uint m_GaugeUpSoundId;

	protected override void CalcUpdate()
	{
		base.CalcUpdate();
	}

	public override void SetCalculate(bool _isCalc)
	{
		base.SetCalculate(_isCalc);
		// A first acquisition, where the count goes from 0 to 1, gets no gauge-up sound.
		if (m_GetData.beforeCount == 0 && m_GetData.afterCount == 1)
		{
			return;
		}
		m_GaugeUpSoundId = SoundManager.PlaySE(SoundConst.HunterLvGaugeUp, 1f, true, 0f);
	}

	protected override void BarUpdate()
	{
		// Same interpolation as the base class, but drawn into this class's bars. With start 20,
		// target 80 and the timer halfway through, the value drawn is 50.
		SetValueFree(Mathf.Lerp(m_StartCount, m_TargetCount, m_Timer / m_AnimationTime), m_TargetMaxCount);
	}

	public override void Initialize(int _index, GetUnitData _data, bool _isSlow, Action<ClientEffectCalcBase> _callback)
	{
		base.Initialize(_index, _data, _isSlow, _callback);
		m_BeforeLvValue.text = string.Format(TextGetter.Get("Common_Lv_Format2"), m_GetData.beforeLevel);
		// Right after base.Initialize, m_CurrentLevel equals beforeLevel, so this takes the first
		// branch and shows both layered bars at the before progress.
		SetValueFree(m_GetData.beforeLevelCurCount, m_GetData.beforeLevelMaxCount);
	}

	public void SetValueFree(float _cur, float _max)
	{
		// The layering depends on whether the animation is still on the starting level.
		if (m_GetData.beforeLevel == m_CurrentLevel)
		{
			m_StatusBar.gameObject.SetActive(true);
			m_ExtraStatusBar1.gameObject.SetActive(true);
			m_ExtraStatusBar2.gameObject.SetActive(false);
			// The base bar stays at the before progress: 30 of 100 with m_MaxWidth 200 gives 60,
			// while _cur 80 of 100 gives an overlay of 160. Both widths are capped at m_MaxWidth.
			float statusWidth = m_GetData.beforeLevelCurCount / (float)m_GetData.beforeLevelMaxCount * m_MaxWidth;
			m_StatusBar.rectTransform.SetWidth((!(statusWidth > m_MaxWidth)) ? statusWidth : m_MaxWidth);
			float extraWidth1 = _cur / _max * m_MaxWidth;
			m_ExtraStatusBar1.rectTransform.SetWidth((!(extraWidth1 > m_MaxWidth)) ? extraWidth1 : m_MaxWidth);
		}
		else
		{
			m_StatusBar.gameObject.SetActive(false);
			m_ExtraStatusBar1.gameObject.SetActive(false);
			m_ExtraStatusBar2.gameObject.SetActive(true);
			float extraWidth2 = _cur / _max * m_MaxWidth;
			m_ExtraStatusBar2.rectTransform.SetWidth((!(extraWidth2 > m_MaxWidth)) ? extraWidth2 : m_MaxWidth);
		}
		// At the level cap, m_MaxRoot and the Max text replace the count labels.
		if (m_CurrentLevel == TorokkoConst.UNIT_MAX_LEVEL)
		{
			m_LevelValue.text = TextGetter.Get("Common_Max");
			if (m_DefaultRoot != null && m_DefaultRoot.activeSelf)
			{
				m_DefaultRoot.SetActive(false);
			}
			if (m_MaxRoot != null && !m_MaxRoot.activeSelf)
			{
				m_MaxRoot.SetActive(true);
			}
			m_LvMaxValue.text = TextGetter.Get("ItemList_LvMax");
		}
		else
		{
			// Level 0 is shown as 1.
			m_LevelValue.text = string.Format(TextGetter.Get("Common_Lv_Format2"), (m_CurrentLevel != 0) ? m_CurrentLevel.ToString("#0") : "1");
			if (m_DefaultRoot != null && !m_DefaultRoot.activeSelf)
			{
				m_DefaultRoot.SetActive(true);
			}
			if (m_MaxRoot != null && m_MaxRoot.activeSelf)
			{
				m_MaxRoot.SetActive(false);
			}
			m_CountValue.text = ((int)_cur).ToString();
			m_MaxValue.text = _max.ToString();
		}
	}

	/// <summary>
	/// Same bar layering as the float overload, but from explicit before and after values, and it
	/// leaves every label untouched.
	/// </summary>
	public void SetValueFree(int _bLv, int _bCur, int _bMax, int _aLv, int _aCur, int _aMax)
	{
		if (_bLv == _aLv)
		{
			m_StatusBar.gameObject.SetActive(true);
			m_ExtraStatusBar1.gameObject.SetActive(true);
			m_ExtraStatusBar2.gameObject.SetActive(false);
			float statusWidth = _bCur / (float)_bMax * m_MaxWidth;
			m_StatusBar.rectTransform.SetWidth((!(statusWidth > m_MaxWidth)) ? statusWidth : m_MaxWidth);
			float extraWidth1 = _aCur / (float)_aMax * m_MaxWidth;
			m_ExtraStatusBar1.rectTransform.SetWidth((!(extraWidth1 > m_MaxWidth)) ? extraWidth1 : m_MaxWidth);
		}
		else
		{
			m_StatusBar.gameObject.SetActive(false);
			m_ExtraStatusBar1.gameObject.SetActive(false);
			m_ExtraStatusBar2.gameObject.SetActive(true);
			float extraWidth2 = _aCur / (float)_aMax * m_MaxWidth;
			m_ExtraStatusBar2.rectTransform.SetWidth((!(extraWidth2 > m_MaxWidth)) ? extraWidth2 : m_MaxWidth);
		}
	}

	protected override void OnGaugeMax()
	{
		base.OnGaugeMax();
		// Played once for each level boundary the gauge crosses.
		SoundManager.PlaySE(SoundConst.HunterLvGaugeOver, 1f, false, 0f);
	}

	protected override void OnGaugeFinish()
	{
		base.OnGaugeFinish();
		if (m_GaugeUpSoundId != 0)
		{
			SoundManager.StopSEDirect(m_GaugeUpSoundId);
		}
	}
}
