/*
 * UI mesh effect that draws an outline: it adds m_CircleCount copies of the original triangles,
 * each shifted m_EffectDistance at evenly spaced angles and tinted m_EffectColor, and then the
 * original on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 円状に縁取りする. 元の頂点を円周上の方向へずらした複製を効果色で下に敷く
/// </summary>
public class CircleOutline : BaseMeshEffect
{
	[SerializeField]
	private Color m_EffectColor = new Color(0f, 0f, 0f, 1f);

	[SerializeField]
	private float m_EffectDistance = 2f;

	/// <summary>
	/// 円周を何方向に分けるか
	/// </summary>
	[SerializeField]
	private int m_CircleCount = 8;

	public Color EffectColor
	{
		get { return m_EffectColor; }
		set
		{
			m_EffectColor = value;
			// With no Graphic there is nothing to redraw; otherwise marking vertices dirty reruns
			// ModifyMesh with the new color.
			if (graphic != null)
			{
				graphic.SetVerticesDirty();
			}
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		List<UIVertex> original = new List<UIVertex>();
		vh.GetUIVertexStream(original);

		List<UIVertex> result = new List<UIVertex>(original.Count * (m_CircleCount + 1));
		for (int i = 0; i < m_CircleCount; i++)
		{
			// With 8 directions and distance 2, i=0 gives 0 rad and offset (2,0), and i=2 gives
			// π/2 and offset (0,2).
			float rad = 2f * Mathf.PI * i / m_CircleCount;
			Vector3 offset = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * m_EffectDistance;
			foreach (UIVertex vertex in original)
			{
				UIVertex v = vertex;
				v.position += offset;
				v.color = m_EffectColor;
				result.Add(v);
			}
		}
		// 元の文字は最後(一番上)
		result.AddRange(original);

		vh.Clear();
		vh.AddUIVertexTriangleStream(result);
	}
}
