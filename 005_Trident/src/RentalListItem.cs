/*
 * Extends a unit list cell with rental state. A selected unit that is not rented shows the rental
 * button, and a unit the user already rents is greyed out and shows a remaining-time label that
 * Update refreshes every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class RentalListItem : UnitListItem
{
	[Header("----- ScoutListItem -----------------")]
	[SerializeField]
	private Image m_RentalBtn;

	[SerializeField]
	private Animator m_RentalBtnAnim;

	[SerializeField]
	private GameObject m_UnitRentaledRoot;

	[SerializeField]
	private Text m_UnitReleaseTime;

	private Action<RentalUnitData> m_OnSelect;

	private void Update()
	{
		UpdateRentalTime();
	}

	public void Initialize(int _index, RentalUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas, Action<RentalUnitData> _select, Func<ulong, bool> _activeCheck)
	{
		base.Initialize(_index, _data, _getAtlas);
		m_OnSelect = _select;
		// The active state comes from the caller's check on the unit id and drives both the cursor
		// and the rental button.
		m_IsActive = _activeCheck(m_UserUnitData.unitId);
		SetCursor(m_IsActive);
		if (_data.isUserRental)
		{
			m_UnitRentaledRoot.SetActive(true);
			SetIconDisableColor();
			UpdateRentalTime();
		}
		else
		{
			m_UnitRentaledRoot.SetActive(false);
			SetIconDefaultColor();
		}
	}

	public override void CallbackClickIcon()
	{
		// Read before the select callback runs, so the animation depends on the state at click
		// time: it plays only when the unit was not already active and is not rented.
		bool isActive = m_IsActive;
		if (m_OnSelect != null)
		{
			m_OnSelect((RentalUnitData)m_UserUnitData);
		}
		if (!isActive && !m_UserUnitData.isUserRental)
		{
			m_RentalBtnAnim.SetTrigger("ScaleUpAnimStart");
		}
	}

	protected override void SetCursor(bool _isEnable)
	{
		base.SetCursor(_isEnable);
		m_RentalBtn.gameObject.SetActive((_isEnable && !m_UserUnitData.isUserRental));
	}

	private void UpdateRentalTime()
	{
		if (m_UserUnitData == null || !m_UserUnitData.isUserRental)
		{
			return;
		}
		m_UnitReleaseTime.text = UtilTime.MakeRemainingTimeString(m_UserUnitData.rentalEndTime, UtilTime.eLocale.English, UtilTime.eFormat.None);
	}
}
