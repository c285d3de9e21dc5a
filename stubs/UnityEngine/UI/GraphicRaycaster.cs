// Stands in for the Unity engine: UnityEngine.UI.GraphicRaycaster; no pointer input reaches it here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
