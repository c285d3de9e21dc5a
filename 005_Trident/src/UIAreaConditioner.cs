/*
 * Sizes this RectTransform to the full screen height. Its width is capped by either a target rect
 * or a background rect. With no target set, it follows background updates pushed by MenuManager,
 * subscribing in Awake and unsubscribing in OnDestroy. It also resizes each time it is enabled.
 */
using UnityEngine;

public class UIAreaConditioner : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_TargetTransform;

    private RectTransform m_ThisTransform;

    private RectTransform thisTransform
    {
        get
        {
            if (m_ThisTransform == null)
            {
                m_ThisTransform = this.GetRectTransform();
            }
            return m_ThisTransform;
        }
    }

    void OnEnable()
    {
        UpdateArea();
    }

    void Awake()
    {
        if (m_TargetTransform == null)
        {
            MenuManager.Instance.OnBackgroundUpdated += UpdateAreaInternal;
        }
    }

    void OnDestroy()
    {
        if (m_TargetTransform == null)
        {
            MenuManager.Instance.OnBackgroundUpdated -= UpdateAreaInternal;
        }
    }

    public void UpdateArea()
    {
        Rect rect;
        if (m_TargetTransform == null)
        {
            rect = MenuManager.Instance.backgroundRect;
        }
        else
        {
            rect = m_TargetTransform.rect;
        }

        UpdateAreaInternal(rect);
    }

    private void UpdateAreaInternal(Rect rect)
    {
        // Pivot and both anchors are set to one shared point, so sizeDelta equals the actual size
        // and the values below are the final dimensions.
        SettingRectTransform(TorokkoConst.VECTOR2_CENTER, TorokkoConst.VECTOR2_CENTER, TorokkoConst.VECTOR2_CENTER);

        Vector2 size = thisTransform.sizeDelta;

        size.y = MenuManager.Instance.ScreenHeight;
        // Width is the smaller of the source rect's width and ScreenHeight scaled by the screen
        // aspect. ScreenHeight 1136 on a 1080x1920 screen gives 639, so a 750-wide rect is cut to
        // 639.
        size.x = Mathf.Min(rect.width, MenuManager.Instance.ScreenHeight * Screen.width / Screen.height);

        thisTransform.sizeDelta = size;
    }

    private void SettingRectTransform(Vector2 pivot,Vector2 anchorMin,Vector2 anchorMax)
    {
        thisTransform.pivot = pivot;
        thisTransform.anchorMin = anchorMin;
        thisTransform.anchorMax = anchorMax;
    }
}
