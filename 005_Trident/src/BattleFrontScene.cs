/*
 * Sets the battle-front background and BGM when the scene starts, then builds menus from prefabs
 * chosen by screen number. SetTopScreen makes and activates the top menu, and SetScreen records
 * each menu it builds in m_LoadedMenuDict under the full screen number.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleFrontScene : BaseScene
{
    public List<BaseMenu> m_ScreenPrefabList = new List<BaseMenu>();

	#region GameMethods

	protected override void OnStart()
	{
        // 背景セット
        MenuManager.SetBackground(4u, true);
		// BGM
		TorokkoSound.PlayBgm(eBgmType.BattleFront);
	}

	protected override void OnUpdate()
	{
	}

	protected override void OnCustomDestroy()
	{
	}

	#endregion

	#region public method

	/// <summary>
	/// IDの指定されたメニューをシーン内に作成し、それを通常メニューとして設定します
	/// </summary>
	/// <param name="screenNo"></param>
    public override void SetTopScreen(int screenNo)
    {
        // Screen number 0 falls back to 3000, which SetScreen turns into prefab index 0.
        if (screenNo == 0)
        {
            screenNo = 3000;
        }
        // 生成
        m_CurrentMenu = SetScreen(screenNo);
        // The new menu is activated before InitializeEnable runs on it.
        m_CurrentMenu.gameObject.SetActive(true);
        m_CurrentMenu.InitializeEnable();
    }

    protected override BaseMenu SetScreen(int screenNo)
    {
        // 画面指定取得
        int screen_no = screenNo % 1000;   // 0-999
        int screen_type = screen_no / 100;        // 0:Menu, 1:Part
        int type_number = screen_no % 100;        // 0-99:type

        // 生成
        BaseMenu screen = CreateScreen(m_ScreenPrefabList[type_number]);

        m_LoadedMenuDict.Add(screenNo, screen);

        return screen;
    }
    #endregion
}
