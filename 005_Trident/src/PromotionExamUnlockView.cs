/*
 * Popup that shows one message as its heading. Cancel is disabled while it appears, and the
 * tap-to-next hint is shown only after the show animation has finished. Closing uses the base
 * behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class PromotionExamUnlockView : BasePopupView
{
    [SerializeField] private Text m_txtTopText = null;
    [SerializeField] private GameObject m_TapToNextTextObject = null;
    public void Initialize(string message)
    {
        this.m_txtTopText.text = message;
    }
    public override void OnClickClose()
    {
        base.OnClickClose();
    }
    public override void OnPreShow()
    {
        SetCancelable(false);
        this.m_TapToNextTextObject.SetActive(false);
    }
    public override void OnPostShow()
    {
        this.m_TapToNextTextObject.SetActive(true);
    }
    public override void OnPreClose()
    {
    }
    public override void OnPostClose()
    {
    }
}
