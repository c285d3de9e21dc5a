/*
 * Base menu for tavern-tab screens. It holds a serialized NpcBartenderOperator for subclasses, its
 * lifecycle hooks do nothing, and InitializeEnable only calls the base class.
 */
using UnityEngine;

//
// 酒場タブのベースメニュー
//
public class OperateBaseMenu : TorokkoBaseMenu
{
	[SerializeField]
	protected NpcBartenderOperator m_Operator;

	//===============================================================
	//
	//　共通
	//
	//===============================================================
	public override void OnAwake()
	{
	}

	public override void OnStart()
	{
	}

	public override void OnUpdate()
	{
	}

	public override void InitializeEnable()
	{
		base.InitializeEnable();
	}
}
