/*
 * Converts drags on this object into per-move horizontal deltas and raises them to OnCustomDrag
 * listeners. Positions come from touch 0 through InputManager, not from the pointer event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragReceiver : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public class CustomDragEvent : UnityEvent<float>
	{
	}

	private Vector2 m_PrevPosition;
	private CustomDragEvent m_OnCustomDrag = new CustomDragEvent();

	public CustomDragEvent OnCustomDrag { get { return m_OnCustomDrag; } }

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_PrevPosition = InputManager.GetTouchPos(0);
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 position = InputManager.GetTouchPos(0);
		// Previous minus current, so moving left is positive: x going from 300 to 280 gives +20.
		float moveDelta = m_PrevPosition.x - position.x;
		m_OnCustomDrag.Invoke(moveDelta);
		m_PrevPosition = position;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
	}
}
