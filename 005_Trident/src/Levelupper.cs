/*
 * Animates a unit's level gauge from its value before a gain to its value after, one level segment
 * at a time. Initialize sets the starting level, the counts and the time per segment from
 * GetUnitData. While calculation is on, CalcUpdate runs every frame: it interpolates the bar and,
 * at the end of each segment, either finishes or moves to the next level. OnGaugeMax fires at each
 * level boundary and OnGaugeFinish reports completion, while UpdateEnd snaps the labels and bar
 * straight to the final values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Levelupper : ClientEffectCalcBase
{
	protected const float GAGE_FAST_ANIMATION_TIME = 0.2f;

	protected const float GAGE_SLOW_ANIMATION_TIME = 0.5f;

	[Header("----- Levelupper -----------------")]
	[SerializeField]
	protected StatusBar m_LevelBar;

	[SerializeField]
	protected Text m_LevelValue;

	[SerializeField]
	protected Text m_CountValue;

	protected GetUnitData m_GetData;

	protected int m_StartCount;

	protected int m_TargetCount;

	protected int m_TargetMaxCount;

	protected int m_CurrentLevel;

	protected Action<ClientEffectCalcBase> m_OnGaugeMax;

	protected float m_AnimationTime;

	protected bool m_isNewOne;

	protected override void CalcUpdate()
	{
		if (m_IsCalc)
		{
			m_Timer += Time.deltaTime;
			// A segment has ended. The code now checks whether the final level and count are
			// reached, whether only an empty final level is left, or whether to move into the next
			// level.
			if (m_Timer >= m_AnimationTime)
			{
				if (m_CurrentLevel >= m_GetData.afterLevel && m_TargetCount >= m_GetData.afterLevelCurCount)
				{
					m_Timer = m_AnimationTime;
					m_IsCalc = false;
					BarUpdate();
					OnGaugeFinish();
					return;
				}
				// When the gain lands exactly on a level boundary with 0 left over, the level
				// counts up and the animation ends without drawing an empty segment.
				if (m_GetData.afterLevelCurCount == 0 && m_CurrentLevel == m_GetData.afterLevel - 1 && m_TargetCount == m_TargetMaxCount)
				{
					m_CurrentLevel++;
					OnGaugeMax();
					m_Timer = m_AnimationTime;
					m_IsCalc = false;
					BarUpdate();
					OnGaugeFinish();
					return;
				}
				// Leftover time carries into the next segment, so uneven frame timing does not
				// stretch the animation. For example, going from level 2 at 50 to level 3 at 30,
				// the first segment runs from 50 to the level-2 cost, the next runs from 0 to 30,
				// and then the first check ends it.
				m_Timer -= m_AnimationTime;
				m_StartCount = 0;
				m_CurrentLevel++;
				if (m_CurrentLevel == TorokkoConst.UNIT_MAX_LEVEL)
				{
					m_LevelValue.text = TextGetter.Get("Common_Max");
				}
				else
				{
					m_LevelValue.text = string.Format(TextGetter.Get("Common_Lv_Format3"), m_CurrentLevel);
				}
				m_TargetMaxCount = TorokkoUtil.CalculateLevelUpCount(m_CurrentLevel);
				// Intermediate levels fill completely; only the final level stops at
				// afterLevelCurCount.
				m_TargetCount = ((m_GetData.afterLevel == m_CurrentLevel) ? m_GetData.afterLevelCurCount : TorokkoUtil.CalculateLevelUpCount(m_CurrentLevel));
				OnGaugeMax();
			}
			BarUpdate();
		}
	}

	protected virtual void BarUpdate()
	{
		m_LevelBar.SetValueFree(Mathf.Lerp(m_StartCount, m_TargetCount, m_Timer / m_AnimationTime), m_TargetMaxCount);
	}

	public virtual void Initialize(int _index, GetUnitData _data, bool _isSlow, Action<ClientEffectCalcBase> _callback)
	{
		m_Index = _index;
		m_Timer = 0f;
		m_FinishCallback = _callback;
		// Each level segment lasts 0.2 s, or 0.5 s when slow.
		m_AnimationTime = ((!_isSlow) ? GAGE_FAST_ANIMATION_TIME : GAGE_SLOW_ANIMATION_TIME);
		m_GetData = _data;
		m_LevelBar.SetValueFree(m_GetData.beforeLevelCurCount, m_GetData.beforeLevelMaxCount);
		m_LevelValue.text = string.Format(TextGetter.Get("Common_Lv_Format3"), (m_GetData.beforeLevel != 0) ? m_GetData.beforeLevel : 1);
		m_CountValue.text = string.Format(TextGetter.Get("Common_Fraction_Format"), m_GetData.beforeLevelCurCount, m_GetData.beforeLevelMaxCount);
		m_StartCount = _data.beforeLevelCurCount;
		m_CurrentLevel = _data.beforeLevel;
		m_TargetMaxCount = TorokkoUtil.CalculateLevelUpCount(_data.beforeLevel);
		// Without the level-up or new flag, the bar animates straight to afterLevelCurCount;
		// otherwise it first fills up to the level cost.
		m_TargetCount = ((!_data.isLevelup && !_data.newFlag) ? _data.afterLevelCurCount : m_TargetMaxCount);
		m_isNewOne = (_data.newFlag && _data.dropCount == 1);
	}

	/// <summary>
	/// Also registers a callback that fires at every level boundary.
	/// </summary>
	public virtual void Initialize(int _index, GetUnitData _data, bool isSlow, Action<ClientEffectCalcBase> _callback, Action<ClientEffectCalcBase> _onGaugeMax)
	{
		Initialize(_index, _data, isSlow, _callback);
		m_OnGaugeMax = _onGaugeMax;
	}

	public void UpdateEnd()
	{
		m_LevelBar.gameObject.SetActive(true);
		m_LevelBar.SetValueFree(m_GetData.afterLevelCurCount, m_GetData.afterLevelMaxCount);
		m_LevelValue.gameObject.SetActive(true);
		if (m_GetData.afterLevel == TorokkoConst.UNIT_MAX_LEVEL)
		{
			m_LevelValue.text = TextGetter.Get("Common_Max");
		}
		else
		{
			m_LevelValue.text = string.Format(TextGetter.Get("Common_Lv_Format3"), m_GetData.afterLevel);
		}
		m_CountValue.gameObject.SetActive(true);
		// The count shows Max when the total count equals the last UNIT_LEVEL entry.
		if (m_GetData.afterCount == TorokkoConst.UNIT_LEVEL[TorokkoConst.UNIT_LEVEL.Length - 1])
		{
			m_CountValue.text = TextGetter.Get("Common_Max");
		}
		else
		{
			m_CountValue.text = string.Format(TextGetter.Get("Common_Fraction_Format"), m_GetData.afterLevelCurCount, m_GetData.afterLevelMaxCount);
		}
	}

	protected virtual void OnGaugeMax()
	{
		if (m_OnGaugeMax != null)
		{
			m_OnGaugeMax(this);
		}
	}

	protected virtual void OnGaugeFinish()
	{
		if (m_FinishCallback != null)
		{
			m_FinishCallback(this);
		}
	}
}
