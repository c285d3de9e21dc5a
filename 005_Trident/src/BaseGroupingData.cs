/*
 * Builds a read-only snapshot of a team from a key/value dictionary: the constructor parses ids,
 * status, map and vehicle, the member list, two ready-kind slots and team HP, and the properties
 * only expose those values. Members are sorted by No, and the local player's ready kind is found
 * from their position in that sorted list. Optional keys fall back to 0, the Default ready kind,
 * or -1 for HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseGroupingData : BaseData
{
	private ulong		mTeamId = 0;
	private eBattleStatus mStatus = 0;
	private	int			mMemberCount = 0;
	public ulong 		TeamId { get { return mTeamId; } }
	public eBattleStatus Status { get { return mStatus; } }
	public int			MemberCount { get { return mMemberCount; } }

	private List<TeamMemberData> mMemberList = new List<TeamMemberData>();
	ulong				mLeaderUserId;
	ulong				mNpcUserId;
	uint				mMapId;
	int					mRoomNo;
	uint				mVehicleId;
	int					mEventStatus;

	bool[]				mIsReady;
	bool				mIAmReady;

	int[]				mIsReadyKind;

	int					mTeamHp;
	int					mTeamHpMax;

	public ulong		LeaderUserId { get { return mLeaderUserId; } }
	public ulong		NpcUserId { get { return mNpcUserId; } }
	public uint			MapId { get { return mMapId; } }
	public int			roomNo { get { return mRoomNo; } }
	public uint			VehicleId { get { return mVehicleId; } }
	public int			EventStatus { get { return mEventStatus; } }

	public bool[]		IsReady { get { return mIsReady; } }
	public bool			IAmReady { get { return (IAmReadyKind == (int)eReadyKind.Ready) ? true : false; } }

	public int[]		IsReadyKind { get { return mIsReadyKind; } }
	/// <summary>
	/// Members share ready-kind slots in pairs by sorted position: positions 0 and 1 read slot 0,
	/// positions 2 and 3 read slot 1, so position 3 gives 3 / 2 = 1.
	/// </summary>
	public int			IAmReadyKind
	{
		get
		{
			for (int i = 0; i < mMemberList.Count; i++)
			{
				if (mMemberList[i].userId == PlayerManager.UserId)
				{
					var index = i / 2;
					return IsReadyKind[index];
				}
			}
			// When the local user is not in the list, -1 is returned, which IAmReady treats as not
			// ready.
			Debug.LogError(" My Ready Kind not found !!! ");
			return -1;
		}
	}

	public List<TeamMemberData> MemberList { get { return mMemberList; } }

	public int TeamHp { get { return mTeamHp; } }
	
	public int TeamHpMax { get { return mTeamHpMax; } }

	public BaseGroupingData(Dictionary<string, object> data)
	{
		mTeamId = DataGetter.GetDictData<uint>(data, "teamId");
		// The int status is narrowed to a byte before the enum cast.
		mStatus = (eBattleStatus)(byte)DataGetter.GetDictData<int>(data, "status");
		mLeaderUserId = DataGetter.GetDictData<uint>(data, "leaderUserId");
		mNpcUserId = DataGetter.GetDictData<uint>(data, "npcUserId");
		mMemberCount = DataGetter.GetDictData<int>(data, "memberCount");
		mMapId = DataGetter.GetDictData<uint>(data, "mapId");
		mVehicleId = DataGetter.GetDictData<uint>(data, "vehicleId");
		// roomNo and eventStatus are optional and stay 0 when their keys are absent.
		if (data.ContainsKey("roomNo"))
		{
			mRoomNo = DataGetter.GetDictData<int>(data, "roomNo");
		}
		if (data.ContainsKey("eventStatus"))
		{
			mEventStatus = DataGetter.GetDictData<int>(data, "eventStatus");
		}

		List<object> memberList = DataGetter.GetDictData<List<object>>(data, "memberList");
		mMemberList.Clear();
		foreach (Dictionary<string, object> str in memberList)
		{
			TeamMemberData member = new TeamMemberData(str);
			mMemberList.Add(member);
		}
		// Sorts ascending by No, which IAmReadyKind relies on to map members to slots.
		mMemberList.Sort((TeamMemberData m1, TeamMemberData m2) => { return m1.No - m2.No; });

		// Every member starts out ready.
		if (mIsReady == null || mIsReady.Length != memberList.Count)
		{
			mIsReady = new bool[memberList.Count];
		}
		for (int i = 0; i < mIsReady.Length; i++)
		{
			mIsReady[i] = true;
		}

		// Slots come from keys readyKind1 and readyKind2; a missing key gives Default.
		mIsReadyKind = new int[2];
		for (int i = 0; i < mIsReadyKind.Length; i++)
		{
			var targetKey = "readyKind" + (i + 1);
			if (!data.ContainsKey(targetKey))
			{
				mIsReadyKind[i] = (int)TorokkoConst.eReadyKind.Default;
			}
			else
			{
				mIsReadyKind[i] = DataGetter.GetDictData<int>(data, targetKey);
			}
		}

		// -1 marks team HP values that the data did not carry.
		if (data.ContainsKey("teamHp"))
		{
			mTeamHp = DataGetter.GetDictData<int>(data, "teamHp");
		}
		else
		{
			mTeamHp = -1;
		}
		if (data.ContainsKey("teamHpMax"))
		{
			mTeamHpMax = DataGetter.GetDictData<int>(data, "teamHpMax");
		}
		else
		{
			mTeamHpMax = -1;
		}
	}
}
