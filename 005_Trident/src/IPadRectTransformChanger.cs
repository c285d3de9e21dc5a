/*
 * Only when SysInfo.isIpad is true, Awake adjusts this object's RectTransform once. It can
 * multiply the scale, override the size per axis, and rewrite horizontal and vertical offsets
 * independently, each step enabled by its own flag.
 */
using UnityEngine;

public class IPadRectTransformChanger : MonoBehaviour
{
	public enum eSizeChange
	{
		None,
		SizeOffset,
		SizeDelta
	}

	static readonly bool isIpad;

	/// <summary>
	/// Read once per type and shared by every instance.
	/// </summary>
	static IPadRectTransformChanger()
	{
		isIpad = SysInfo.isIpad;
	}

	[Header("iPadの時スケールをかけるか(元の状態に対して何倍にするか).")]
	[SerializeField]
	private bool m_DoScale = false;

	// スケールタイプ
	[SerializeField]
	private float m_Scale = 1.0f;

	[Header("RectTransformの大きさの変更を行うか")]
	[SerializeField]
	private bool m_DoChangeSize = false;

	[SerializeField]
	private Vector2 m_ChangedSize = new Vector2(0, 0);

	[Header("RectTransformのオフセット変更を行うか")]
	[SerializeField]
	private bool m_DoChangeOffsetX = false;

	[SerializeField]
	private float m_ChangeOffsetLeft;

	[SerializeField]
	private float m_ChangeOffsetRight;

	[SerializeField]
	private bool m_DoChangeOffsetY = false;

	[SerializeField]
	private float m_ChangeOffsetTop;

	[SerializeField]
	private float m_ChangeOffsetBottom;


	void Awake()
	{
		if (!isIpad)
		{
			return;
		}

		RectTransform rect = RectTransformExtension.GetRectTransform(this);
		// スケール
		if (m_DoScale)
		{
			// Multiplies the current scale, so 2 on an object at 0.5 gives 1.
			rect.localScale *= m_Scale;
		}

		if (m_DoChangeSize)
		{
			Vector2 newSize = rect.sizeDelta;
			// A negative component keeps that axis: (-1, 300) leaves the width and sets the height
			// to 300.
			if (m_ChangedSize.x >= 0)
			{
				newSize.x = m_ChangedSize.x;
			}
			if (m_ChangedSize.y >= 0)
			{
				newSize.y = m_ChangedSize.y;
			}
			rect.sizeDelta = newSize;
		}

		// オフセットの書き換え
		if (m_DoChangeOffsetX)
		{
			if (m_DoChangeOffsetY)
			{
				rect.offsetMin = new Vector2(m_ChangeOffsetLeft, m_ChangeOffsetBottom);
				// Right and top are negated so they read as insets: right 20 puts the right edge
				// 20 units inside its anchor.
				rect.offsetMax = -new Vector2(m_ChangeOffsetRight, m_ChangeOffsetTop);
			}
			else
			{
				rect.offsetMin = new Vector2(m_ChangeOffsetLeft, rect.offsetMin.y);
				rect.offsetMax = new Vector2(-m_ChangeOffsetRight, rect.offsetMax.y);
			}
		}
		else
		{
			if (m_DoChangeOffsetY)
			{
				rect.offsetMin = new Vector2(rect.offsetMin.x, m_ChangeOffsetBottom);
				rect.offsetMax = new Vector2(rect.offsetMax.x, -m_ChangeOffsetTop);
			}
		}
	}
}
