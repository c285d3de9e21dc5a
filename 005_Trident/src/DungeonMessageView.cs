/*
 * Popup that shows one message and can only be closed after it has fully appeared. OnPreShow
 * disables cancel and hides the tap-to-next hint, and OnPostShow allows closing and shows the
 * hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonMessageView : BasePopupView 
{
	[SerializeField] private Text m_txtMessage = null;
	[SerializeField] private GameObject m_TapToNextTextObject = null;

	private bool m_IsClosePopup = false;

	public void Initialize(string message) 
	{
		this.m_txtMessage.text = message;
	}

	public override void OnClickClose()
	{
		// Taps that arrive before OnPostShow are ignored.
		if (this.m_IsClosePopup) {
			base.OnClickClose();
		}
	}

	public override void OnPreShow()
	{
		SetCancelable(false);
		this.m_IsClosePopup = false;
		this.m_TapToNextTextObject.SetActive( false );
	}

	public override void OnPostShow()
	{
		this.m_IsClosePopup = true;
		this.m_TapToNextTextObject.SetActive( true );
	}

	public override void OnPreClose()
	{

	}

	public override void OnPostClose()
	{

	}
}
