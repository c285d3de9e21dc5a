using UnityEngine;

/// <summary>
/// Menu with no behaviour of its own beyond the base menu.
/// </summary>
public class UnitPowerUpMenu : TorokkoBaseMenu
{
	public override void OnAwake()
	{
		// do nothing
	}

	public override void OnStart()
	{
		// do nothing
	}

	public override void OnUpdate()
	{
		// do nothing
	}
}
