/*
 * Builds and shows a modal alert with up to three buttons. The Builder collects the message,
 * button labels and callbacks. Show creates the prefab instance once and pushes those settings
 * into the AlertDialog. It then calls the base Show to parent and animate the dialog, and finally
 * sizes the message text, switching to scrolling when the text is too tall. Button presses go
 * through SetButton's listener, which locks all buttons, plays a sound and then either dismisses
 * or hands control to the caller's callback. The back key reuses those same listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertDialog : Dialog
{
    public class Builder
    {
        private bool mCancelable = true;

        private string mMessage;

        private string mTitle;

        private bool mNegativeBtnEnable;

        private string mNegativeBtnText;
        private Action<AlertDialog, AlertDialog.eButton> mOnClickNegative;

        private bool mNeutralBtnEnable;

        private string mNeutralBtnText;
        private Action<AlertDialog, AlertDialog.eButton> mOnClickNeutral;

        private bool mPositiveBtnEnable;

        private string mPositiveBtnText;
        private Action<AlertDialog, AlertDialog.eButton> mOnClickPositive;

        /// <summary>
        /// Instance reused across Show calls on the same builder; it is only created on the first
        /// one.
        /// </summary>
        private AlertDialog mAlertDialog;

        private bool mSystemable;

        /// <summary>
        /// Loads the prefab from the given Resources path, or the default alert path when null, and
        /// returns a fresh instance with the tap guard tinted. It neither shows the instance nor
        /// stores it in the builder.
        /// </summary>
        public AlertDialog Create(string _path = null)
        {
            if (_path == null)
                _path = "Common/Popup/AlertDialog";
            AlertDialog dialog = Resources.Load<AlertDialog>(_path);
            AlertDialog alertDialog = UnityEngine.Object.Instantiate(dialog);
            alertDialog.SetTapGuardColor(UtilColor.AlertMaskColor);
            return alertDialog;
        }

        public AlertDialog.Builder SetCancelable(bool cancelable)
        {
            this.mCancelable = cancelable;
            return this;
        }

        public AlertDialog.Builder SetMessage(string message)
        {
            this.mMessage = message;
            return this;
        }

        public AlertDialog.Builder SetNegativeButton(string text, Action<AlertDialog, AlertDialog.eButton> onClick)
        {
            this.mNegativeBtnEnable = true;
            this.mNegativeBtnText = text;
            this.mOnClickNegative = onClick;
            return this;
        }

        public AlertDialog.Builder SetNeutralButton(string text, Action<AlertDialog, AlertDialog.eButton> onClick)
        {
            this.mNeutralBtnEnable = true;
            this.mNeutralBtnText = text;
            this.mOnClickNeutral = onClick;
            return this;
        }

        public AlertDialog.Builder SetPositiveButton(string text, Action<AlertDialog, AlertDialog.eButton> onClick)
        {
            this.mPositiveBtnEnable = true;
            this.mPositiveBtnText = text;
            this.mOnClickPositive = onClick;
            return this;
        }

        public AlertDialog.Builder SetOnCancel()
        {
            return this;
        }

        public AlertDialog.Builder SetOnDismiss()
        {
            return this;
        }

        public AlertDialog.Builder SetView(object view)
        {
            return this;
        }

        public AlertDialog.Builder SetSystemable(bool systemable)
        {
            this.mSystemable = systemable;
            return this;
        }

        /// <summary>
        /// Order matters here. Settings are applied before Dialog.Show, which reads mSystemable to
        /// pick the parent root. Text sizing runs after it, once the dialog sits in its hierarchy.
        /// Buttons whose setters were never called are left as the prefab has them.
        /// </summary>
        public AlertDialog Show(string _path = null)
        {
            if (this.mAlertDialog == null)
            {
                this.mAlertDialog = this.Create(_path);
            }
            this.mAlertDialog.SetTitle(this.mTitle);
            this.mAlertDialog.SetMessage(this.mMessage);
            // With this off, UpdateScaleAnimation pins the scale at 1, so the alert only fades in
            // and out without scaling.
            this.mAlertDialog.SetDismissScalable(false);
            if (this.mNegativeBtnEnable)
            {
                this.mAlertDialog.SetButton(eButton.Negative, this.mNegativeBtnText, this.mOnClickNegative);
            }
            if (this.mNeutralBtnEnable)
            {
                this.mAlertDialog.SetButton(eButton.Neutral, this.mNeutralBtnText, this.mOnClickNeutral);
            }
            if (this.mPositiveBtnEnable)
            {
                this.mAlertDialog.SetButton(eButton.Positive, this.mPositiveBtnText, this.mOnClickPositive);
            }
            this.mAlertDialog.SetSystemable(this.mSystemable);
            this.mAlertDialog.SetCancelable(this.mCancelable);
            this.mAlertDialog.Show();
            RectTransform rectTransform = this.mAlertDialog.m_MessageTxt.rectTransform;
            // Width is clamped to maxTextWidth: with the default, a preferred width of 800 becomes
            // 620, while 400 stays 400. Height follows the text's preferred height.
            rectTransform.sizeDelta = new Vector2(Mathf.Min(this.mAlertDialog.m_MessageTxt.preferredWidth, this.mAlertDialog.maxTextWidth), this.mAlertDialog.m_MessageTxt.preferredHeight);
            // Centres the text horizontally through pivot and x offset, keeping the existing
            // vertical values.
            rectTransform.pivot = new Vector2(0.5f, rectTransform.pivot.y);
            rectTransform.anchoredPosition = new Vector2(0f, rectTransform.anchoredPosition.y);
            // Example with the defaults: text 400 tall plus 10 spacing is 410, above 360, so the
            // area is capped at 360 and scrolls. Text 200 tall gives a fixed minimum height of 210
            // and no scrolling.
            if (this.mAlertDialog.m_MessageTxt.rectTransform.GetHeight() + this.mAlertDialog.spaceHeightSize > this.mAlertDialog.scrollBorderValue)
            {
                this.mAlertDialog.m_LayoutElement.minHeight = this.mAlertDialog.scrollBorderValue;
                // A top pivot and a normalized position of 1 start the overflowing text at its
                // first line.
                rectTransform.pivot = new Vector2(0.5f, 1f);
                this.mAlertDialog.m_ScrollRect.verticalNormalizedPosition = 1f;
                this.mAlertDialog.m_ScrollRect.vertical = true;
            }
            else
            {
                this.mAlertDialog.m_LayoutElement.minHeight = this.mAlertDialog.m_MessageTxt.rectTransform.GetHeight() + this.mAlertDialog.spaceHeightSize;
            }
            return this.mAlertDialog;
        }

        public Builder()
        {
            this.mSystemable = false;
        }
    }
    /// <summary>
    /// Values double as indexes into m_Buttons, so the array must be ordered Negative, Neutral,
    /// Positive.
    /// </summary>
    public enum eButton
    {
        Negative,
        Neutral,
        Positive
    }

    public Text m_MessageTxt;
    public ScrollRect m_ScrollRect;
    public LayoutElement m_LayoutElement;
    [SerializeField]
    private Button[] m_Buttons;

    [SerializeField]
    private GameObject tapGuard;

    [SerializeField]
    private LayoutElement m_ButtonLayoutElement;

    /// <summary>
    /// Height limit for the message area, including spaceHeightSize, before it becomes scrollable.
    /// </summary>
    public float scrollBorderValue = 360f;

    public float spaceHeightSize = 10f;

    public float maxTextWidth = 620f;

    /// <summary>
    /// Activates the chosen button, sets its label and replaces any previous handler. Calling it
    /// again for the same button therefore swaps the callback instead of adding a second one.
    /// </summary>
    public void SetButton(eButton whichButton, string text, Action<AlertDialog, eButton> onClick)
    {
        Button button = this.m_Buttons[(int)whichButton];
        if (!button.gameObject.activeInHierarchy)
        {
            button.gameObject.SetActive(true);
        }
        Text componentInChildren = button.GetComponentInChildren<Text>();
        componentInChildren.text = text;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {
            // Every button is locked before the callback runs to block double taps; a callback that
            // keeps the dialog open must call SetButtonsEnable to unlock them.
            for (int i = 0; i < this.m_Buttons.Length; i++)
            {
                this.m_Buttons[i].interactable = false;
            }
            // With no callback, the button plays the cancel sound and dismisses, whichever button
            // it is.
            if (onClick == null)
            {
                this.PlaySe(eButton.Negative);
                this.Dismiss();
            }
            else
            {
                this.PlaySe(whichButton);
                onClick(this, whichButton);
            }
        });
    }

    public void SetButtonsEnable()
    {
        for (int i = 0; i < this.m_Buttons.Length; i++)
        {
            this.m_Buttons[i].interactable = true;
        }
    }

    public void SetButtonElementDisable(bool disable)
    {
        if (this.m_ButtonLayoutElement != null)
        {
            // A height of 80 shows the button row; 0 collapses it.
            this.m_ButtonLayoutElement.preferredHeight = ((!disable) ? 80 : 0);
        }
    }

    public GameObject GetButtonObject(eButton buttonType)
    {
        return this.m_Buttons[(int)buttonType].gameObject;
    }

    private void PlaySe(eButton whichButton)
    {
        switch (whichButton)
        {
            case eButton.Negative:
                TorokkoSound.PlayCancelSe();
                break;
            case eButton.Neutral:
                TorokkoSound.PlaySelectSe();
                break;
            case eButton.Positive:
                TorokkoSound.PlaySubmitSe();
                break;
        }
    }

    public void SetMessage(string message)
    {
        this.m_MessageTxt.text = message;
    }

    public void SetTapGuardColor(Color color)
    {
        Image component = this.tapGuard.GetComponent<Image>();
        component.color = color;
    }

    /// <summary>
    /// Presses the Negative button, or the Positive one if Negative is hidden, through its normal
    /// listener, so the button lock and sound still apply. Neutral is never used. Nothing happens
    /// if neither button is active or the dialog is not cancelable.
    /// </summary>
    public override void BackKeyPressed()
    {
        if (!this.Cancelable)
        {
            return;
        }
        Button button = this.m_Buttons[0];
        if (button.gameObject.activeInHierarchy)
        {
            button.onClick.Invoke();
        }
        else
        {
            button = this.m_Buttons[2];
            if (button.gameObject.activeInHierarchy)
            {
                button.onClick.Invoke();
            }
        }
    }

    public void SetMessageAlignment(TextAnchor alignment)
    {
        if (this.m_MessageTxt != null)
        {
            this.m_MessageTxt.alignment = alignment;
        }
    }
}
