/*
 * Describes one face-motion entry laid out for Unity serialization: a name, the animation state
 * names it applies to, and a timeline of face changes, each a time in the clip and a face-type
 * name. Fields are private and read through getter-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public class MotionBaseUVAnimationJSONData
{
	#region fields

	[SerializeField]
	private string name;

	[SerializeField]
	private string[] motionList;

	[SerializeField]
	private TimelineData[] timeline;

	#endregion

	#region property

	public string Name { get { return name; } }
	public string[] MotionList { get { return motionList; } }

	public TimelineData[] Timeline { get { return timeline; } }

	#endregion

	#region ctor

	public MotionBaseUVAnimationJSONData()
	{
		motionList = null;
		timeline = null;
	}

	public MotionBaseUVAnimationJSONData(string initName, string[] initMotion, TimelineData[] initTimeline)
	{
		name = initName;
		motionList = initMotion;
		timeline = initTimeline;
	}

	#endregion

	#region inner class

	[Serializable]
	public class TimelineData
	{
		[SerializeField]
		private float time;

		[SerializeField]
		private string faceType;

		/// <summary>
		/// A zero-time "Default" entry; the field is static and writable, and the controller builds
		/// its own equal entry rather than reading this one.
		/// </summary>
		public static TimelineData DEFAULT_TIMELINE_DATA = new TimelineData(0.0f, "Default");

		#region property

		public float Time { get { return time; } }
		public string FaceType { get { return faceType; } }

		#endregion

		#region ctor

		public TimelineData()
		{
			time = 0;
			faceType = null;
		}

		public TimelineData(float initTime, string initFaceType)
		{
			time = initTime;
			faceType = initFaceType;
		}

		#endregion

	} // MotionBaseUVAnimationJSONData.TimelineData

	#endregion
}
