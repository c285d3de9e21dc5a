/*
 * Tracks whether a UI object is being held. It raises onPressStart on pointer down, and onPressEnd
 * on pointer up or when the pointer leaves the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// ボタンやUI上のObjectに付与し押下状態を取得するのに使用
/// </summary>
public class PressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public bool isPressed
	{
		get; private set;
	}

	public UnityEvent onPressStart = new UnityEvent();
	public UnityEvent onPressEnd   = new UnityEvent();

	public void OnPointerDown(PointerEventData eventData)
	{
		// イベントで登録してあった内容を実行
		onPressStart.Invoke ();
		isPressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// 終了時のイベント
		onPressEnd.Invoke ();
		isPressed = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// 押してる最中にボタンから離れた
		onPressEnd.Invoke ();
		// This runs on any exit with no check of isPressed. A mouse that only hovers out also
		// raises onPressEnd, and exit followed by up raises it twice.
		isPressed = false;
	}
}
