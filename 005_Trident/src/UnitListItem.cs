/*
 * Base cell for unit lists: it sets up the shared unit icon with a tap handler and manages an
 * optional cursor and lock image. Both are hidden whenever the cell is initialized or cleared. By
 * default a tap opens a unit detail popup for the current player's unit; subclasses override
 * CallbackClickIcon to select the unit instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class UnitListItem : BaseUnitListItem
{
	[Header("----- UnitListItem -----------------")]
	[SerializeField]
	private GameObject m_Cursor;

	[SerializeField]
	private Image m_LockImage;

	[SerializeField]
	protected Text m_UnderText;

	[SerializeField]
	protected GameObject m_DisableObj;

	[SerializeField]
	protected Text m_DisableText;

	/// <summary>
	/// Selection flag that subclasses use to drive the cursor.
	/// </summary>
	protected bool m_IsActive;

	public enum eIconStatus
	{
		None,
		Setting,
		Selected
	}

	public override void InitializeDesable()
	{
		base.InitializeDesable();
		// The cursor and lock image may be left unassigned, so every use is null-checked.
		if (this.m_Cursor != null)
		{
			this.m_Cursor.SetActive(false);
		}
		if (this.m_LockImage != null)
		{
			this.m_LockImage.gameObject.SetActive(false);
		}
	}

	public override void Initialize(int _index, UserUnitData _data, Func<string, AlphaSplitAtlas> _getAtlas)
	{
		base.Initialize(_index, _data, _getAtlas);
		if (this.m_Cursor != null)
		{
			this.m_Cursor.SetActive(false);
		}
		if (this.m_LockImage != null)
		{
			this.m_LockImage.gameObject.SetActive(false);
		}
	}

	public override void SetUnitIcon(Func<string, AlphaSplitAtlas> _getAtlas)
	{
		// CallbackClickIcon is bound as the icon's click action, so a subclass override changes
		// what a tap does.
		this.m_UnitIcon.InitUnitIcon_Type_Click(this.m_MstData.iconName, this.m_MstData.atlasName, _getAtlas, new Action(this.CallbackClickIcon), null);
	}

	protected virtual void SetCursor(bool _isEnable)
	{
		if (this.m_Cursor != null)
		{
			this.m_Cursor.SetActive(_isEnable);
		}
	}

	protected void SetLocImage(bool _isEnable)
	{
		if (this.m_LockImage != null)
		{
			this.m_LockImage.gameObject.SetActive(_isEnable);
		}
	}

	public virtual void CallbackClickIcon()
	{
		MenuManager.OpenPopup<UnitDetailView>(delegate(UnitDetailView v)
		{
			// The popup gets the current player's id and name and an empty button array.
			v.Init(this.m_UserUnitData, SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId, SingletonMonoBehaviour<PlayerManager>.Instance.myData.userName, new ButtonData[0], false, false, false, false);
		}, Vector3.zero, 0.8f, MenuManager.eAnimType.FadeOnly, delegate(Dialog d)
		{
		}, null);
	}
}
