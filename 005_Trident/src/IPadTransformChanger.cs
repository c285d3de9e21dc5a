/*
 * When SysInfo.isIpad is true and scaling is enabled, Awake rescales this Transform. Absolute mode
 * sets all axes to m_Scale; otherwise the existing scale is multiplied, e.g. (1,2,1) by 2 gives
 * (2,4,2).
 */
using UnityEngine;

public class IPadTransformChanger : MonoBehaviour
{
	static readonly bool isIpad;

	static IPadTransformChanger()
	{
		isIpad = SysInfo.isIpad;
	}

	[Header("iPadの時スケールをかけるか.")]
	[SerializeField]
	private bool m_DoScale = false;

	[SerializeField]
	private bool m_IsScaledAbsolute = true;

	// スケールタイプ
	[SerializeField]
	private float m_Scale = 1.0f;


	void Awake()
	{
		if (!isIpad)
		{
			return;
		}

		Transform transform = this.transform;
		// スケール
		if (m_DoScale)
		{
			if (m_IsScaledAbsolute)
			{
				transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale);
			}
			else
			{
				transform.localScale *= m_Scale;
			}
		}
	}
}
