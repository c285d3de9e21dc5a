/*
 * Extends a button so that holding a press for more than 0.4 seconds raises long-tap events and
 * suppresses the ordinary click and submit. OnPointerDown clears earlier state through Halt and
 * starts timing. Update adds the frame time while the press lasts and, once past the threshold,
 * fires onLongTapDown once and then onLongTap every frame. OnPointerUp stops timing, fires
 * onLongTapUp only if the threshold was crossed, and starts a coroutine that restores the visual
 * state after the color fade. m_IsLongTap stays set after release so the click and submit that
 * follow are skipped, until the next press calls Halt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LongTapButton : TorokkoButton, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Data saved under the name onLongTapDown still loads into this field, and the same holds for
    /// the other two events below.
    /// </summary>
    [FormerlySerializedAs("onLongTapDown")]
    [SerializeField]
    private UnityEvent m_OnLongTapDown = new UnityEvent();

    /// <summary>
    /// Invoked on every frame that the press continues past the threshold, not just once.
    /// </summary>
    [FormerlySerializedAs("onLongTap")]
    [SerializeField]
    private UnityEvent m_OnLongTap = new UnityEvent();

    /// <summary>
    /// Invoked on release only when the hold had crossed the threshold.
    /// </summary>
    [FormerlySerializedAs("onLongTapUp")]
    [SerializeField]
    private UnityEvent m_OnLongTapUp = new UnityEvent();

    //ボタンが押されてからの経過時間を格納し、長押しを計測するのに使用する
    private float m_fNextTime = 0f;

    //長押し発火フラグ
    private bool m_DownInvoked = false;

    /// <summary>
    /// True from a press on an interactable button until the pointer is released or Halt runs;
    /// Update times the hold only while it is set.
    /// </summary>
    private bool m_IsPress = false;
    private bool m_IsDrag = false;
    /// <summary>
    /// Set once the held time exceeds CONST_INTERVAL and left set after release, so OnPointerClick
    /// and OnSubmit skip the click; only Halt clears it.
    /// </summary>
    private bool m_IsLongTap = false;

    //長押し発動するまでの時間
    private const float CONST_INTERVAL = 0.4f;

    // Events
    public UnityEvent onLongTapDown
    {
        get { return m_OnLongTapDown; }
        set { m_OnLongTapDown = value; }
    }

    public UnityEvent onLongTap
    {
        get { return m_OnLongTap; }
        set { m_OnLongTap = value; }
    }

    public UnityEvent onLongTapUp
    {
        get { return m_OnLongTapUp; }
        set { m_OnLongTapUp = value; }
    }

    public bool IsLongTap
    {
        get { return m_IsLongTap; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // Starting from Halt means no press is in progress before the first pointer event.
        Halt();
    }

    private void Update()
    {
        if (m_IsPress)
        {
            // This is scaled time, so the threshold counts game time, while the release coroutine
            // waits in unscaled time.
            m_fNextTime += Time.deltaTime;

            if (!m_IsDrag)
            {
                //長押し判定
                if (CONST_INTERVAL < m_fNextTime)
                {
                    // Set before the active and interactable check, so the click is still
                    // suppressed even when no long-tap events can fire.
                    m_IsLongTap = true;

                    if (this.IsActive() && this.IsInteractable())
                    {
                        // m_DownInvoked limits onLongTapDown to one call per press; at 60 fps it
                        // fires on about the 25th frame of the hold, and onLongTap fires on that
                        // frame and every frame after it.
                        if (!m_DownInvoked)
                        {
                            m_DownInvoked = true;
                            if (m_OnLongTapDown != null)
                            {
                                m_OnLongTapDown.Invoke();
                            }
                        }

                        if (m_OnLongTap != null)
                        {
                            m_OnLongTap.Invoke();
                        }
                    }
                }
            }
        }
    }

    public void Halt()
    {
        m_IsPress = false;
        m_fNextTime = 0f;
        m_IsLongTap = false;
        m_IsDrag = false;
        m_DownInvoked = false;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Halt runs first so the flags from an earlier hold are gone; a press on a
        // non-interactable button then leaves m_IsPress false, and no timing starts.
        Halt();

        if (!interactable) return;

        m_IsPress = true;

        // Applies the pressed look directly; false asks for a normal transition rather than an
        // instant one.
        DoStateTransition(SelectionState.Pressed, false);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        // Timing stops even when the button isn't interactable; m_IsLongTap is kept so the click
        // check that follows still sees the finished hold.
        m_IsPress = false;

        if (!interactable) return;

        if (m_IsLongTap && m_OnLongTapUp != null)
        {
            m_OnLongTapUp.Invoke();
        }

        // The pressed look set in OnPointerDown is replaced only after the fade delay in the
        // coroutine.
        StartCoroutine(OnLongButtonFinishSubmit());
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }

    // 長押し中はクリックイベントを呼ばない
    public override void OnPointerClick(PointerEventData eventData)
    {
        // m_IsLongTap is still true here after a hold, because OnPointerUp does not clear it.
        if (!m_IsLongTap)
        {
            base.OnPointerClick(eventData);
        }
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        // Keyboard or controller submit is skipped on the same flag, which stays true until the
        // next press.
        if (!m_IsLongTap)
        {
            base.OnSubmit(eventData);
        }
    }

    /// <summary>
    /// Waits colors.fadeDuration in unscaled time, then applies the current selection state or
    /// Disabled. With a duration of 0 the loop is skipped and the state is applied at once, inside
    /// the StartCoroutine call.
    /// </summary>
    private IEnumerator OnLongButtonFinishSubmit()
    {
        var fadeTime = colors.fadeDuration;
        var elapsedTime = 0f;
        while (elapsedTime < fadeTime)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        if (interactable)
        {
            DoStateTransition(currentSelectionState, false);
        }
        else
        {
            DoStateTransition(SelectionState.Disabled, false);
        }
    }
}
