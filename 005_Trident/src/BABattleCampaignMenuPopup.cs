using UnityEngine;
using UnityEngine.UI;
using System;

public class BABattleCampaignMenuPopup : BasePopupView
{
	[Header("----- BABattleCampaignMenuPopup -----------------")]
	[SerializeField] BaseBattleFrontSubMenu m_BattleFrontMenuList;
	[SerializeField] protected GameObject m_ObjHelpButton;
	[SerializeField] protected GameObject m_objIndicator;
	#region member

	private Action m_Callback;

	#endregion

	#region UnityEvent
	private void Awake()
	{

	}
	#endregion

	/// <summary>
	/// ポップアップの初期化
	/// </summary>
	public void Init(Action _callback)
	{
		// The callback passed to Init is kept and run once the character transition's fade has
		// opened; only the character transition callback reaches the submenu.
		m_Callback = _callback;
		BABattleCampaignMenu.CharaSelectTransition callback = new BABattleCampaignMenu.CharaSelectTransition(OnCharacterTransitionCallback);
		m_BattleFrontMenuList.Initialize(new BattleFrontTopMenu(), callback);
	}

	private void OnCharacterTransitionCallback()
	{
		// Flags the next scene to open the dungeon info pop-up after the fade.
		SceneControlManager.Instance.SetTransferData("DUNGEON_INFO_POP", true);
		MenuManager.OpenFadeView(()=>
		{
			// The tap guard is closed only once the fade view has opened.
			MenuManager.CloseTapGuard();
			if (m_Callback != null) m_Callback();
		});
	}

	#region Touch
	public void OnTouchClose()
	{
		Dismiss();
	}
	#endregion
}
