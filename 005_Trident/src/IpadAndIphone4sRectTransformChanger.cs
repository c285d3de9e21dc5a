/*
 * Adjusts this object's RectTransform once in Awake using one of two settings sets. The Ipad set
 * applies when SysInfo.isIpad is true, the Iphone4s set only otherwise when SysInfo.isIphone4s is
 * true, and other cases leave the object untouched. Each set can multiply the scale, override the
 * size per axis, and rewrite horizontal and vertical offsets, each behind its own flag.
 */
using UnityEngine;

public class IpadAndIphone4sRectTransformChanger : MonoBehaviour
{
	static readonly bool isIpad;
	static readonly bool isIphone4s;

	/// <summary>
	/// Both flags are read once per type and shared by all instances; when both are true, only the
	/// Ipad settings apply.
	/// </summary>
	static IpadAndIphone4sRectTransformChanger()
	{
		isIpad = SysInfo.isIpad;
		isIphone4s = SysInfo.isIphone4s;
	}

	[Header("iPadの時スケールをかけるか(元の状態に対して何倍にするか).")]
	[SerializeField]
	private bool m_DoScaleIpad = false;

	// スケールタイプ
	[SerializeField]
	private float m_ScaleIpad = 1.0f;

	[Header("RectTransformの大きさの変更を行うか(iPad時)")]
	[SerializeField]
	private bool m_DoChangeSizeIpad = false;

	[SerializeField]
	private Vector2 m_ChangedSizeIpad = new Vector2(0, 0);

	[Header("RectTransformのオフセット変更を行うか(iPad時)")]
	[SerializeField]
	private bool m_DoChangeOffsetXIpad = false;

	[SerializeField]
	private float m_ChangeOffsetLeftIpad;

	[SerializeField]
	private float m_ChangeOffsetRightIpad;

	[SerializeField]
	private bool m_DoChangeOffsetYIpad = false;

	[SerializeField]
	private float m_ChangeOffsetTopIpad;

	[SerializeField]
	private float m_ChangeOffsetBottomIpad;

	[Header("---------------------------------------------------------------")]
	[Header("iPhone4sの時スケールをかけるか(元の状態に対して何倍にするか).")]
	[SerializeField]
	private bool m_DoScaleIphone4s = false;

	// スケールタイプ
	[SerializeField]
	private float m_ScaleIphone4s = 1.0f;

	[Header("RectTransformの大きさの変更を行うか(iPhone4s時)")]
	[SerializeField]
	private bool m_DoChangeSizeIphone4s = false;

	[SerializeField]
	private Vector2 m_ChangedSizeIphone4s = new Vector2(0, 0);

	[Header("RectTransformのオフセット変更を行うか(iPhone4s時)")]
	[SerializeField]
	private bool m_DoChangeOffsetXIphone4s = false;

	[SerializeField]
	private float m_ChangeOffsetLeftIphone4s;

	[SerializeField]
	private float m_ChangeOffsetRightIphone4s;

	[SerializeField]
	private bool m_DoChangeOffsetYIphone4s = false;

	[SerializeField]
	private float m_ChangeOffsetTopIphone4s;

	[SerializeField]
	private float m_ChangeOffsetBottomIphone4s;


	void Awake()
	{
		if (isIpad)
		{
			RectTransform rect = RectTransformExtension.GetRectTransform(this);
			// スケール
			if (m_DoScaleIpad)
			{
				// Scale is relative: 1.5 on an existing 0.5 gives 0.75.
				rect.localScale *= m_ScaleIpad;
			}

			if (m_DoChangeSizeIpad)
			{
				Vector2 newSize = rect.sizeDelta;
				// A negative component means keep that axis: (-1, 120) keeps the width and sets
				// the height to 120.
				if (m_ChangedSizeIpad.x >= 0)
				{
					newSize.x = m_ChangedSizeIpad.x;
				}
				if (m_ChangedSizeIpad.y >= 0)
				{
					newSize.y = m_ChangedSizeIpad.y;
				}
				rect.sizeDelta = newSize;
			}

			// オフセットの書き換え
			if (m_DoChangeOffsetXIpad)
			{
				// Left and bottom go straight into offsetMin, while right and top are negated into
				// offsetMax so all four read as inward insets; e.g. top 40 gives offsetMax.y of
				// -40.
				if (m_DoChangeOffsetYIpad)
				{
					rect.offsetMin = new Vector2(m_ChangeOffsetLeftIpad, m_ChangeOffsetBottomIpad);
					rect.offsetMax = -new Vector2(m_ChangeOffsetRightIpad, m_ChangeOffsetTopIpad);
				}
				else
				{
					// X only: the current y offsets are kept on both corners.
					rect.offsetMin = new Vector2(m_ChangeOffsetLeftIpad, rect.offsetMin.y);
					rect.offsetMax = new Vector2(-m_ChangeOffsetRightIpad, rect.offsetMax.y);
				}
			}
			else
			{
				if (m_DoChangeOffsetYIpad)
				{
					// Y only: the current x offsets are kept.
					rect.offsetMin = new Vector2(rect.offsetMin.x, m_ChangeOffsetBottomIpad);
					rect.offsetMax = new Vector2(rect.offsetMax.x, -m_ChangeOffsetTopIpad);
				}
			}
		}

		else if (isIphone4s)
		{
			RectTransform rect = RectTransformExtension.GetRectTransform(this);
			// スケール
			if (m_DoScaleIphone4s)
			{
				// Same rules as the Ipad branch, using the Iphone4s fields.
				rect.localScale *= m_ScaleIphone4s;
			}

			if (m_DoChangeSizeIphone4s)
			{
				Vector2 newSize = rect.sizeDelta;
				// As above, a negative component leaves that axis at its current size.
				if (m_ChangedSizeIphone4s.x >= 0)
				{
					newSize.x = m_ChangedSizeIphone4s.x;
				}
				if (m_ChangedSizeIphone4s.y >= 0)
				{
					newSize.y = m_ChangedSizeIphone4s.y;
				}
				rect.sizeDelta = newSize;
			}

			// オフセットの書き換え
			if (m_DoChangeOffsetXIphone4s)
			{
				if (m_DoChangeOffsetYIphone4s)
				{
					// Insets again: left 10, bottom 0, right 10 and top 30 give offsetMin (10, 0)
					// and offsetMax (-10, -30).
					rect.offsetMin = new Vector2(m_ChangeOffsetLeftIphone4s, m_ChangeOffsetBottomIphone4s);
					rect.offsetMax = -new Vector2(m_ChangeOffsetRightIphone4s, m_ChangeOffsetTopIphone4s);
				}
				else
				{
					rect.offsetMin = new Vector2(m_ChangeOffsetLeftIphone4s, rect.offsetMin.y);
					rect.offsetMax = new Vector2(-m_ChangeOffsetRightIphone4s, rect.offsetMax.y);
				}
			}
			else
			{
				if (m_DoChangeOffsetYIphone4s)
				{
					rect.offsetMin = new Vector2(rect.offsetMin.x, m_ChangeOffsetBottomIphone4s);
					rect.offsetMax = new Vector2(rect.offsetMax.x, -m_ChangeOffsetTopIphone4s);
				}
			}
		}
	}
}
