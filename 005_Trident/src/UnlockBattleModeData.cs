/*
 * Holds one battle mode kind number, set only by the deserializer.
 */
using System;

[Serializable]
public class UnlockBattleModeData : BaseAPIDeserializeData
{
	[UnityEngine.SerializeField]
	private int battlemodeKind;

	public UnlockBattleModeData()
	{
	}

}
