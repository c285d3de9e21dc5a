// Stands in for the Unity engine: UnityEngine.UI.MaskableGraphic.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
