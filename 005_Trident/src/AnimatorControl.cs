/*
 * Turns off the serialized Animator one frame after OnAnimatorDisabled is called, then runs the
 * callback last stored by SetDisabledCallback, if there is one.
 */
using System.Collections;
using UnityEngine;

public class AnimatorControl : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;

    private System.Action m_DisabledCallback;

    public void OnAnimatorDisabled()
    {
        StartCoroutine(AniamtorDisabled());
    }

    private IEnumerator AniamtorDisabled()
    {
        yield return null;
        m_Animator.enabled = false;
        if(null != m_DisabledCallback)
            m_DisabledCallback();
    }

    public void SetDisabledCallback( System.Action _callback )
    {
        m_DisabledCallback = _callback;
    }
}
