/*
 * A tutorial arrow marker is loaded from Resources once and cloned under a parent transform, with
 * an optional highlight child that is toggled on show. Hide only deactivates the arrow, while
 * Destroy removes its GameObject.
 */
using UnityEngine;

/// <summary>
/// チュートリアル用矢印
/// </summary>
public class TutorialArrow : MonoBehaviour
{
    /// <summary>
    /// プレハブ.
    /// </summary>
    private static TutorialArrow s_Prefab;

    /// <summary>
    /// ハイライト用オブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject m_HighlightObject;

    /// <summary>キャッシュトランスフォーム.</summary>
    private RectTransform m_CachedTransform;
    /// <summary>キャッシュトランスフォーム.</summary>
    public RectTransform CachedTransform
    {
        get
        {
            // The RectTransform is looked up on first access and cached; Unity compares a
            // destroyed object as equal to null, so in that case it is fetched again.
            if (this.m_CachedTransform == null)
            {
                this.m_CachedTransform = this.GetRectTransform();
            }
            return this.m_CachedTransform;
        }
    }



    /// <summary>
    /// 矢印表示.
    /// </summary>
    public static TutorialArrow Create(Transform parent, Vector3 position = default(Vector3), bool isHighlightOn = true)
    {
        if (s_Prefab == null)
        {
            s_Prefab = Resources.Load<TutorialArrow>("Tutorial/TutorialArrow");
        }

        TutorialArrow arrow = Instantiate<TutorialArrow>(s_Prefab, parent);
        RectTransform rectTransform = arrow.GetRectTransform();
        // Scale is set to 0.6 on every axis whatever the prefab's own scale is, and the position
        // is applied as an anchored position relative to the parent.
        rectTransform.localScale = Vector3.one * 0.6f;
        rectTransform.anchoredPosition3D = position;
        arrow.Show(isHighlightOn);
        return arrow;
    }

    /// <summary>
    /// 矢印の表示.
    /// </summary>
    public void Show(bool isHighlightOn = true)
    {
        this.gameObject.SetActive(true);

        this.m_HighlightObject.SetActive(isHighlightOn);
    }

    /// <summary>
    /// 矢印を非表示.
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Destroy()
    {
        // This resolves to the static UnityEngine.Object.Destroy overload taking an object, not to
        // this parameterless method.
        Destroy(this.gameObject);
    }
}
