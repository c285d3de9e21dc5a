// Stands in for the Unity engine: UnityEngine.UI.CanvasScaler.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
