/*
 * Opens with the download menu when no screen is requested, and builds each screen from a prefab
 * list indexed by part of the screen number.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownloadScene : BaseScene
{
    public List<BaseMenu> m_ScreenUserRegistPrefabList = new List<BaseMenu>();

    protected override void OnStart() { }

    protected override void OnUpdate() { }

    protected override void OnCustomDestroy() { }

    public override void SetTopScreen(int screenNo)
    {
        if (screenNo == 0)
        {
            // Screen number 0 means the default, the download menu.
            screenNo = (int)eScreenId.DownloadMenu;
        }

        m_CurrentMenu = SetScreen(screenNo);
        m_CurrentMenu.gameObject.SetActive(true);
        m_CurrentMenu.InitializeEnable();

        SingletonMonoBehaviour<MenuManager>.Instance.DestroyChatMenu();
    }
    
    protected override BaseMenu SetScreen(int screenNo)
    {
        // Only the last two digits choose the prefab: 1203 gives index 203 and r = 3, so element 3
        // is created and stored under 1203.
        int index = screenNo % 1000;
        int q = index / 100;
        int r = index % 100;

        BaseMenu menu = CreateScreen(m_ScreenUserRegistPrefabList[r]);

        m_LoadedMenuDict.Add(screenNo, menu);

        return menu;
    }
}
