/*
 * Popup that fills its title and body from two fixed text keys when Initialize is called; all four
 * show and close hooks are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaAboutPickupUpdatePopup : BasePopupView {

	[Header("----- GachaAboutPickupUpdatePopup -----------------")]
	[SerializeField] private Text m_GachaAboutPickupUpdateTitleText;
	[SerializeField] private Text m_GachaAboutPickupUpdateBodyText;

	public override void OnPreShow(){

	}

	public override void OnPostShow(){

	}

	public override void OnPreClose(){

	}

	public override void OnPostClose(){

	}

	public void Initialize(){

		this.m_GachaAboutPickupUpdateTitleText.text = TextGetter.Get("Bar_AboutPickupUpdate_Title");
		this.m_GachaAboutPickupUpdateBodyText.text = TextGetter.Get("Bar_AboutPickupUpdate_Body");
	}

}
