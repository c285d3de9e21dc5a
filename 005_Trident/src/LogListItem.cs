/// <summary>
/// List row that renders one log entry as "[idx time] text" in the given color.
/// </summary>
public class LogListItem : UnityEngine.MonoBehaviour, ListView.IListItem
{
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Text;

    public void OnInit()
    { }

    public void OnUpdate(int idx, string time, string text, UnityEngine.Color textColor)
    {
        m_Text.text = string.Format("[{0} {1}] {2}", idx, time, text);
        m_Text.color = textColor;
    }
}
