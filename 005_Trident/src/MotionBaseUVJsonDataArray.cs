/*
 * Holds the motion entries and, once deserialized, indexes each entry's timeline under every
 * motion name it lists, so the controller can look up a timeline by animation state name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MotionBaseUVJsonDataArray : UnityJSONWrapper.ListWrapper<MotionBaseUVAnimationJSONData>, ISerializationCallbackReceiver
{
	#region fields
	/// <summary>
	/// Not serialized; filled only in OnAfterDeserialize, so an instance built with the list
	/// constructor stays empty here.
	/// </summary>
	private Dictionary<string, MotionBaseUVAnimationJSONData.TimelineData[]> m_MotionDictionary = new Dictionary<string, MotionBaseUVAnimationJSONData.TimelineData[]>();
	#endregion

	#region ctor
	public MotionBaseUVJsonDataArray()
	{
	}

	public MotionBaseUVJsonDataArray(MotionBaseUVAnimationJSONData[] initList)
		: base(initList)
	{
	}
	#endregion

	public MotionBaseUVAnimationJSONData.TimelineData[] GetTimeline(string motionName)
	{
		MotionBaseUVAnimationJSONData.TimelineData[] result;
		// Leaves result null when the name is unknown, which the controller treats as having no
		// timeline.
		m_MotionDictionary.TryGetValue(motionName, out result);
		return result;
	}

	#region interface ISerializationCallbackReceiver

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		for(int i = 0; i < list.Length; ++i)
		{
			MotionBaseUVAnimationJSONData data = list[i];

			foreach(string motion in data.MotionList)
			{
				// A motion name listed by several entries keeps the timeline of the last one.
				m_MotionDictionary[motion] = data.Timeline;
			}
		}
	}
	#endregion
}
