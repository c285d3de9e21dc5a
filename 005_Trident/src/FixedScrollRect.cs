/*
 * ScrollRect that settles on multiples of m_ItemWidth. While a drag is in progress the base class
 * moves content freely. On drag end the target becomes the nearest multiple, and each LateUpdate
 * eases content's x toward that target. NextScroll and ReturnScroll move the target one item from
 * the snapped target, either eased or set at once through AnchoredPosition, which also resets the
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 決まった幅ずつ止まる横スクロール. 指を離すと一番近い位置へばねで戻る
/// </summary>
public class FixedScrollRect : ScrollRect
{
	/// <summary>
	/// 1つ分の幅
	/// </summary>
	[SerializeField]
	private float m_ItemWidth = 100f;

	/// <summary>
	/// 止まる位置へ寄る強さ(大きいほど速い)
	/// </summary>
	public int nSpringPower = 8;

	private bool m_IsDragging;
	private float m_TargetPosition;

	/// <summary>
	/// contentの横位置
	/// </summary>
	public float AnchoredPosition
	{
		get { return content.anchoredPosition.x; }
		set
		{
			content.anchoredPosition = new Vector2(value, content.anchoredPosition.y);
			m_TargetPosition = value;
		}
	}

	/// <summary>
	/// 次(右)の要素へ
	/// </summary>
	public void NextScroll(bool isAnimation = true)
	{
		MoveTo(Snap(m_TargetPosition) - m_ItemWidth, isAnimation);
	}

	/// <summary>
	/// 前(左)の要素へ
	/// </summary>
	public void ReturnScroll(bool isAnimation = true)
	{
		MoveTo(Snap(m_TargetPosition) + m_ItemWidth, isAnimation);
	}

	private void MoveTo(float position, bool isAnimation)
	{
		m_TargetPosition = position;
		if (!isAnimation)
		{
			AnchoredPosition = position;
		}
	}

	private float Snap(float position)
	{
		// With width 100, -230 gives Round(-2.3) * 100 = -200.
		return Mathf.Round(position / m_ItemWidth) * m_ItemWidth;
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		m_IsDragging = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		m_IsDragging = false;
		m_TargetPosition = Snap(AnchoredPosition);
	}

	private void LateUpdate()
	{
		if (m_IsDragging || content == null)
		{
			return;
		}
		// The factor is nSpringPower * deltaTime, clamped to 1; at 8 and 60 fps each frame covers
		// about 13% of the remaining distance.
		float x = Mathf.Lerp(AnchoredPosition, m_TargetPosition, Mathf.Clamp01(nSpringPower * Time.deltaTime));
		content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
	}
}
