/*
 * Drives the bar scene: on start it sets background 2 and the pub music, and it opens menus by
 * turning a screen number into an index into menuPrefabList. Each created menu is stored in
 * m_LoadedMenuDict under its full screen number.
 */
using UnityEngine;

public class BarScene : BaseScene
{
    [SerializeField]
    private BarController m_3DBarController;



    public BaseMenu[] menuPrefabList = new BaseMenu[0];



    protected override void OnStart()
    {
        MenuManager.SetBackground(2u, true);
        TorokkoSound.PlayBgm(eBgmType.Pub);
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnCustomDestroy()
    {
    }

    public override void SetTopScreen(int screenNo)
    {
        // A screen number of 0 falls back to the bar menu.
        if (screenNo == 0) { screenNo = (int)eScreenId.BarMenu; }
        m_CurrentMenu = this.SetScreen(screenNo);
        m_CurrentMenu.gameObject.SetActive(true);
        this.m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen(int screenNo)
    {
        // Only the last two digits pick the prefab: 1203 gives 203, then 3. tailNum must therefore
        // be below menuPrefabList.Length.
        int baseScreenNo = screenNo % 1000;
        int tailNum = baseScreenNo % 100;
        BaseMenu baseMenu = base.CreateScreen(this.menuPrefabList[tailNum]);
        this.m_LoadedMenuDict.Add(screenNo, baseMenu);
        return baseMenu;
    }

    public BarController GetBarController()
    {
        return this.m_3DBarController;
    }
}
