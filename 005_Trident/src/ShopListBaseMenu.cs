/*
 * Base class for shop tab menus. IsClose starts true at Awake, turns false on ChangeOpenTab, and
 * turns true again on ChangeCloseTab or destroy. Subclasses check it before touching their lists.
 * Awake and OnDestroy forward to the subclass hooks after setting it.
 */
using UnityEngine;

/// <summary>
/// アイテム画面　基底クラス
/// </summary>
public abstract class ShopListBaseMenu : MonoBehaviour
{
	protected ShopListView m_OwnerPopup;

	public	bool IsClose { get; protected set; }

	//--------------------
	private	void Awake()
	{
		IsClose = true;

		OnAwake();
	}

	protected abstract void OnAwake();

	//--------------------
	private	void OnDestroy()
	{
		IsClose = true;

		OnDestroyMenu();
	}

	protected abstract void OnDestroyMenu();

	public	abstract void	Initialize( object _obj );

	//--------------------
	/// <summary>
	/// タブを開いた時の処理.
	/// </summary>
	public virtual void	ChangeOpenTab()
	{
		IsClose = false;
	}

	//--------------------
	/// <summary>
	/// タブを閉じた時の処理.
	/// </summary>
	public virtual void	ChangeCloseTab()
	{
		IsClose = true;
	}

	//--------------------
	public	void	SetOwnerPopup(ShopListView _owner)
	{
		m_OwnerPopup = _owner;
	}
}
