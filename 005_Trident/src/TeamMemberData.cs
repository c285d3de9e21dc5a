/*
 * Battle team member built on UserData from the same dictionary. The slot number is always read.
 * Each other field is read only if its key exists, so absent ones stay at defaults: zero for enums
 * and IDs, null for unit data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルのチームメンバー.
/// </summary>
public class TeamMemberData : UserData
{
	byte mNo;
	ePlayKind mPlayKind;
	eMemberKind mMemberKind;
	UserUnitData mUnitData;
	uint mIconId;
	uint mBadgeClass;
	uint mBadgeRanking;

	public TeamMemberData(Dictionary<string, object> data) : base(data)
	{
        // "no" is read without a key check, unlike the optional fields below.
        mNo = DataGetter.GetDictData<byte>(data, "no");

        if (data.ContainsKey("playKind"))
        {
            // Read as int and cast, so a number outside ePlayKind is kept as a raw enum value.
            mPlayKind = (ePlayKind) DataGetter.GetDictData<int>(data, "playKind");
        }

        if (data.ContainsKey("unitData"))
        {
            // The nested dictionary is wrapped in a UserUnitData. Without the key, the
            // UserUnitData property returns null.
            mUnitData = new UserUnitData(DataGetter.GetDictData<Dictionary<string, object>>(data, "unitData"));
        }

        if (data.ContainsKey("iconId"))
        {
            mIconId = DataGetter.GetDictData<uint>(data, "iconId");
        }

        if (data.ContainsKey("badgeClass"))
        {
            mBadgeClass = DataGetter.GetDictData<uint>(data, "badgeClass");
        }

        if (data.ContainsKey("badgeRanking"))
        {
            mBadgeRanking = DataGetter.GetDictData<uint>(data, "badgeRanking");
        }

        if (data.ContainsKey("memberKind"))
        {
            // Same int-to-enum cast as playKind; an absent key leaves eMemberKind at zero.
            mMemberKind = (eMemberKind) DataGetter.GetDictData<int>(data, "memberKind");
        }
    }

    public byte No
    {
        get
        {
            return mNo;
        }
    }

    public ePlayKind PlayKind
    {
        get
        {
            return mPlayKind;
        }
    }

    public eMemberKind MemberKind
    {
        get
        {
            return mMemberKind;
        }
    }

    public UserUnitData UserUnitData
    {
        get
        {
            return mUnitData;
        }
    }

    public uint IconId
    {
        get
        {
            return mIconId;
        }
    }

    public uint BadgeClass
    {
        get
        {
            return mBadgeClass;
        }
    }

    public uint BadgeRanking
    {
        get
        {
            return mBadgeRanking;
        }
    }
}
