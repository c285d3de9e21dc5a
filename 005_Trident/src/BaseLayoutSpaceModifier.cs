/*
 * Sets a layout group's spacing from the current size of its RectTransform, with the formula
 * supplied by a subclass's ModifyOffset. A dirty flag is true at start and set again when children
 * change. It lets only the next dimension change run ModifyOffset, which then clears the flag. The
 * layout group and its transform are looked up lazily on that first run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(LayoutGroup))]
public abstract class BaseLayoutSpaceModifier<T> : UIBehaviour where T : LayoutGroup
{
    private T m_LayoutGroup;
    private RectTransform m_TargetRectTransform;

    protected abstract void ModifyOffset(T targetLayoutGroup, RectTransform rectTransform);

    bool m_IsChanged = true;

    private void OnTransformChildrenChanged()
    {
        m_IsChanged = true;
    }

    protected override void OnRectTransformDimensionsChange()
    {
        if (m_IsChanged)
        {
            if (m_LayoutGroup == null)
            {
                m_LayoutGroup = gameObject.GetComponent<T>();
                m_TargetRectTransform = m_LayoutGroup.GetRectTransform();
            }

            ModifyOffset(m_LayoutGroup, m_TargetRectTransform);
            m_IsChanged = false;
        }
    }

    /// <summary>
    /// Gives the linear position of current between min and max, without clamping: min 100, max 300
    /// and current 250 give 0.75, and current 350 gives 1.25.
    /// </summary>
    protected float CalculateRate(float min, float max, float current)
    {
        return ((current - min) / (max - min));
    }
}
