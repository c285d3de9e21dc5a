/*
 * Scales the transform by curve values multiplied with the scale captured in Start. While the
 * button is pressed, a coroutine samples the pressed curve each frame. On release, or on exit
 * while pressed, another coroutine plays the released curve over its length. The pressed coroutine
 * stops on its own once m_IsPressed turns false, so the two coroutines do not both write the scale
 * after release.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class ModelButtonScaler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private AnimationCurveVector3 m_PressedCurve = new AnimationCurveVector3();
	[SerializeField]
	private AnimationCurveVector3 m_ReleasedCurve = new AnimationCurveVector3();

    private float m_ReleasedCurveTime;
	private bool m_IsPressed;

	private Transform m_CachedTransform;

	private Vector3 m_OriginalScale;

    public AnimationCurveVector3 PressedCurve
    {
        get{ return this.m_PressedCurve; }
        set{ this.m_PressedCurve = value; }
    }

    public AnimationCurveVector3 ReleasedCurve
    {
        get{ return this.m_ReleasedCurve; }
        set{ this.m_ReleasedCurve = value; }
    }

    void Start()
	{
		m_CachedTransform = this.transform;
        this.InitializeScale();

        // The length is read once here, so a curve assigned later through ReleasedCurve still runs
        // for this duration.
        m_ReleasedCurveTime = this.m_ReleasedCurve.GetLength();
	}

    public void InitializeScale()
    {
        m_OriginalScale = m_CachedTransform.localScale;
    }

	private IEnumerator PressedAnimation()
	{
		var elapsedTime = 0.0f;
		while (m_IsPressed)
		{
            m_CachedTransform.localScale = Vector3.Scale( this.m_PressedCurve.Evaluate(elapsedTime), m_OriginalScale );
			yield return null;
			elapsedTime += TimeManager.deltaTime;
		}
	}

	private IEnumerator ReleasedAnimation()
	{
		var elapsedTime = 0.0f;
		while( elapsedTime < m_ReleasedCurveTime )
		{
            m_CachedTransform.localScale = Vector3.Scale( this.m_ReleasedCurve.Evaluate(elapsedTime), m_OriginalScale );
			yield return null;
			elapsedTime += TimeManager.deltaTime;
        }
        // Ends on the curve's exact last value: for a length of 0.3, the loop writes at 0.28,
        // exits at 0.31, then writes Evaluate(0.3).
        m_CachedTransform.localScale = Vector3.Scale( this.m_ReleasedCurve.Evaluate(m_ReleasedCurveTime), m_OriginalScale );
	}

    public void OnPointerUp(PointerEventData eventData)
    {
		if (m_IsPressed)
		{
            m_IsPressed = false;
            this.StartCoroutine( this.ReleasedAnimation() );
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsPressed = true;
        this.StartCoroutine( this.PressedAnimation() );
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_IsPressed)
        {
            this.OnPointerUp(eventData);
        }
    }
}
