/*
 * Class reward entry that adds a reward ID, its reward set, and the first and second class it
 * applies to, on top of NewRewardData's fields.
 */
using System;
using UnityEngine;

[Serializable]
public class InfoArenaClassRewardData : NewRewardData
{
	[SerializeField]
	public uint id;
	[SerializeField]
	public uint classRewardSetId;
	[SerializeField]
	public uint firstClass;
	[SerializeField]
	public uint secondClass;

	public uint FirstClass { get{ return firstClass; } }
	public uint SecondClass { get{ return secondClass; } }
}
