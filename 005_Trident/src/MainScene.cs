/*
 * Scene that starts background 1 and the town BGM, then builds each screen from a prefab list
 * indexed by the screen number's last two digits, storing the built menu under the full number and
 * activating it as the current top screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainScene : BaseScene
{
	public List<BaseMenu> m_ScreenUserRegistPrefabList = new List<BaseMenu>();

	protected override void OnStart()
	{
		MenuManager.SetBackground(1, true);
		TorokkoSound.PlayBgm(eBgmType.Town);
	}

	// 更新
	protected override void OnUpdate()
	{

	}

	protected override void OnCustomDestroy()
	{

	}

	/// <summary>
	/// 番号に設定されている画面を生成する
	/// </summary>
	public override void SetTopScreen( int screenNo )
	{
		// A screen number of zero falls back to the main menu.
		if( screenNo == 0 ) screenNo = (int)eScreenId.MainMenu;
		m_CurrentMenu = SetScreen( screenNo );
		m_CurrentMenu.gameObject.SetActive( true );

		m_CurrentMenu.InitializeEnable();
	}

	/// <summary>
	/// 画面生成
	/// </summary>
	/// <param name="screenNo"></param>
	/// <returns></returns>
	protected override BaseMenu SetScreen( int screenNo )
	{
		// 指定の階層を取得
		int retDepth = screenNo % 1000;
		// For example, screen number 1203 gives 203, then index 3 into the prefab list.
		int ScreenNo = retDepth % 100;
		BaseMenu retMenu = CreateScreen( m_ScreenUserRegistPrefabList[ ScreenNo ] );
		m_LoadedMenuDict.Add( screenNo, retMenu );
		return retMenu;
	}
}
