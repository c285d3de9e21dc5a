/*
 * Spins and grows a unit icon from nothing over one second, after an optional delay. It then
 * reports completion once through m_FinishCallback.
 */
using System;
using UnityEngine;
using UnityUI;

public class IconRolling : ClientEffectCalcBase
{
	private const float ROLL_ANIMATION_TIME = 1f;

	private const int ROLL_COUNT = 4;

	[SerializeField]
	private Transform m_RotateTrans;

	public IconComponent m_Icon;

	protected override void CalcUpdate()
	{
		if (m_IsCalc)
		{
			m_Timer += Time.deltaTime;
			if (m_Timer > 1f)
			{
				m_Timer = 1f;
				m_IsCalc = false;
				m_FinishCallback(this);
			}
			if (m_Timer > 0f)
			{
				// Four full turns over the second: at 0.5 s the icon is at 720 degrees and half
				// scale.
				m_RotateTrans.SetRotZ(m_Timer / 1f * 1440f);
				m_RotateTrans.SetScale(m_Timer / 1f);
			}
		}
	}

	public void Initialize(int _index, float _delay, Action<ClientEffectCalcBase> _callback)
	{
		m_Index = _index;
		m_FinishCallback = _callback;
		// A negative start timer acts as the delay, because CalcUpdate does not pose the icon
		// until the timer passes zero.
		m_Timer = 0f - _delay;
	}
}
