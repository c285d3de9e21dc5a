/*
 * Reports a GraphicFontText's layout sizes to Unity UI layout so that parents account for its
 * scale. Min and preferred sizes are multiplied by the target's local scale, while flexible sizes
 * and priority pass through unchanged. Every value is 0 without a target, and the layout callbacks
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GraphicFontTextのレイアウトを行っているものです.
/// </summary>
public class GraphicTextLayoutProperty : MonoBehaviour, ILayoutElement, ILayoutGroup, ILayoutController
{
	[SerializeField]
	private GraphicFontText m_Target;

	public void SetLayoutHorizontal() { }
	public void SetLayoutVertical() { }
	public void CalculateLayoutInputHorizontal() { }
	public void CalculateLayoutInputVertical() { }

	public float minWidth
	{
		get { return m_Target == null ? 0 : m_Target.minWidth * m_Target.rectTransform.localScale.x; }
	}

	public float preferredWidth
	{
		// For example, a preferred width of 200 at scale x 0.5 reports 100.
		get { return m_Target == null ? 0 : m_Target.preferredWidth * m_Target.rectTransform.localScale.x; }
	}

	public float flexibleWidth
	{
		get { return m_Target == null ? 0 : m_Target.flexibleWidth; }
	}

	public float minHeight
	{
		get { return m_Target == null ? 0 : m_Target.minHeight * m_Target.rectTransform.localScale.y; }
	}

	public float preferredHeight
	{
		get { return m_Target == null ? 0 : m_Target.preferredHeight * m_Target.rectTransform.localScale.y; }
	}

	public float flexibleHeight
	{
		get { return m_Target == null ? 0 : m_Target.flexibleHeight; }
	}

	public int layoutPriority
	{
		get { return m_Target == null ? 0 : m_Target.layoutPriority; }
	}
}
