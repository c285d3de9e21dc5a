/*
 * Each time the component is enabled, it waits 8 seconds, then sets the "test" bool on both
 * animators and applies m_flickSpeed to the shuffle animator's speed.
 */
using UnityEngine;

public class GachaAnimationTest : MonoBehaviour {

    private string iconCountParam = "iconCount";
    [SerializeField]
    private Animator m_iconAnimation;
    [SerializeField]
    private Animator m_shaffleAnimation;
    private int m_iconcount0 = 0;
    [SerializeField]
    private float m_flickSpeed = 1;

    private int m_iconcount4 = 4;
    private int m_iconcount3 = 3;

    void OnEnable()
    {
        SetAnimation();
    }

    void SetAnimation()
    {
        // Invoke looks up the method by its string name, so renaming setBool breaks this without
        // any compile error. Each OnEnable schedules another call.
        Invoke("setBool", 8.0f);
    }
    void setBool()
    {
        m_iconAnimation.SetBool("test", true);
        m_shaffleAnimation.SetBool("test", true);
        m_shaffleAnimation.speed = m_flickSpeed;
    }
}
