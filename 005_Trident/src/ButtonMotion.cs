/*
 * Plays a push animation on pointer down and a pop animation on release, through an
 * AnimationController over the object's legacy Animation component. Initialize builds both
 * AnimationData entries, keyed by eAnimation cast to int, and must run before any pointer event.
 * Start runs it with the inspector names when m_UseInspector is set; otherwise a caller must run
 * it. Leaving the object while pressed counts as a release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

//アニメーションを持っているpopup boubleで発火　名前は一致する必要がある
[RequireComponent(typeof(Animation))]
public class ButtonMotion : MonoBehaviour, IPointerDownHandler, IPointerUpHandler , IPointerEnterHandler, IPointerExitHandler
{
    private enum eAnimation
    {
        Pop, Push,
    }

    public static readonly string DEFAULT_PUSH_NAME = "push";
    public static readonly string DEFAULT_POP_NAME = "pop";

    [SerializeField]
    private bool m_UseInspector;
    [SerializeField]
    private string m_PushAnimationName = ButtonMotion.DEFAULT_PUSH_NAME;
    [SerializeField]
    private string m_PopAnimationName = ButtonMotion.DEFAULT_POP_NAME;


    private AnimationController m_AnimController;
    private Dictionary<int, AnimationData> m_AnimationList = new Dictionary<int, AnimationData>();
    private bool m_IsPressed;

    void Start()
    {
        if( this.m_UseInspector )
        {
            this.Initialize( m_PushAnimationName, m_PopAnimationName );
        }
    }

    public void Initialize( string pushName, string popName )
    {
        m_PushAnimationName = pushName;
        m_PopAnimationName = popName;

        // Clearing first lets Initialize be called again with new names.
        m_AnimationList.Clear();

        // ClampForever holds each clip on its last frame after it ends, so the pressed pose stays
        // until pop plays.
        AnimationData pop  = new AnimationData( popName, WrapMode.ClampForever );
        AnimationData push = new AnimationData( pushName, WrapMode.ClampForever );
        m_AnimationList[ (int)eAnimation.Pop  ] = pop;
        m_AnimationList[ (int)eAnimation.Push ] = push;

        var anim = this.GetComponent<Animation>();
        // Clips never start on their own, only through PlayNow.
        anim.playAutomatically = false;

        m_AnimController = new AnimationController( anim, pop, new Dictionary<string, AnimationController.ePermission>(), AnimationController.ePermission.Any );
    }

    public void PlayPop()
    {
        m_AnimController.PlayNow( m_AnimationList[ (int)eAnimation.Pop ] );
    }

    public void PlayPush()
    {
        m_AnimController.PlayNow( m_AnimationList[ (int)eAnimation.Push ] );
    }

    public void Initialize()
    {
        this.Initialize( ButtonMotion.DEFAULT_PUSH_NAME, ButtonMotion.DEFAULT_POP_NAME );
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // m_IsPressed makes pop play once per press, even when both an exit and an up event
        // arrive.
        if (m_IsPressed)
        {
            m_IsPressed = false;
            this.PlayPop();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsPressed = true;
        this.PlayPush();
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
