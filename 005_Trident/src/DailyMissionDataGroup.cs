/*
 * Wraps one list of daily missions. Its OnAfterDeserialize is empty, so MissionInfoList is
 * whatever the deserializer wrote and is not replaced when absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DailyMissionDataGroup : BaseAPIDeserializeData
{
	[SerializeField]
	private List<DailyMissionData> missionInfoList;
	
	public DailyMissionDataGroup()
	{
	}

	public List<DailyMissionData> MissionInfoList { get { return this.missionInfoList; } }

	public override void OnAfterDeserialize()
	{
	}
}
