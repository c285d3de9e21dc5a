/*
 * Static helpers that build UI objects in code and find where UI sits on screen. GetButton
 * composes GetImage and GetText, giving a button with a stretched text child. SetUIParent aligns
 * child renderers' sorting order with a canvas. GetRectOnScreen relies on FindRootCanvas to reach
 * the camera that projects the rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// UIユーティリティークラス
/// </summary>
public sealed class UtilUI
{
    /// <summary>
    /// Image作成
    /// </summary>
    public static Image GetImage(Sprite sprite, string spriteName = "", GameObject go = null)
    {
        if (go == null)
        {
            go = new GameObject("Image");
        }

        // Adding an Image also adds the RectTransform that UI graphics require, which GetButton
        // and GetText read back afterwards.
        Image image = go.AddComponent<Image>();
        image.sprite = sprite;

        if (spriteName != string.Empty)
        {
            // Renames the Sprite object itself, so the new name shows wherever that sprite is
            // used, not only in this Image.
            image.sprite.name = spriteName;
        }
        // Sliced draws the sprite with its borders kept unscaled and its centre stretched.
        image.type = Image.Type.Sliced;

        return image;
    }

    /// <summary>
    /// ボタン作成
    /// </summary>
    public static Button GetButton(UnityAction onClick, Font font, string text, Sprite sprite, string spriteName = "")
    {
        GameObject go = new GameObject("Button");

        Image image = GetImage(sprite, spriteName, go);

        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }

        Text displayText = GetText(font, text);
        displayText.transform.AttachParent(go);

        RectTransform btnRectTrans = go.GetComponent<RectTransform>();
        btnRectTrans.sizeDelta = new Vector2(200, 60);

        return button;
    }


    /// <summary>
    /// テキスト作成
    /// </summary>
    public static Text GetText(Font font, string text)
    {
        GameObject go = new GameObject("Text");

        if (font == null)
        {
            // Falls back to Unity's built-in Arial font when no font is given.
            font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        }

        Text t = go.AddComponent<Text>();
        t.font = font;
        t.color = Color.black;
        t.alignment = TextAnchor.MiddleCenter;
        t.resizeTextForBestFit = true;
        t.text = text;

        RectTransform rt = go.GetComponent<RectTransform>();
        // Anchors at the parent's corners stretch the text with its parent, such as the button it
        // is attached to.
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;

        return t;
    }

    /// <summary>
    /// UI系のParent設定
    /// 色々と追加で細工前提なので普通に設定するには使わないでください
    /// </summary>
    public static void SetUIParent(Canvas canvas, Transform parent, Transform child, Vector3 localPos, float scale = 1f)
    {
        child.AttachParent(parent, localPos);
        child.SetScale(scale);

        Renderer[] rendArray = child.GetComponentsInChildren<Renderer>(); 

        if (rendArray == null)
        {
            return;
        }

        foreach (Renderer rend in rendArray)
        {
            // Non-UI renderers such as particle or mesh renderers take the canvas's sorting order,
            // so they sort alongside it.
            rend.sortingOrder = canvas.sortingOrder;
        }
    }


    /// <summary>
    /// 画面に対する、対象のRectTransformオブジェクトの実際の矩形
    /// </summary>
    public static Rect GetRectOnScreen(RectTransform rectTrans)
    {
        Canvas rootCanvas = FindRootCanvas(rectTrans);
        Rect rect = rectTrans.rect;
        // Corners go from local to world space here, then from world space to screen pixels
        // through the root canvas's camera, which must be set.
        Vector2 min = rectTrans.TransformPoint(rect.xMin, rect.yMin, 0);
        Vector2 max = rectTrans.TransformPoint(rect.xMax, rect.yMax, 0);
        min = rootCanvas.worldCamera.WorldToScreenPoint(min);
        max = rootCanvas.worldCamera.WorldToScreenPoint(max);

        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
    public static Canvas FindRootCanvas(RectTransform rectTrans)
    {
        // GetComponentInParent starts at the object itself. Each non-root canvas continues the
        // search from its parent, and null is returned when no canvas is found.
        var canvas = rectTrans.GetComponentInParent<Canvas>();
        while (canvas != null)
        {
            if (canvas.isRootCanvas)
            {
                break;
            }
            Transform parent = canvas.transform.parent;
            canvas = parent != null ? parent.GetComponentInParent<Canvas>() : null;
        }

        return canvas;
    }
}
