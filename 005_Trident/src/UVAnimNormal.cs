/*
 * Flip-style UV animation that steps through texture offsets in a loop, holding each for its own
 * duration. Both constructors load the frames, then advance from index -1 to frame 0 and apply it
 * at once. On update, once the base timer elapses, it advances without writing the material as
 * often as the built-up time allows, then applies only the final frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UVAnimNormal : UVAnimBase
{
	#region fields
	private List<AnimData> m_AnimationDataList = new List<AnimData>();

	private int m_CurrentIndex;
	
	#endregion

	private class AnimData
	{
		#region property

		public float ChangeTime { get; private set; }
		public Vector2 Offset { get; private set; }

		#endregion

		#region ctor

		public AnimData(Dictionary<string, object> dict)
		{
			this.Offset = new Vector2(
				DataGetter.GetDictData<float>(dict, "x", false),
				DataGetter.GetDictData<float>(dict, "y", false));

			this.ChangeTime = DataGetter.GetDictData<float>(dict, "time", false);
		}

		public AnimData(Vector2 offset, float time)
		{
			this.Offset = offset;

			this.ChangeTime = time;
		}

		#endregion

	} // UVAnimNormal.AnimData

	#region ctor

	public UVAnimNormal(Dictionary<string, object> dict, Material target)
		: base(target)
	{
		m_AnimationDataList.Clear();

		var data = DataGetter.GetDictData<List<object>>(dict, "data", false);

		for(int i = 0, size = data.Count; i < size; ++i)
		{
			AnimData animData = new AnimData(data[i] as Dictionary<string, object>);
			this.m_AnimationDataList.Add(animData);
		}

		this.m_CurrentIndex = -1;
		ChangeAnimation(false);
	}

	public UVAnimNormal(Material target, UVAnimationJSONData jsonData)
		: base(target)
	{
		m_AnimationDataList.Clear();

		foreach (var offsetData in jsonData.Data)
		{
			AnimData animData = new AnimData(offsetData.Offset, offsetData.Time);
			this.m_AnimationDataList.Add(animData);
		}

		this.m_CurrentIndex = -1;
		ChangeAnimation(false);
	}
	#endregion

	#region override UVAnimBase
	public override bool AnimationUpdate()
	{
		if(!base.AnimationUpdate())
		{
			return false;
		}

		// Example with durations 0.1, 0.2, 0.3 and 0.35 built up on frame 0: the base check leaves
		// 0.25, frame 1 sets changeTime 0.2, the next check leaves 0.05, frame 2 sets 0.3 and the
		// loop stops; only frame 2 is drawn.
		do
		{
			ChangeAnimation(true);
		} while(CheckChange());

		ApplyAnimation();

		return true;
	}
	#endregion

	private void ChangeAnimation(bool dryRun = false)
	{
		// Needs at least one frame; with an empty list the integer modulo throws
		// DivideByZeroException.
		this.m_CurrentIndex = (this.m_CurrentIndex + 1) % this.m_AnimationDataList.Count;
		
		AnimData animData = m_AnimationDataList[m_CurrentIndex];
		this.changeTime = animData.ChangeTime;

		if(!dryRun)
		{
			ApplyAnimation();
		}
	}

	private void ApplyAnimation()
	{
		if(targetMaterial != null)
		{
			this.targetMaterial.SetTextureOffset("_MainTex", this.m_AnimationDataList[this.m_CurrentIndex].Offset);
		}
	}
}
