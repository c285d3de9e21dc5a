/*
 * Button that keeps normal tap handling and forwards begin-drag, drag and end-drag events to an
 * optional FlickReceiver. The receiver can be swapped at runtime through the property, and each
 * forward is skipped while it is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// タップで押せて, ドラッグはFlickReceiverへ渡すボタン. FlickReceiverが無ければドラッグは捨てる
/// </summary>
public class DragTapButton : Button, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private FlickReceiver m_FlickReceiver = null;

	public FlickReceiver FlickReceiver
	{
		get { return m_FlickReceiver; }
		set { m_FlickReceiver = value; }
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (m_FlickReceiver != null)
		{
			m_FlickReceiver.OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (m_FlickReceiver != null)
		{
			m_FlickReceiver.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (m_FlickReceiver != null)
		{
			m_FlickReceiver.OnEndDrag(eventData);
		}
	}
}
