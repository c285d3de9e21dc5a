using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// クリック位置がほしいボタン
namespace UnityUI
{
    /// <summary>
    /// Button whose click listeners also get the tap point in this button's local space.
    /// </summary>
    public class PointReceiveButton : TorokkoButton
    {
        public class PointReceiveClickEvent : UnityEvent<Vector3> { }

        Vector3 m_ClickPoint;
        Transform m_CachedTransform;

        PointReceiveClickEvent m_PointReceiveEvent = new PointReceiveClickEvent();

        public PointReceiveClickEvent ClickEventWithPoint { get { return m_PointReceiveEvent; } }

        protected override void Awake()
        {
            base.Awake();
            // Removing before adding keeps a second Awake from registering the listener twice.
            onClick.RemoveListener(ClickEventInvoke);
            onClick.AddListener(ClickEventInvoke);
            m_CachedTransform = transform;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Uses the camera of the press; a screen-space-overlay canvas with no camera gives
            // no camera here, and its world space matches screen space, so the screen point is used.
            Camera pressCamera = eventData.pressEventCamera;
            Vector3 originalPoint = pressCamera != null ? pressCamera.ScreenToWorldPoint(eventData.position) : (Vector3)eventData.position;

            m_ClickPoint = m_CachedTransform.InverseTransformPoint(originalPoint);

            // The base raises onClick, which calls ClickEventInvoke, so the point has to be stored
            // before this call.
            base.OnPointerClick(eventData);
        }

        void ClickEventInvoke()
        {
            ClickEventWithPoint.Invoke(m_ClickPoint);
        }
    }
}
