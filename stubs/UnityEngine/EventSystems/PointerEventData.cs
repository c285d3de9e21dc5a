// Stands in for the Unity engine: UnityEngine.EventSystems.PointerEventData: the pointer's screen position, the press raycast and camera.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}
