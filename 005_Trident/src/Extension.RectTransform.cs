/*
 * Extension methods that read and write a RectTransform's size and anchored position, and fetch
 * the RectTransform from a GameObject, MonoBehaviour or Transform. The single-axis setters keep
 * the other axis by copying the current Vector2, changing one component and writing it back.
 */
using UnityEngine;

public static class RectTransformExtension
{

    /// <summary>
    /// sizeDeltaの変更
    /// </summary>
    public static void SetWidth(this RectTransform transform, float width)
    {
        // Writes sizeDelta, which equals the rect's width only when both anchors share the same x.
        // With stretched anchors it is the size relative to the anchor span, so GetWidth can then
        // return a different value from the one set here.
        transform.sizeDelta = new Vector2(width, transform.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform transform, float height)
    {
        transform.sizeDelta = new Vector2(transform.sizeDelta.x, height);
    }

    /// <summary>
    /// rectのサイズを取得
    /// </summary>
    public static float GetWidth(this RectTransform transform)
    {
        return transform.rect.width;
    }

    public static float GetHeight(this RectTransform transform)
    {
        return transform.rect.height;
    }

    /// <summary>
    /// anchoredPositionの変更
    /// </summary>
    public static void SetAnchoredPosition(this RectTransform transform, Vector2 position)
    {
        transform.anchoredPosition = position;
    }

    public static void SetAnchoredPosition(this RectTransform transform, float x, float y)
    {
        transform.SetAnchoredPosition(new Vector2(x, y));
    }

    public static void SetAnchoredPositionX(this RectTransform transform, float x)
    {
        // Vector2 is a struct, so anchoredPosition must be copied, edited and assigned back;
        // assigning to anchoredPosition.x directly would not compile.
        Vector2 pos = transform.anchoredPosition;
        pos.x = x;
        transform.SetAnchoredPosition(pos);
    }

    public static void SetAnchoredPositionY(this RectTransform transform, float y)
    {
        Vector2 pos = transform.anchoredPosition;
        pos.y = y;
        transform.SetAnchoredPosition(pos);
    }

    /// <summary>
    /// GameObject から RectTransformを取得
    /// </summary>
    public static RectTransform GetRectTransform(this GameObject gameObject)
    {
        // Returns null when the object has no RectTransform, such as a non-UI object that has only
        // a plain Transform.
        return gameObject.GetComponent<RectTransform>();
    }

    /// <summary>
    /// MonoBehaviour から RectTransformを取得
    /// </summary>
    public static RectTransform GetRectTransform(this MonoBehaviour monoBehaviour)
    {
        return monoBehaviour.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Transform から RectTransformを取得
    /// </summary>
    public static RectTransform GetRectTransform(this Transform transform)
    {
        return transform.GetComponent<RectTransform>();
    }
}
