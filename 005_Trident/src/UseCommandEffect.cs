/*
 * Command icon pop-up that plays a fixed iTween scale sequence and then dismisses itself. OnShow
 * sets the image, activates the object at scale 0 and grows it to 1.2 over 0.4 s. ScaleTo2 waits 2
 * s and snaps to 1, and ScaleTo3 shrinks it to 0 over 0.2 s before calling DismissImmediate, about
 * 2.6 s in total.
 */
using System.Collections;
using UnityEngine;
using UnityUI;

public class UseCommandEffect : BaseCommandBalloon
{
    private static readonly float m_DefaultAnimationTime = 0.4f;
    private static readonly float m_DefaultDismissTime = 0.20f;

    [SerializeField]
    private AlphaSplitImage m_Image;    

    protected override GameObject rootCommandIcon
    {
        get
        {
            return m_Image.gameObject;
        }
    }

    protected override void OnShow(AlphaSplitAtlas atlas, string spriteName, int materialIndex)
    {
        m_Image.Atlas = atlas;
        m_Image.SetSprite(spriteName, true);

        transform.SetScale(0);
        gameObject.SetActive(true);

        StartAnimation();
    }

    /// <summary>
    /// Also runs from the base Awake, so the object starts inactive; stopping iTween keeps a
    /// pending chain from reaching DismissImmediate later.
    /// </summary>
    protected override void OnDismiss()
    {
        transform.SetScale(0);
        gameObject.SetActive(false);
        iTween.Stop(gameObject);
    }

    private void StartAnimation()
    {
        Hashtable hash = new Hashtable();
        hash.Add("x", 1.2f);
        hash.Add("y", 1.2f);
        hash.Add("z", 1.2f);
        hash.Add("time", m_DefaultAnimationTime);
        hash.Add("looptype", iTween.LoopType.none);
        // iTween invokes these callbacks by method name on the target GameObject, so renaming
        // ScaleTo2, ScaleTo3 or DismissImmediate breaks the chain.
        hash.Add("oncomplete", "ScaleTo2");
        hash.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, hash);
    }

    private void ScaleTo2()
    {
        Hashtable hash = new Hashtable();
        hash.Add("x", 1f);
        hash.Add("y", 1f);
        hash.Add("z", 1f);
        // A zero time after a 2 s delay holds the 1.2 scale, then snaps straight to 1.
        hash.Add("time", 0f);
        hash.Add("delay", 2.0f);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("oncomplete", "ScaleTo3");
        hash.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, hash);
    }

    private void ScaleTo3()
    {
        Hashtable hash = new Hashtable();
        hash.Add("x", 0f);
        hash.Add("y", 0f);
        hash.Add("z", 0f);
        hash.Add("time", m_DefaultDismissTime);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("oncomplete", "DismissImmediate");
        hash.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, hash);
    }
}
