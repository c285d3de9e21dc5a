/*
 * Battle scene that builds its menus from prefabs in menuPrefabList; its lifecycle hooks do
 * nothing.
 */
using System.Collections.Generic;

public class BattleScene : BaseScene
{
	public List<BaseMenu> menuPrefabList = new List<BaseMenu>();

	#region BaseSceneの関数をオーバーライド
	protected override void OnStart()
	{
	}

	protected override void OnUpdate()
	{
	}
	
	protected override void OnCustomDestroy()
	{
	}
	#endregion

	public override void SetTopScreen(int screenNo)
	{
		// Screen number 0 stands for the default BattleMenu screen.
		if (screenNo == 0)
		{
			screenNo = (int)eScreenId.BattleMenu;
		}

		m_CurrentMenu = SetScreen(screenNo);

		m_CurrentMenu.gameObject.SetActive(true);
		m_CurrentMenu.InitializeEnable();

		//画面移動時、パディングが崩れるので、再度補正を掛ける
		var rectTransform = m_CurrentMenu.GetComponent<UnityEngine.RectTransform>();
		// Zero offsets make the menu fill its anchor area again after the move.
		rectTransform.offsetMax = UnityEngine.Vector2.zero;
		rectTransform.offsetMin = UnityEngine.Vector2.zero;
	}

	protected override BaseMenu SetScreen(int screenNo)
	{
		// Example: screenNo 1203 gives nowMenu 203 and type 3, so menuPrefabList[3] is used.
		int nowMenu = screenNo % 1000;
		int type = nowMenu % 100;

		BaseMenu targetMenu = CreateScreen(menuPrefabList[type]);
		// Dictionary.Add throws if the same screen number is loaded twice.
		m_LoadedMenuDict.Add(screenNo, targetMenu);

		return targetMenu;
	}
}
