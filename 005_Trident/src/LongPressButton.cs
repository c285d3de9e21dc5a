/*
 * Fires onPress once when the pointer goes down, then again and again while it is held. Each
 * repeat comes sooner than the last, until the gap reaches a floor. Releasing the pointer or
 * leaving the object stops the repeats.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public float m_DefInterval = 0.4f;
	public float m_AddInterval = 0.05f;
	public float m_MinInterval = 0.05f;

	public UnityEvent onPress = new UnityEvent();

	public bool isPressed
	{
		get; private set;
	}

	float nextTime;
	float m_NextInterval;

	void Update()
	{
		if (isPressed)
		{
			// Uses real time since startup, so Time.timeScale does not slow the repeats. At most
			// one repeat fires per frame.
			if (nextTime < Time.realtimeSinceStartup)
			{
				if (onPress != null)
				{
					onPress.Invoke();
				}
				m_NextInterval -= m_AddInterval;
				m_NextInterval = m_NextInterval < m_MinInterval ? m_MinInterval : m_NextInterval;
				// nextTime moves on from its previous value, not from now. With the defaults,
				// repeats come 0.4 s after the press, then at gaps of 0.35, 0.30 and so on, down
				// to 0.05.
				nextTime += m_NextInterval;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPress != null)
		{
			onPress.Invoke();
		}
		isPressed = true;
		m_NextInterval = m_DefInterval;
		// The interval is reset on each new press, so every hold starts slow again.
		nextTime = Time.realtimeSinceStartup + m_NextInterval;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPressed = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isPressed = false;
	}
}
