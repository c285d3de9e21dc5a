// Stands in for the Unity engine: UnityEngine.EventSystems.EventSystem; no input reaches it here, it holds the drag threshold.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        protected override void OnEnable() { current = this; }

        protected override void OnDisable() { if (current == this) current = null; }
    }
}
