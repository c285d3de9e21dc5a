/*
 * On each enable, passes the object's Animator, the serialized active flag and the delay to
 * TorokkoUtil.PlayAnimator, then ignores later enables until that call's completion callback
 * clears m_IsPlayAnim.
 */
using UnityEngine;


public class ActiveAnimator : MonoBehaviour {
    [SerializeField]
    private bool m_IsActive;
    [SerializeField]
    private float m_Delay = 0.2f;

    private bool m_IsPlayAnim;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    private void OnEnable()
    {
        if (m_IsPlayAnim) { return; }
        m_IsPlayAnim = true;
        var animator = this.gameObject.GetComponent<Animator>();
        if (animator == null) { return; }
        TorokkoUtil.PlayAnimator(animator, m_IsActive, m_Delay, "activeAnimator", () =>
        {
            m_IsPlayAnim = false;
        });
    }
}
