/*
 * Fades the alpha of the Graphic on the same object along an AnimationCurve that Start builds once
 * from the start alpha, end alpha, duration and easing type. Update advances a signed elapsed time
 * by TimeManager.deltaTime and writes the curve's value into the color's alpha. The delay works by
 * pushing elapsed time outside the curve before each leg. When a leg ends, OneShot pins the time
 * past the end, while PingPong reflects the overshoot, flips the direction and swaps the target
 * between 0 and the duration.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class AlphaAnimationGraphic : MonoBehaviour
{
    public Graphic Target { get; private set; }
    [SerializeField]
    private float m_StartAlpha;
    [SerializeField]
    private float m_EndAlpha = 1.0f;
    [SerializeField]
    private float m_AnimationTime = 1.0f;
    [SerializeField]
    private float m_DelayTime;
    [SerializeField]
    private AlphaAnimationGraphic.eType m_Type;
    [SerializeField]
    private AlphaAnimationGraphic.eLoopMode m_LoopMode;

	private AnimationCurve m_AnimCurve;

	private float m_ElapsedTime;
	private float m_TargetTime;
	private float m_ElapsedTimeDirection = 1.0f;

	void Start ()
	{
		this.Target = this.GetComponent<Graphic> ();
		if( this.Target == null )
		{
            Destroy( this );
			return;
		}

        m_TargetTime = m_AnimationTime;
        // Elapsed time starts at minus the delay, so a delay of 0.5 gives -0.5 and the curve
        // reaches its first key only after 0.5 s.
        m_ElapsedTime -= m_DelayTime;

		switch( this.m_Type )
		{
		case AlphaAnimationGraphic.eType.Linear:
			m_AnimCurve = AnimationCurve.Linear (0.0f, this.m_StartAlpha, m_AnimationTime, this.m_EndAlpha);
			break;
		case AlphaAnimationGraphic.eType.EaseInOutCirc:
			m_AnimCurve = AnimationCurve.EaseInOut (0.0f, this.m_StartAlpha, m_AnimationTime, this.m_EndAlpha);
			break;
		case AlphaAnimationGraphic.eType.EaseOutCubic:
			var dstValue = this.m_EndAlpha - this.m_StartAlpha;
			var slope = dstValue / this.m_AnimationTime;
			var y1 = 0.61f;
			var x1 = 0.215f;
			var ease = new Keyframe[2];
			// The out tangent is the slope times 0.61/0.215, about 2.84 × slope, so fading alpha 0
			// to 1 over 1 s leaves the start at a slope of about 2.84.
			ease[0] = new Keyframe( 0.0f, this.m_StartAlpha, 0.0f, slope * Mathf.Tan(Mathf.Atan2(y1, x1)) );
			y1 = 0.0f;
			x1 = -0.645f;
			// tan(atan2(0, -0.645)) is 0, so the curve arrives flat at the end alpha.
			ease[1] = new Keyframe( m_AnimationTime, this.m_EndAlpha, slope * Mathf.Tan(Mathf.Atan2(y1, x1)), 0.0f );
			m_AnimCurve = new AnimationCurve(ease);
			break;
		}

		var color = this.Target.color;
		color.a = m_StartAlpha;
		this.Target.color = color;
	}

	void Update ()
    {
        m_ElapsedTime += TimeManager.deltaTime * m_ElapsedTimeDirection;

        if ( IsAnimationOneLoopFinished() )
        {
            switch( m_LoopMode )
            {
            case AlphaAnimationGraphic.eLoopMode.OneShot:
                m_ElapsedTime = m_AnimationTime + m_DelayTime;
                break;
            case AlphaAnimationGraphic.eLoopMode.PingPong:
                // With duration 1, an elapsed time of 1.05 going forward becomes 0.95. The delay
                // is then added, so the backward leg waits before it moves.
                m_ElapsedTime = Mathf.PingPong( m_ElapsedTime, m_AnimationTime );
                if (m_ElapsedTimeDirection < 0.0f)
                {
                    m_TargetTime = m_AnimationTime;
                    m_ElapsedTime -= m_DelayTime;
                }
                else
                {
                    m_TargetTime = 0.0f;
                    m_ElapsedTime += m_DelayTime;
                }
                    
                m_ElapsedTimeDirection *= -1;
                break;
            }
        }

		var color = this.Target.color;
		color.a = this.m_AnimCurve.Evaluate( m_ElapsedTime );
		this.Target.color = color;
	}

    private bool IsAnimationOneLoopFinished()
    {
        if (m_ElapsedTimeDirection < 0.0f)
        {
            return m_ElapsedTime <= m_TargetTime;
        }
        else
        {
            return m_ElapsedTime >= m_TargetTime;
        }
    }
    
    public enum eLoopMode
    {
        OneShot,
        PingPong,
    }

	public enum eType
	{
		Linear,
		EaseInOutCirc,
		EaseOutCubic,
    }
}
