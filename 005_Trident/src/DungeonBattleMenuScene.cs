/*
 * Creates the menu for a screen number from a prefab list, treating screen 0 as 3000, and records
 * the menu under its number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダンジョンバトル画面.
/// </summary>
public class DungeonBattleMenuScene : BaseScene
{
    public List<BaseMenu> m_ScreenPrefabList = new List<BaseMenu>();

    protected override void OnCustomDestroy()
    {
    }

    protected override void OnStart()
    {
    }

    protected override void OnUpdate()
    {
    }

    public override void SetTopScreen(int screenNo)
    {
        if (screenNo == 0)
        {
            screenNo = 3000;
        }
        m_CurrentMenu = SetScreen(screenNo);
        m_CurrentMenu.gameObject.SetActive(true);
        m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen(int screenNo)
    {
        // For example, 3105 becomes 105 here and 5 below, while 3000 becomes 0 and 0.
        int screenIdx = screenNo % 1000;          //画面番号を1000未満に抑え込む。

        int menuIdx = screenIdx % 100;        //画面を100で割ってメニューを判定する

        BaseMenu baseMenu = this.CreateScreen(this.m_ScreenPrefabList[menuIdx]);

        // Dictionary.Add throws if that screen number was already added.
        m_LoadedMenuDict.Add(screenNo, baseMenu);

        return baseMenu;
    }
}
