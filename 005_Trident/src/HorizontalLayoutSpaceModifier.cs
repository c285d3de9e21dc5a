/*
 * Drives a horizontal layout group's spacing from its rect's width, using the interpolation shared
 * in the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HorizontalLayoutSpaceModifier : HorizontalOrVerticalLayoutSpaceModifier<HorizontalLayoutGroup>
{
    protected override float GetCurrentValue(RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }
}
