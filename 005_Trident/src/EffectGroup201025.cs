/*
 * Supplies only its status icon name; everything else comes from the base class.
 */
using UnityEngine;
using ASClientOperations.Room.Game.Base;

public class EffectGroup201025 : BaseEffectGroupAction
{
	public override string iconName
	{
		get
		{
			return "icon_st_command_013";
		}
	}
}
