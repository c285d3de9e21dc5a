/*
 * A dialog that hosts one BasePopupView as its content and forwards the dialog lifecycle to it.
 * The pre-show and pre-close hooks run before the base call, and the post-show and post-close
 * hooks run inside wrapped listeners. The screen mask is turned on when showing or dismissing
 * starts. It is turned off again only in those wrapped listeners, so a listener must be set
 * through SetOnShowListener or SetOnDismissListener for the mask to be cleared. Every forward is
 * skipped while no content is set.
 */
using UnityEngine;
using System;

/// <summary>
/// ポップアップ
/// </summary>
public class Popup : Dialog
{
	//閉じるアニメーションの時間
	private const float CLOSING_DURATION = 0.1f;

	[SerializeField]
	private GameObject tapGuard;

	private Action<object> mOnClose;
	private BasePopupView mContentView;

	public void SetContentView<T>(T contentView) where T : BasePopupView
	{
		this.mContentView = contentView;
		// Passing false keeps the content's local layout when it is reparented. m_Dialog is then
		// pointed at the content's transform.
		mContentView.transform.SetParent(transform, false);
		mContentView.SetParent(this);
		m_Dialog = mContentView.transform;
	}

	public T GetContentView<T>() where T : BasePopupView
	{
		// Returns null when no content is set or when the content is not of type T.
		return mContentView as T;
	}
	public BasePopupView GetBasePopupView( )
	{
		return mContentView;
	}

	public override void Show()
	{
		MenuManager.Instance.SetScreenMaskEnable(true);
		if (mContentView != null)
		{
			mContentView.OnPreShow();
		}

		base.Show();
	}

	public override void Dismiss()
	{
		MenuManager.Instance.SetScreenMaskEnable(true);
		if (mContentView != null)
		{
			mContentView.OnPreClose();
		}

		base.Dismiss();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void SetOnShowListener(Action<Dialog> onShowListener)
	{
		// Wraps the caller's listener so the mask is lifted and the content is notified first. A
		// null listener still gets this wrapping.
		base.SetOnShowListener(d =>
		{
			MenuManager.Instance.SetScreenMaskEnable(false);
			if (mContentView != null)
			{
				mContentView.OnPostShow();
			}

			if (onShowListener != null)
			{
				onShowListener(d);
			}
		});
	}

	public override void SetOnDismissListener(Action<Dialog> onDismissListener)
	{
		base.SetOnDismissListener((d) =>
		{
			MenuManager.Instance.SetScreenMaskEnable(false);
			if (mContentView != null)
			{
				mContentView.OnPostClose();
			}

			if (onDismissListener != null)
			{
				onDismissListener(d);
			}
		});
	}

	public override float ClosingDuration
	{
		get { return CLOSING_DURATION; }
	}

	protected override void OnDismissingAnimation(float value)
	{
		if (mContentView != null)
		{
			mContentView.OnDismissingAnimation(value);
		}
	}

	public override void OnClickClose()
	{
		if (mContentView != null)
		{
			mContentView.OnClickClose();
		}
	}

	public override iTween.EaseType CloseEaseType
	{
		get
		{
			return iTween.EaseType.easeInExpo;
		}
	}

	/// <summary>
	/// タップガードの透明度設定.
	/// </summary>
	public void SetTapGuardAlpha(float alpha)
	{
		// Sets the color to black with the given alpha, which replaces any color set earlier by
		// SetTapGuardColor.
		UnityEngine.UI.Image tapGuardImage = this.tapGuard.GetComponent<UnityEngine.UI.Image>();
		Color color = UtilColor.Black;
		color.a = alpha;
		tapGuardImage.color = color;
	}

	/// <summary>
	/// タップガードの色.
	/// </summary>
	public void SetTapGuardColor(Color color)
	{
		UnityEngine.UI.Image tapGuardImage = this.tapGuard.GetComponent<UnityEngine.UI.Image>();
		tapGuardImage.color = color;
	}

	public void OnClickCancel()
	{
	}
}
