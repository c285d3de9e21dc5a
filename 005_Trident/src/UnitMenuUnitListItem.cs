/*
 * A unit menu cell whose cursor follows the active-check callback and whose tap passes the unit id
 * to the owner instead of opening details.
 */
using System;
using UnityUI;

public class UnitMenuUnitListItem : UnitListItem
{
	/// <summary>
	/// Starts as a no-op, so a tap before Initialize does nothing.
	/// </summary>
	private Action<ulong> m_OnClick = delegate(ulong a)
	{
	};

	public virtual void Initialize(int _index, UserUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas, Action<ulong> _onClick, Func<ulong, bool> _activeCheck)
	{
		base.Initialize(_index, _data, _getAtlas);
		this.m_OnClick = _onClick;
		this.m_IsActive = _activeCheck(this.m_UserUnitData.UserUnitId);
		this.SetCursor(this.m_IsActive);
		base.SetIconDefaultColor();
	}

	public override void CallbackClickIcon()
	{
		if (this.m_OnClick != null)
		{
			this.m_OnClick(this.m_UserUnitData.UserUnitId);
		}
	}
}
