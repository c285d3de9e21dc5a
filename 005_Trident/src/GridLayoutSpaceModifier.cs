/*
 * Scales a grid layout's horizontal and vertical spacing independently, from the rect's width and
 * height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GridLayoutSpaceModifier : BaseLayoutSpaceModifier<GridLayoutGroup>
{
    [SerializeField]
    private Vector2 m_MinSpace;

    [SerializeField]
    private Vector2 m_MaxSpace;

    [SerializeField]
    private Vector2 m_MinRect;

    [SerializeField]
    private Vector2 m_MaxRect;

    protected override void ModifyOffset(GridLayoutGroup targetLayoutGroup, RectTransform rectTransform)
    {
        Rect rect = rectTransform.rect;
        // Example: space 10..30 and rect 400..800 with width 600 give rate 0.5 and spacing 20.
        // Width 900 gives rate 1.25, which Mathf.Lerp clamps to 1, so the spacing is 30.
        float width = Mathf.Lerp(m_MinSpace.x, m_MaxSpace.x, CalculateRate(m_MinRect.x, m_MaxRect.x, rect.width));
        float height = Mathf.Lerp(m_MinSpace.y, m_MaxSpace.y, CalculateRate(m_MinRect.y, m_MaxRect.y, rect.height));

        targetLayoutGroup.spacing = new Vector2(width, height);
    }
}
