/*
 * Menu screen whose awake, start and update hooks all do nothing.
 */
using UnityEngine;

public class GachaMenu : TorokkoBaseMenu
{
	public override void OnAwake(){}
	public override void OnStart(){}
	public override void OnUpdate(){}
}
