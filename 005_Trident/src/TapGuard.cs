/*
 * A full-screen mask that blocks taps behind it during loading or network waits. Show and Close
 * toggle the mask image and the open flag, and Close also hides the click message. A tap calls the
 * most recently set listener, if there is one.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

/// <summary>
/// ロード画面や、通信画面で背景にかかりタップが出来なくする為のタップガード.
/// </summary>
public class TapGuard : BaseSystemView
{
	private bool m_IsOpen;

	public override bool isOpen { get { return this.m_IsOpen; } }

	[SerializeField]
	private Image m_MaskImage;

	[SerializeField]
	private GameObject m_ClickMessage;

	public override void Show()
	{
		m_IsOpen = true;
		m_MaskImage.gameObject.SetActive(true);
	}

	public override void Close()
	{
		m_IsOpen = false;
		m_MaskImage.gameObject.SetActive(false);
		m_ClickMessage.SetActive(false);
	}

	public void SetMaskColor(Color maskColor)
	{
		if (m_MaskImage != null)
		{
			m_MaskImage.color = maskColor;
		}
	}

	private Action<TapGuard> m_OnClickListener;

	public void SetOnClickListener(Action<TapGuard> onClickListener)
	{
		this.m_OnClickListener = onClickListener;
	}

	public void OnClick()
	{
		if (m_OnClickListener != null)
		{
			m_OnClickListener(this);
		}
	}
}
