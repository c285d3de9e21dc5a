/*
 * Abstract base for the front-menu sub screens. Unity's Awake and Start are forwarded to the
 * overridable OnAwake and OnStart hooks. Either Initialize overload stores the navigation menu
 * that SetOldMenuType later writes to, so one of them must run first.
 */
using UnityEngine;


/// <summary>
/// Frontメニューサブクラス
/// </summary>
public abstract class BaseBattleFrontSubMenu : MonoBehaviour
{
	protected BattleFrontTopMenu m_NaviMenu	= null;

	// ↓アニメーション待ちを停止するためのフラグ
	public bool m_IsBCInAnimation = false;
	public bool m_IsBCOutAnimation = false;

	private void Awake()
	{		
		OnAwake();
	}

	private void Start()
	{		
		OnStart();
	}

	protected virtual void OnAwake(){}

	protected virtual void OnStart(){}

	/// <summary>
	/// ヘルプサイトID取得
	/// </summary>	
    public virtual int HelpId { get { return -1;}}

    protected RectTransform GetRectTransform() { return (RectTransform)transform; }


	/// <summary>
	/// 準備処理
	/// </summary>	
	public virtual void Initialize(BattleFrontTopMenu _navi,object _obj)
	{
		m_NaviMenu	= _navi;
	}

	/// <summary>
	/// 準備処理
	/// </summary>	
	public virtual void Initialize(BattleFrontTopMenu _navi,bool _barHidden,object _obj)
	{
		m_NaviMenu	= _navi;
	}

	/// <summary>
	/// 解放
	/// </summary>	
	public virtual void Release()
	{
	}


	protected void SetOldMenuType(eBattleFrontMenu _type)
	{
		// Throws a NullReferenceException if no Initialize overload has stored a navigation menu
		// yet.
		m_NaviMenu.OldMenuType	= _type;
	}
}
