/*
 * Builds a menu tutorial balloon from a prefab that is loaded from Resources on first use. The
 * base class lays it out, and it is then placed under the given RectTransform parent at the given
 * anchored position.
 */
using UnityEngine;


public class MenuTutorialBalloon : TutorialBalloonBase
{
    static MenuTutorialBalloon s_Prefab = null;

    public void Show(string text, eTutorialBalloonPosition balloonPosition, float pivot, RectTransform parent, Vector3 position, float delay)
    {
        this.Show(text, balloonPosition, pivot, delay);

        // SetParent here keeps world scale, so the local scale may change; it is reset to one
        // before the anchored position is applied.
        this.CachedTransform.SetParent(parent);

        this.CachedTransform.localScale = Vector3.one;

        this.CachedTransform.anchoredPosition3D = position;
    }

    public static MenuTutorialBalloon Create(string text, eTutorialBalloonPosition balloonPosition, float pivot, RectTransform parent, Vector3 position, float delay)
    {
        if (s_Prefab == null)
        {
            s_Prefab = Resources.Load<MenuTutorialBalloon>("Tutorial/TutorialBalloon");
        }

        MenuTutorialBalloon ins = GameObject.Instantiate<MenuTutorialBalloon>(s_Prefab);

        ins.Show(text, balloonPosition, pivot, parent, position, delay);

        return ins;
    }
}
