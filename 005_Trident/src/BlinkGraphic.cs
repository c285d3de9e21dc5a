/*
 * Blinks the Graphic by switching its alpha between 1 for m_BlinkOnTime and 0 for m_BlinkOffTime,
 * keeping its RGB unchanged. Restart, which Start also calls, shows the graphic and resets the
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class BlinkGraphic : MonoBehaviour
{
    private enum eStatus
    {
        On,
        Off,
    }

    public Graphic Target
    {
        // Fetched on first use and cached.
        get
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = this.GetComponent<Graphic>();
            }
            return m_TargetGraphic;
        }
    }

    [SerializeField]
    private float m_BlinkOffTime    = 1.0f;
    [SerializeField]
    private float m_BlinkOnTime     = 0.5f;

    private Graphic m_TargetGraphic;

    private float   m_ElapsedTime;
    private eStatus m_Status;

    void Start ()
    {
        Restart();
    }

    void Update()
    {
        m_ElapsedTime += TimeManager.deltaTime;

        switch( m_Status )
        {
            case eStatus.Off:
                if (m_ElapsedTime >= m_BlinkOffTime)
                {
                    m_Status = eStatus.On;
                    Target.color = new Color( Target.color.r, Target.color.g, Target.color.b, 1.0f );
                    // Subtracting the phase length keeps the overshoot: with an off time of 1.0
                    // and an elapsed time of 1.03, 0.03 carries into the on phase.
                    m_ElapsedTime -= m_BlinkOffTime;
                }
                break;
            case eStatus.On:
                if (m_ElapsedTime >= m_BlinkOnTime)
                {
                    m_Status = eStatus.Off;
                    Target.color = new Color( Target.color.r, Target.color.g, Target.color.b, 0.0f );
                    m_ElapsedTime -= m_BlinkOnTime;
                }
                break;
        }
    }

    public void Restart()
    {
        Target.color = new Color( Target.color.r, Target.color.g, Target.color.b, 1.0f );
        m_Status = eStatus.On;
        m_ElapsedTime = 0.0f;
    }
}
