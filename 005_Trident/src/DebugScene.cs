/// <summary>
/// Debug scene whose menus are created from a prefab list indexed by screen number.
/// </summary>
public class DebugScene : BaseScene
{
    public System.Collections.Generic.List<BaseMenu> m_ScreenDebugPrefabList = new System.Collections.Generic.List<BaseMenu>();
    //=========================================================================
    // Methods

    protected override void OnStart()
    {}
    protected override void OnUpdate()
    {}
    protected override void OnCustomDestroy()
    {}

    public override void SetTopScreen(int screenNo)
    {
        // Screen number 0 means no explicit choice and falls back to DebugMenu.
        if (screenNo == 0)
        {
            screenNo = (int)eScreenId.DebugMenu;
        }
        m_CurrentMenu = SetScreen(screenNo);
        m_CurrentMenu.gameObject.SetActive(true);
        m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen(int screenNo)
    {
        // Screen numbers are one-based against the prefab list: screen 1 uses element 0, so the
        // list order must follow the eScreenId values.
        int screenDebugIndex = screenNo - 1;
        
        var _Prefab = m_ScreenDebugPrefabList[screenDebugIndex ];
        var instance = CreateScreen(_Prefab);
        m_LoadedMenuDict.Add(screenNo, instance);
        return instance;
    }
}
