// Stands in for the Unity engine: UnityEngine.UI.HorizontalLayoutGroup.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
