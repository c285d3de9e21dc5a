/*
 * Scene for user registration. It opens the registration menu by default and builds each screen
 * from a prefab list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserRegistScene : BaseScene
{
	public List<BaseMenu> m_ScreenUserRegistPrefabList = new List<BaseMenu>();

	protected override void OnStart()
	{
	}

	protected override void OnUpdate()
	{
	}

	protected override void OnCustomDestroy()
	{
	}

	public override void SetTopScreen( int screenNo )
	{
		// 0 means no screen was requested, so the registration menu is used.
		if( screenNo == 0 ) screenNo = (int)eScreenId.UserRegistMenu;

		m_CurrentMenu = SetScreen( screenNo );
		m_CurrentMenu.gameObject.SetActive( true );
		m_CurrentMenu.InitializeEnable();
	}
    
	protected override BaseMenu SetScreen( int screenNo )
	{
		// The screen number is split by its digits, and the last two digits pick the prefab. For
		// example, 1205 gives keta2 205, screen 2 and menu 5, so prefab 5 is created and stored
		// under 1205. Dictionary.Add throws if the same number is added twice.
		int keta2  = screenNo % 1000;
		int screen = keta2 / 100;
		int menu   = keta2 % 100;

		BaseMenu baseMenu = CreateScreen( m_ScreenUserRegistPrefabList[menu] );
		m_LoadedMenuDict.Add( screenNo, baseMenu );

		return baseMenu;
	}
}
