/*
 * Adjusts this object's RectTransform when the safe area from SafeAreaPlugin starts above y 0,
 * applying optional scale, per-axis size and offset overrides. Awake runs this once, and SetScale
 * turns scaling on with a new factor and reapplies every enabled step.
 */
using UnityEngine;

public class iPhoneXRectTransformChanger : MonoBehaviour
{
	[Header("iPhoneXの時スケールをかけるか(元の状態に対して何倍にするか).")]
	[SerializeField]
	private bool m_DoScale = false;

	// スケールタイプ
	[SerializeField]
	private float m_Scale = 1.0f;

	// 元のスケール
	private Vector3 m_BaseScale;
	/// <summary>
	/// Set the first time scaling runs, so m_BaseScale holds the scale from before any change.
	/// </summary>
	private bool m_HasBaseScale = false;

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
		Initialize();
	}

	void Initialize()
	{
		Rect safeArea = SafeAreaPlugin.GetSafeArea();

		// Without a safe area above y 0 nothing changes, and SetScale then only stores its value.
		if (safeArea.y <= 0)
		{
			return;
		}

		RectTransform rect = RectTransformExtension.GetRectTransform(this);
		// スケール
		if (m_DoScale)
		{
			// Multiplies the original scale, so repeated runs of Initialize do not compound it.
			if (!m_HasBaseScale)
			{
				m_BaseScale = rect.localScale;
				m_HasBaseScale = true;
			}
			// Scale 1.2 on a base of 1 gives 1.2, and a later SetScale(1.5) gives 1.5, not 1.8.
			rect.localScale = m_BaseScale * m_Scale;
		}

		if (m_DoChangeSize)
		{
			Vector2 newSize = rect.sizeDelta;
			// A negative component leaves that axis at its current size.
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
				// Right and top are negated so they act as insets from the anchor edges.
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

	/// <summary>
	/// 拡大率を設定.
	/// </summary>
	public void SetScale(float _scale)
	{
		m_DoScale = true;
		m_Scale = _scale;
		Initialize();
	}
}
