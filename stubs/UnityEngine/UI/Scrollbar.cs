// Stands in for the Unity engine: UnityEngine.UI.Scrollbar.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
    }
}
