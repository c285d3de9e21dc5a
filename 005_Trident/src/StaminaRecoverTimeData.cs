/*
 * Tracks when stamina next recovers and reports the remaining wait. HealTime is computed only in
 * the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class StaminaRecoverTimeData : BaseAPIDeserializeData
{
	[SerializeField]
	private string time1;
	[SerializeField]
	private string time2;
	public DateTime HealTime = new DateTime();
	public StaminaRecoverTimeData()
	{
		time1 = System.DateTime.Now.ToString();
		time2 = System.DateTime.Now.AddSeconds(10).ToString();

		Debug.Log("time1:" + time1);
		Debug.Log("time2:" + time2);

		// The gap is measured against server time but added to local time. If the server clock
		// matches local time, d is about 10 seconds and HealTime lands about 10 seconds ahead. If
		// the server is 20 seconds ahead, d is negative and HealTime keeps its default minimum
		// value.
		TimeSpan d = (DateTime.Parse(time2) - NetworkAPI.GetServerTime());
		if(d.TotalSeconds > 0)
		{
			HealTime = System.DateTime.Now + d;
		}
	}

	public override void OnAfterDeserialize()
	{
	}

	public TimeSpan CheckTime()
	{
		// Returns zero once HealTime has passed, so the result never goes negative.
		return (System.DateTime.Now > HealTime) ? TimeSpan.Zero : HealTime - System.DateTime.Now;
	}
	public DateTime CheckTime2()
	{
		return System.DateTime.Parse(time2);
	}
}
