/*
 * Empty abstract root shared by the game's data classes.
 */
using UnityEngine;

public abstract class BaseData
{
	protected BaseData()
	{
		
	}
}
