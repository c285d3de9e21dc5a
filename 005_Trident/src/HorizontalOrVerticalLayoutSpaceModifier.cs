/*
 * Interpolates one spacing value for horizontal or vertical layout groups from a size measure that
 * each subclass chooses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class HorizontalOrVerticalLayoutSpaceModifier<T> : BaseLayoutSpaceModifier<T> where T : HorizontalOrVerticalLayoutGroup
{
    [SerializeField]
    private float m_MinSpace;

    [SerializeField]
    private float m_MaxSpace;

    [SerializeField]
    private float m_MinValue;

    [SerializeField]
    private float m_MaxValue;

    protected override void ModifyOffset(T targetLayoutGroup, RectTransform rectTransform)
    {
        float space = Mathf.Lerp(m_MinSpace, m_MaxSpace, CalculateRate(m_MinValue, m_MaxValue, GetCurrentValue(rectTransform)));

        // Rounded down to whole units: space 8..16 over 320..640 at 500 gives 12.5, which is set
        // as 12.
        targetLayoutGroup.spacing = Mathf.Floor(space);
    }

    protected abstract float GetCurrentValue(RectTransform rectTransform);
}
