using UnityEngine;

/// <summary>
/// Guild base menu
/// </summary>
public abstract class GuildViewBaseMenu : MonoBehaviour
{
    /// <summary>GuildViewParentMenu相互参照用</summary>
    public GuildView GuildViewPopup { protected get; set; }

    /// <summary>Tap operation of change flag</summary>
    public bool IsTabChange { get; protected set; }
    /// <summary>Tap operation error of change flag</summary> 
    public bool IsTabChangeError { get; protected set; }
    /// <summary>Guild View is Close flag</summary>     
    public bool IsClose { get; protected set; }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Every menu starts out flagged closed before the subclass OnAwake runs.
        IsClose = true;
        OnAwake();
    }

    /// <summary>
    /// AwakeTimeOnly 
    /// </summary>
    protected abstract void OnAwake();

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="_obj"></param>
    public abstract void Ininitialize(object _obj);

    /// <summary>
    /// Call when open Tab
    /// </summary>
    public abstract void ChangeOpenTab();

    /// <summary>
    /// Call when close Tab
    /// </summary>
    public abstract void ChangeCloseTab();

    /// <summary>
    /// Getting the text for the tab
    /// </summary>
    /// <returns></returns>
    public abstract string GetTabText();

    /// <summary>
    /// View before opening
    /// </summary>
    public abstract void OnPreShow();
    /// <summary>
    /// View after opening
    /// </summary>
    public abstract void OnPostShow();

    /// <summary>
    /// View before closing
    /// </summary>
    public abstract void OnPreClose();
    /// <summary>
    /// View after closing
    /// </summary>
    public abstract void OnPostClose();
}
