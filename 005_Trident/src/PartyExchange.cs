/*
 * Describes rows of the team recruitment list and the response that carries them. Rows either come
 * from JSON or are built locally from a display kind and active flag, for rows such as an empty
 * slot or a new-team entry. For JSON rows, OnAfterDeserialize parses the team id, copies the map
 * id, and turns the member kind byte into both MemberKind and a display kind. The array response
 * adds a team-creation flag read as a bool.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// メンバー募集チーム選抜画面　募集中チーム一覧表示用データ
/// </summary>
[Serializable]
public class OfferTeamListData : BaseAPIDeserializeData
{
    public OfferTeamListData()
    {}

    /// <summary>
    /// Local rows get no JSON values, so TeamId, MapId and the raw fields stay at their defaults
    /// and MemberKind is set to None.
    /// </summary>
    public OfferTeamListData(eDisplayKind kind, bool isActive = false)
    {
        m_DisplayKind = kind;
        m_IsActive = isActive;
        MemberKind = eMemberKind.None;
    }

    [SerializeField]
    private string teamId = null;

    /// <summary>
    /// Json上チームID
    /// </summary>
    public UInt64 TeamId
    {
        get;
        private set;
    }
    [SerializeField]
    private uint iconId = 0;
    /// <summary>
    /// アイコンID
    /// </summary>
    public uint IconId
    {
        get { return this.iconId; }
    }

    [SerializeField]
    private string leaderName = null;
    /// <summary>
    /// リーダー名
    /// </summary>
    public string LeaderName
    {
        get { return this.leaderName; }
    }

    [SerializeField]
    private uint level = 0;
    /// <summary>
    /// レベル
    /// </summary>
    public uint Level
    {
        get { return this.level; }
    }
    
    [SerializeField]
    private uint badgeClass = 0;
    /// <summary>
    /// 階級
    /// </summary>
    public uint BadgeClass
    {
        get { return this.badgeClass; }
    }

    [SerializeField]
    private uint badgeRanking = 0;
    /// <summary>
    /// 階級ランキング
    /// </summary>
    public uint BadgeRanking
    {
        get { return this.badgeRanking; }
    }

    [SerializeField]
    private byte memberKind = 0;

    [SerializeField]
    private uint mapId = 0;

    /// <summary>
    /// マップID
    /// </summary>
    public uint MapId
    {
        get;
        private set;
    } 

    /// <summary>
    /// メンバー種別
    /// </summary>
    public eMemberKind MemberKind
    {
        get;
        private set;
    }

    /// <summary>
    /// NonSerialized keeps the display kind and active flag out of JSON. They are set only by the
    /// local constructor or, for the display kind, by OnAfterDeserialize.
    /// </summary>
    [NonSerialized]
    private eDisplayKind m_DisplayKind = eDisplayKind.Empty;
    public eDisplayKind Kind
    {
        get { return this.m_DisplayKind; }
    }

    public enum eDisplayKind
    {
        Empty = 0, // 空き枠
        NewTeam, // 新規チーム作成
        Friends, // フレンドから
        Guild,  // ギルドメンバーから
        LineFriends, // Lineフレンドから
    }

    [NonSerialized]
    private bool m_IsActive = true;
    public bool IsActive
    {
        get { return this.m_IsActive; }
    }

    /// <summary>
    /// 解析処理
    /// </summary>
    public override void OnAfterDeserialize()
    {
        // teamId arrives as a string and becomes the numeric TeamId through ParseToUnsignedLong.
        this.TeamId = ParseToUnsignedLong(this.teamId);
        this.MapId = this.mapId;
        this.MemberKind = (eMemberKind)this.memberKind;
        // Friend, Guild and LineFriend map to their display kinds. Any other member kind, such as
        // None, leaves the display kind unchanged.
        switch (this.MemberKind)
        {
            case eMemberKind.Friend:
                m_DisplayKind = eDisplayKind.Friends;
                break;
            case eMemberKind.Guild:
                m_DisplayKind = eDisplayKind.Guild;
                break;
            case eMemberKind.LineFriend:
                m_DisplayKind = eDisplayKind.LineFriends;
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// 募集中チーム一覧表示用データ配列
/// </summary>
[Serializable]
public class OfferTeamListDataArray : BaseResponseData
{
    public OfferTeamListDataArray()
    {}

    /// <summary>
    /// 募集中チーム一覧
    /// </summary>
    [SerializeField]
    private List<OfferTeamListData> teamList;
    public List<OfferTeamListData> TeamList
    {
        get { return this.teamList; }
    }

    /// <summary>
    /// チーム作成フラグ
    /// </summary>
    [SerializeField]
    private int teamCreateFlag;
    public bool TeamCreateFlag
    {
        // Only the value 1 allows team creation; any other value gives false.
        get { return (this.teamCreateFlag == 1); }
    }
}
