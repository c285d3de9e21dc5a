/*
 * Animates a face material by moving its texture offset among frames grouped per face type,
 * stepping through one face's frames on a timer to make it blink. Frames come from either input
 * form, grouped by their key, which must equal an eFaceType name. FaceChange selects the frame and
 * the time until the next one; AnimationUpdate calls it with the current face whenever the base
 * timer elapses, so that face's frames loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class UVAnimCharaFace : UVAnimBase
{
	#region fields

	const float IDLE_MAX_TIME = 4.0f;
	const float IDLE_MIN_TIME = 2.0f;

	public class FaceOffsetData
	{
		public Vector2 offset;
		public float changeTime;

		#region ctor

		public FaceOffsetData(Vector2 os, float ct)
		{
			offset = os;
			changeTime = ct;
		}
		#endregion
	}

	private UVAnimController.eFaceType m_CurrentFaceType;

	/// <summary>
	/// Static cache from enum value to name, shared by every instance, so ToString runs once per
	/// face type.
	/// </summary>
	private static readonly Dictionary<int, string> m_FaceTypeStringDict = new Dictionary<int, string>();

	private Dictionary<string, List<FaceOffsetData>> offsets = new Dictionary<string, List<FaceOffsetData>>();

	private bool m_EnableEyesBlink = true;
	/// <summary>
	/// Starts at -1; the first FaceChange for Default with blinking on takes the else branch,
	/// because Default is also the initial face type, and steps to (-1+1) % count = 0.
	/// </summary>
	private int m_CurrentFaceIndex = -1;
	#endregion

	#region ctor
	public UVAnimCharaFace(Dictionary<string, object> dict, Material target)
		: base(target)
	{
		var data = DataGetter.GetDictData<List<object>>(dict, "data", false);

		int size = data.Count;

		for(int i = 0, s = size; i < s; i++)
		{
			var dt = data[i] as Dictionary<string, object>;

			var key = DataGetter.GetDictData<string>(dt, "key", false);
			var x = DataGetter.GetDictData<float>(dt, "x", false);
			var y = DataGetter.GetDictData<float>(dt, "y", false);
			var time = DataGetter.GetDictData<float>(dt, "time", false);
			if(!offsets.ContainsKey(key))
			{
				offsets.Add(key, new List<FaceOffsetData>());
			}
			offsets[key].Add(new FaceOffsetData(new Vector2(x, y), time));
		}
	}

	public UVAnimCharaFace(Material target, UVAnimationJSONData jsonData)
		: base(target)
	{
		foreach (var offsetData in jsonData.Data)
		{
			if (!offsets.ContainsKey(offsetData.Key))
			{
				offsets.Add(offsetData.Key, new List<FaceOffsetData>());
			}
			offsets[offsetData.Key].Add(new FaceOffsetData(offsetData.Offset, offsetData.Time));
		}
	}
	#endregion

	#region property

	public UVAnimController.eFaceType CurrentFaceType { get { return m_CurrentFaceType; } }
	public bool EnableEyesBlink { get { return m_EnableEyesBlink; } set { m_EnableEyesBlink = value; } }

	#endregion

	public void FaceChange(UVAnimController.eFaceType type, float ct = -1.0f, bool isForceReset = false)
	{
		List<FaceOffsetData> dataList = GetFaceOffsetData(type);
		
		//表情を変えた
		if (type != m_CurrentFaceType  || !EnableEyesBlink || isForceReset)
		{
			m_CurrentFaceIndex = 0;
			calcTime = 0;
		}
		else
		{
			// Same face with blinking on: advance and wrap, e.g. with 3 frames index 2 goes to 0.
			m_CurrentFaceIndex = (m_CurrentFaceIndex + 1) % dataList.Count;
		}

		m_CurrentFaceType = type;

		FaceOffsetData data = dataList[m_CurrentFaceIndex];

		if(targetMaterial != null)
		{
			targetMaterial.mainTextureOffset = data.offset;
		}

		if(EnableEyesBlink)
		{
			changeTime = ct < 0 ? data.changeTime : ct;

			// A zero or negative duration becomes float.MaxValue, so the face holds that frame
			// until FaceChange is called again.
			changeTime = changeTime <= 0 ? float.MaxValue : changeTime;
		}
		else
		{
			changeTime = float.MaxValue;
		}
	}

	private List<FaceOffsetData> GetFaceOffsetData(UVAnimController.eFaceType type)
	{
		int intType = (int)type;
		if(m_FaceTypeStringDict.ContainsKey(intType))
		{
			// If no frames were loaded under that name, the dictionary indexer throws
			// KeyNotFoundException.
			return this.offsets[m_FaceTypeStringDict[intType]];
		}
		else
		{
			string faceString = type.ToString();
			m_FaceTypeStringDict[intType] = faceString;
			return this.offsets[faceString];
		}
	}

	#region override UVAnimBase

	public override bool AnimationUpdate()
	{
		if (!base.AnimationUpdate())
		{
			return false;
		}

		// Repeats while enough time remains for further frames, so one long frame advances several
		// frames at once.
		do
		{
			FaceChange(m_CurrentFaceType, -1, false);
		} while(CheckChange());

		return true;
	}

	#endregion
}
