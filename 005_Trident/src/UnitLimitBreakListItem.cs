/*
 * Fills one limit-break cell and toggles its selection on tap. It shows the unit's status-up rate
 * from master data and marks units as disabled when they are in a deck, have the favorite flag, or
 * have the rental flag. Each tap reports the chosen id, or 0, through the select callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitLimitBreakListItem : UnitListItem
{
	private Action<ulong> m_CallbackSelect;

	public void Initialize(int _index, UserUnitData _data, Action<ulong> _select, Func<ulong, bool> _check, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		base.Initialize(_index, _data, _getAtlas);
		this.m_CallbackSelect = _select;
		// Selection state comes from the owner's check callback, so a rebuilt cell keeps its
		// cursor.
		this.m_IsActive = _check(this.m_UserUnitData.UserUnitId);
		this.SetCursor(this.m_IsActive);
		MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(_data.unitId.ToString());
		this.m_UnderText.text = string.Format("{0:0.000}%", masterUnitData.statusUpRate);
		bool isDisabled = false;
		string disableText = string.Empty;
		// The checks run in order and the first match wins, so a deck unit that is also a favorite
		// shows the deck label.
		if (!isDisabled && _data.isDeckIn)
		{
			disableText = "編成中";
			isDisabled = true;
		}
		if (!isDisabled && _data.favoridFlag == 1)
		{
			disableText = "お気に入り";
			isDisabled = true;
		}
		if (!isDisabled && _data.rentalFlag == 1)
		{
			disableText = "レンタル";
			isDisabled = true;
		}
		if (isDisabled)
		{
			this.m_DisableObj.SetActive(true);
			this.m_DisableText.text = disableText;
		}
		else
		{
			this.m_DisableObj.SetActive(false);
		}
	}

	public override void CallbackClickIcon()
	{
		this.m_IsActive = ((!this.m_IsActive) ? true : false);
		this.SetCursor(this.m_IsActive);
		// 0 tells the owner the unit was deselected.
		this.m_CallbackSelect(this.m_IsActive ? this.m_UserUnitData.UserUnitId : 0uL);
	}
}
