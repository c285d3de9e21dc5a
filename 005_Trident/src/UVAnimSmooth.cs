/*
 * UV animation that slides the texture offset linearly from a start to an end offset over each
 * segment's duration, looping through the segments. Segments come from a dictionary with x, y,
 * endX, endY and time, or from UVAnimationJSONData. Unlike the flip animator it writes the offset
 * on every update, not only when a segment changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UVAnimSmooth : UVAnimBase
{
	#region fields
	private List<SmoothAnimData> m_AnimationDataList = new List<SmoothAnimData>();
	private int m_CurrentIndex;
	private SmoothAnimData m_CurrentAnimData;
	#endregion

	private class SmoothAnimData
	{
		#region property

		public float ChangeTime { get; private set; }

		public Vector2 StartOffset { get; private set; }

		public Vector2 EndOffset { get; private set; }

		#endregion
		#region ctor
		public SmoothAnimData(Dictionary<string, object> dict)
		{
			StartOffset = new Vector2(
				DataGetter.GetDictData<float>(dict, "x", false),
				DataGetter.GetDictData<float>(dict, "y", false));

			EndOffset = new Vector2(
				DataGetter.GetDictData<float>(dict, "endX", false),
				DataGetter.GetDictData<float>(dict, "endY", false));

			ChangeTime = DataGetter.GetDictData<float>(dict, "time", false);
		}

		public SmoothAnimData(Vector2 startOffset, Vector2 endOffset, float changeTime)
		{
			StartOffset = startOffset;

			EndOffset = endOffset;

			ChangeTime = changeTime;
		}
		#endregion

	} // UVAnimSmooth.SmoothAnimData

	#region ctor

	public UVAnimSmooth(Dictionary<string, object> dict, Material target)
		: base(target)
	{
		this.m_AnimationDataList.Clear();

		List<object> data = DataGetter.GetDictData<List<object>>(dict, "data", false);

		for(int i = 0, size = data.Count; i < size; ++i)
		{
			var sd = new SmoothAnimData(data[i] as Dictionary<string, object>);
			this.m_AnimationDataList.Add(sd);
		}

		this.m_CurrentIndex = -1;
		// Selects segment 0 but writes no offset; the first update does.
		ChangeAnimation();
	}

	public UVAnimSmooth(Material target, UVAnimationJSONData jsonData)
		: base(target)
	{
		this.m_AnimationDataList.Clear();

		foreach (var offsetData in jsonData.Data)
		{
			var sd = new SmoothAnimData(offsetData.Offset, offsetData.EndOffset, offsetData.Time);
			this.m_AnimationDataList.Add(sd);
		}

		this.m_CurrentIndex = -1;
		this.ChangeAnimation();
	}
	#endregion

	#region override UVAnimBase
	public override bool AnimationUpdate()
	{
		if(!base.AnimationUpdate())
		{
			// Still inside the current segment, so the offset is interpolated anyway.
			UpdateUV();
			return false;
		}

		do
		{
			ChangeAnimation();
		} while(base.CheckChange());

		UpdateUV();

		return true;
	}
	#endregion

	/// <summary>
	/// アニメーションの補完計算
	/// </summary>
	private void UpdateUV()
	{
		if(targetMaterial == null)
		{
			return;
		}

		// rate is the elapsed fraction of the segment: with calcTime 0.25, changeTime 1, start
		// (0,0) and end (1,0) the offset is (0.25,0). After the update's checks calcTime is below
		// changeTime, so rate stays under 1.
		float rate = calcTime / changeTime;

		this.targetMaterial.mainTextureOffset = (1.0f - rate) * m_CurrentAnimData.StartOffset + rate * m_CurrentAnimData.EndOffset;
	}

	/// <summary>
	/// アニメーション切り替え処理
	/// </summary>
	private void ChangeAnimation()
	{
		// Wraps to 0 after the last segment; an empty list makes the modulo throw.
		this.m_CurrentIndex = (this.m_CurrentIndex + 1) % m_AnimationDataList.Count;

		this.m_CurrentAnimData = this.m_AnimationDataList[m_CurrentIndex];

		this.changeTime = this.m_CurrentAnimData.ChangeTime;
	}
}
