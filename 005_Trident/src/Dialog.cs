/*
 * Animated base for dialogs. Show adds a CanvasGroup and parents the dialog under the system or
 * popup root. It then tweens a value from 0 to 1 that scales and fades m_Dialog, and calls the
 * show listener when done. Dismiss and Cancel tween the value back to 0, then call their own
 * listener and destroy the object at once. iTween reaches the update and completion handlers by
 * method name, so they must keep their names even though they are private.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class Dialog : MonoBehaviour
{
	[SerializeField]
	protected Text m_TitleTxt;

	[SerializeField]
	protected Transform m_Dialog;

	private Action<Dialog> mOnCancelListener;

	private Action<Dialog> mOnDismissListener;

	private Action<Dialog> mOnKeyListener;

	private Action<Dialog> mOnShowListener;

	/// <summary>
	/// Read by Show to choose RootSystem and the System layer instead of RootPopup and the Popup
	/// layer.
	/// </summary>
	public bool mSystemable;

	private static readonly float OPEN_DURATION = 0.15f;

	private static readonly float CLOSE_DURATION = 0.15f;

	private static readonly float MIN_RANGE = 0f;

	private static readonly float MAX_RANGE = 1f;

	private static readonly float INIT_SCALE = 0.6f;

	private static readonly float MAX_SCALE = 1f;

	private static readonly float INIT_ALPHA = 0f;

	private static readonly float MAX_ALPHA = 1f;

	/// <summary>
	/// Created in Show and used by every tween update, so Show must run before Dismiss or Cancel.
	/// </summary>
	private CanvasGroup mCanvasGroup;

	private bool mCancelable = true;

	public int mBaseIndex = 10;

	private bool mDismissScalable = true;

	private bool mShowAnimationEnable = true;

	protected bool Cancelable
	{
		get
		{
			return this.mCancelable;
		}
		set
		{
			this.mCancelable = value;
		}
	}

	public virtual float OpeningDuration
	{
		get
		{
			return Dialog.OPEN_DURATION;
		}
	}

	public virtual float ClosingDuration
	{
		get
		{
			return Dialog.CLOSE_DURATION;
		}
	}

	public virtual iTween.EaseType OpeningEaseType
	{
		get
		{
			return iTween.EaseType.linear;
		}
	}

	public virtual iTween.EaseType CloseEaseType
	{
		get
		{
			return iTween.EaseType.linear;
		}
	}

	/// <summary>
	/// Same tween as Dismiss, but it ends in CompleteCancelAnimation, so the cancel listener fires
	/// instead of the dismiss one.
	/// </summary>
	public void Cancel()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("from", Dialog.MAX_RANGE);
		hashtable.Add("to", Dialog.MIN_RANGE);
		hashtable.Add("time", this.ClosingDuration);
		hashtable.Add("onupdate", "UpdateDismissAnimation");
		hashtable.Add("onupdatetarget", base.gameObject);
		hashtable.Add("oncomplete", "CompleteCancelAnimation");
		hashtable.Add("oncompletetarget", base.gameObject);
		hashtable.Add("easetype", this.CloseEaseType);
		iTween.ValueTo(this.m_Dialog.gameObject, hashtable);
	}

	private void CompleteCancelAnimation()
	{
		if (this.mOnCancelListener != null)
		{
			this.mOnCancelListener(this);
		}
		// DestroyImmediate removes the object in the same frame, after the listener has run.
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	public Dialog Create()
	{
		return null;
	}

	public virtual void Dismiss()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("from", Dialog.MAX_RANGE);
		hashtable.Add("to", Dialog.MIN_RANGE);
		hashtable.Add("time", this.ClosingDuration);
		hashtable.Add("onupdate", "UpdateDismissAnimation");
		hashtable.Add("onupdatetarget", base.gameObject);
		hashtable.Add("oncomplete", "CompleteDismissAnimation");
		hashtable.Add("oncompletetarget", base.gameObject);
		hashtable.Add("easetype", this.CloseEaseType);
		iTween.ValueTo(this.m_Dialog.gameObject, hashtable);
	}

	private void UpdateDismissAnimation(float value)
	{
		this.UpdateScaleAnimation(value);
		this.OnDismissingAnimation(value);
	}

	protected virtual void OnDismissingAnimation(float value)
	{
	}

	/// <summary>
	/// Maps the tween value to scale 0.6 to 1 and alpha 0 to 1; a value of 0.5 gives scale 0.8 and
	/// alpha 0.5. With dismiss scaling off, the scale stays 1 during both opening and closing, and
	/// only the alpha changes.
	/// </summary>
	private void UpdateScaleAnimation(float value)
	{
		float scaleRange = Dialog.MAX_SCALE - Dialog.INIT_SCALE;
		float scale = Dialog.INIT_SCALE + scaleRange * value;
		if (!this.mDismissScalable)
		{
			scale = 1f;
		}
		this.m_Dialog.SetScale(scale);
		float alpha = Dialog.INIT_ALPHA;
		alpha = value;
		if (alpha > Dialog.MAX_ALPHA)
		{
			alpha = Dialog.MAX_ALPHA;
		}
		if (this.mCanvasGroup.alpha != alpha)
		{
			this.mCanvasGroup.alpha = alpha;
		}
	}

	private void CompleteDismissAnimation()
	{
		if (this.mOnDismissListener != null)
		{
			this.mOnDismissListener(this);
		}
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Skips the animation: calls the dismiss listener and destroys the object immediately.
	/// </summary>
	public virtual void Hide()
	{
		this.CompleteDismissAnimation();
	}

	public bool IsShowing()
	{
		return this.m_Dialog.gameObject.activeInHierarchy;
	}

	public void OnBackPressed()
	{
	}

	public void SetCancelable(bool cancelable)
	{
		this.mCancelable = cancelable;
	}

	public void SetOnCancelListener(Action<Dialog> onCancelListener)
	{
		this.mOnCancelListener = onCancelListener;
	}

	public virtual void SetOnDismissListener(Action<Dialog> onDismissListener)
	{
		this.mOnDismissListener = onDismissListener;
	}

	public void SetOnKeyListener(Action<Dialog> onKeyListener)
	{
		this.mOnKeyListener = onKeyListener;
	}

	public virtual void SetOnShowListener(Action<Dialog> onShowListener)
	{
		this.mOnShowListener = onShowListener;
	}

	public void SetTitle(string title)
	{
		this.m_TitleTxt.text = title;
	}

	public void SetSystemable(bool systemable)
	{
		this.mSystemable = systemable;
	}

	public void SetDismissScalable(bool dismissScalable)
	{
		this.mDismissScalable = dismissScalable;
	}

	/// <summary>
	/// Turns dismiss scaling off whatever the argument. With the animation off, Show calls
	/// CompleteShowAnimation directly and the dialog appears at the CanvasGroup's default full
	/// alpha.
	/// </summary>
	public void SetShowAnimationEnable(bool showAnimationEnable)
	{
		this.mDismissScalable = false;
		this.mShowAnimationEnable = showAnimationEnable;
	}

	public virtual void Show()
	{
		this.mCanvasGroup = base.gameObject.AddComponent<CanvasGroup>();
		RectTransform rectTransform = base.transform.GetRectTransform();
		Transform parent = null;
		if (this.mSystemable)
		{
			parent = MenuManager.RootSystem;
			rectTransform.SetLayer("System");
		}
		else
		{
			parent = MenuManager.RootPopup;
			rectTransform.SetLayer("Popup");
		}
		// Passing false keeps the dialog's local layout relative to its new root instead of its
		// world position.
		rectTransform.SetParent(parent, false);
		if (this.mShowAnimationEnable)
		{
			// Start from the tween's value-0 state: scale 0.6 and alpha 0.
			this.m_Dialog.SetScale(Dialog.INIT_SCALE);
			this.mCanvasGroup.alpha = Dialog.INIT_ALPHA;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("from", Dialog.MIN_RANGE);
			hashtable.Add("to", Dialog.MAX_RANGE);
			hashtable.Add("time", this.OpeningDuration);
			hashtable.Add("onupdate", "UpdateScaleAnimation");
			hashtable.Add("onupdatetarget", base.gameObject);
			hashtable.Add("oncomplete", "CompleteShowAnimation");
			hashtable.Add("oncompletetarget", base.gameObject);
			hashtable.Add("easetype", this.OpeningEaseType);
			iTween.ValueTo(this.m_Dialog.gameObject, hashtable);
		}
		else
		{
			this.CompleteShowAnimation();
		}
	}

	private void CompleteShowAnimation()
	{
		if (this.mOnShowListener != null)
		{
			this.mOnShowListener(this);
		}
	}

	/// <summary>
	/// The back key closes the dialog only when it is cancelable; AlertDialog overrides this to
	/// press one of its buttons instead.
	/// </summary>
	public virtual void BackKeyPressed()
	{
		if (!this.Cancelable)
		{
			return;
		}
		this.OnClickClose();
	}

	public virtual void OnClickClose()
	{
		this.Dismiss();
	}

	public void SetLastSiblingIndex()
	{
		this.mBaseIndex = 1000;
	}
}
