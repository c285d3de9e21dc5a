using UnityEngine;
using System;

/// <summary>
/// One daily mission with its reward, progress, optional expiry and a state derived after
/// deserialization.
/// </summary>
[Serializable]
public class DailyMissionData : BaseAPIDeserializeData
{
	/// <summary> ミッション状態. </summary>
	public enum eDailyMissionState
	{
		/// <summary> アーカイブ＆未受け取り. </summary>
		Archived = 0,

		/// <summary> 非アーカイブ. </summary>
		NonArchive = 1,

		/// <summary> アーカイブ＆受け取り済み. </summary>
		Received = 2
	}

	/// <summary> ID. </summary>
	[SerializeField]
	private uint id;

	/// <summary> 報酬ID. </summary>
	[SerializeField]
	private uint rewardId;

	/// <summary> 報酬種類. </summary>
	[SerializeField]
	private byte rewardKind;

	/// <summary> 報酬アイコン. </summary>
	[SerializeField]
	private string rewardImg;

	/// <summary> 報酬個数. </summary>
	[SerializeField]
	private uint rewardCount;

	/// <summary> ミッション名. </summary>
	[SerializeField]
	private string missionName;

	/// <summary> 現在の値. </summary>
	[SerializeField]
	private uint count;

	/// <summary> 目標値. </summary>
	[SerializeField]
	private uint countMax;

	/// <summary> ミッションの有効期限. </summary>
	[SerializeField]
	private string endDate;

	/// <summary> クリアフラグ. </summary>
	[SerializeField]
	private bool clearFlag;

	/// <summary> 報酬受け取りフラグ. </summary>
	[SerializeField]
	private bool receiveFlag;

	/// <summary> 有効期限(Date型). </summary>
	private DateTime m_EndDate;

	/// <summary> 有効期限の有無. </summary>
	private bool m_IsEndTime = false;

	/// <summary> ミッション状態. </summary>
	private eDailyMissionState m_State;

	public DailyMissionData()
	{
	}

	/// <summary> ID. </summary>
	public uint Id { get { return this.id; } }

	/// <summary> 報酬ID. </summary>
	public uint RewardId { get { return this.rewardId; } }

	/// <summary> 報酬種類. </summary>
	public byte RewardKind { get { return this.rewardKind; } }

	/// <summary> 報酬アイコン. </summary>
	public string RewardImg { get { return this.rewardImg; } }

	/// <summary> 報酬個数. </summary>
	public uint RewardCount { get { return this.rewardCount; } }

	/// <summary> ミッション名. </summary>
	public string MissionName { get { return this.missionName; } }

	/// <summary> 現在の値. </summary>
	public uint Count { get { return this.count; } }

	/// <summary> 目標値. </summary>
	public uint CountMax { get { return this.countMax; } }

	/// <summary> ミッションの有効期限. </summary>
	public DateTime EndDate { get { return this.m_EndDate; } }

	/// <summary> クリアフラグ. </summary>
	public bool ClearFlag { get { return this.clearFlag; } }

	/// <summary> 報酬受け取りフラグ. </summary>
	public bool ReceiveFlag { get { return this.receiveFlag; } }

	/// <summary> 有効期限有無. </summary>
	public bool IsEndTime { get { return this.m_IsEndTime; } }

	/// <summary> ミッション状態. </summary>
	public eDailyMissionState State { get { return this.m_State; } set { this.m_State = value; } }

	/// <summary>
	/// rewardCount is cast to int, so values above int.MaxValue wrap to negative.
	/// </summary>
	public RewardData CastRewardData()
	{
		return new RewardData( rewardKind, rewardId, ( int )rewardCount, rewardImg );
	}

	public override void OnAfterDeserialize()
	{
		// "0" or an empty string means no expiry. Then IsEndTime stays false and EndDate stays
		// DateTime.MinValue. A null endDate passes this check and makes DateTime.Parse throw.
		if (this.endDate != "0" && this.endDate != string.Empty )
		{
			this.m_IsEndTime = true;
			// Any other unparseable string throws here.
			this.m_EndDate = DateTime.Parse(endDate);
		}

		// 状態をセットしておく
		if(!this.ReceiveFlag && this.ClearFlag )
		{
			// アーカイブ＆未受領
			m_State = eDailyMissionState.Archived;
		}
		else if (this.ReceiveFlag && this.ClearFlag )
		{
			// アーカイブ＆受領済
			m_State = eDailyMissionState.Received;
		}
		else
		{
			// 非アーカイブ
			m_State = eDailyMissionState.NonArchive;
		}
	}
}
