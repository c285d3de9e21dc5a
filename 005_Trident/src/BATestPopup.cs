/*
 * Popup that dismisses itself on a screen tap, but only while the tap-screen object is active;
 * Init and AnimationReward have no effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BATestPopup : BasePopupView
{
	[Header("----- BATestPopup -----------------")]

	[SerializeField] GameObject m_TapScreenObj = null;
	[SerializeField] protected GameObject m_Mask = null;

	public void Init()
	{

	}
	
	private IEnumerator AnimationReward()
	{
		yield return null;

	}

	#region delegate
	public void OnTapScreen()
	{
		if (!m_TapScreenObj.activeSelf ) return;
		Dismiss();
	}
	#endregion delegate
}
