/*
 * Detects quick swipes. OnBeginDrag stores the start screen position and wall-clock time, and
 * OnEndDrag measures the screen-normalized movement and the elapsed time. A drag that is both long
 * enough and fast enough is classified into one of four directions by its angle, sent to OnFlick
 * listeners, and recorded in IsLastFlick. Any other drag clears IsLastFlick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

// ※偶にドラッグした際に反応するので詳しく方向を見ています.
public class FlickReceiver : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public enum eDirection
	{
		Invalid,	// 何もなし
		Left,		// 左
		Right,		// 右
		Up,			// 上
		Down,		// 下
	}

	public class FlickEvent : UnityEvent<FlickEventData>
	{
	}

	private DateTime m_BeginTime;			// ドラッグ開始時間
	private Vector2 m_BeginPosition;		// ↑の時のスクリーン座標

	private Camera m_Camera;				// ドラッグ対象のカメラ（スクリーン座標の強制入力の際に）.

	[SerializeField]
	private FlickEvent m_OnFlick = new FlickEvent();

	// ドラッグ時反応する時間(より小さい時間で指を離したらドラッグとみなす)
	private float m_FlickTime = 0.5f;

	// 移動距離.
	private float m_FlickDistance = 0.1f;

	public float FlickTime { get { return m_FlickTime; } set { m_FlickTime = value; } }
	public float FlickDistance { get { return m_FlickDistance; } set { m_FlickDistance = value; } }

	public FlickEvent OnFlick { get { return m_OnFlick; } }

	/// <summary>
	/// [Read Only]最後のドラッグで反応したか(Early Updateで検出すると１フレームずれます).
	/// </summary>
	public bool IsLastFlick
	{
		get;
		private set;
	}

	/// <summary>
	/// ドラッグの開始
	/// </summary>
	/// <param name="eventData"></param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		m_BeginPosition = eventData.position;
		m_BeginTime = DateTime.Now;
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	/// <param name="eventData"></param>
	public void OnDrag(PointerEventData eventData)
	{
	}

	/// <summary>
	/// ドラッグ終了
	/// </summary>
	/// <param name="eventData"></param>
	public void OnEndDrag(PointerEventData eventData)
	{
		Vector2 position = eventData.position;

		// 移動距離の定義
		Vector2 direction = position - m_BeginPosition;

		// 対象のウィンドウの大きさに合わせて正規化していきます。.
		direction.x = direction.x / Screen.width;
		// Dividing by screen size makes FlickDistance a fraction of the screen: on a 1080-wide
		// screen, 150 px across gives x of about 0.139.
		direction.y = direction.y / Screen.height;

		// 高速移動で反応する系数.
		TimeSpan span = DateTime.Now - m_BeginTime;

		// Squared lengths avoid a square root. About 0.139 squared is 0.019, which is over 0.1
		// squared (0.01), so a release within 0.2 s counts as a flick.
		if ((direction.sqrMagnitude > (FlickDistance * FlickDistance)) && (span.TotalSeconds < FlickTime))
		{
			// 向きの判定
			eDirection moveDirection = eDirection.Invalid;

			// タンジェントから返してみよう
			float moveAngle = UtilMath.RadToDeg(Mathf.Atan2(direction.y, direction.x));
			// Atan2 spans -180 to 180 and screen y grows upward, so 90 is Up and both ends near
			// 180 fall through to Left.
			if (-45.0f <= moveAngle && moveAngle < 45.0f)
			{
				moveDirection = eDirection.Right;
			}
			else if (45.0f <= moveAngle && moveAngle < 135.0f)
			{
				moveDirection = eDirection.Up;
			}
			else if (-135.0f <= moveAngle && moveAngle < -45.0f)
			{
				moveDirection = eDirection.Down;
			}
			else
			{
				moveDirection = eDirection.Left;
			}

			//  通知.
			m_OnFlick.Invoke(new FlickEventData(moveDirection, direction.sqrMagnitude, span.TotalSeconds, moveAngle));

			IsLastFlick = true;
		}
		else
		{
			IsLastFlick = false;
		}
	}
}
