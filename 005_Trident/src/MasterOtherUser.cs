/*
 * Builds records for other players and their teams from parsed dictionaries. A member record adds
 * room number, ready state, icon and badge values to the base user data. A team record converts
 * its status byte and builds one member record per entry of memberList. A flat list row holds the
 * display fields of two members.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// The base constructor reads the common user fields from the same dictionary before the
/// member-specific keys here are read.
/// </summary>
public class OtherMemberData : UserData
	{
		/// <summary>
		/// メンバーコンストラクタ
		/// </summary>
		/// <param name="data"></param>
		public OtherMemberData(Dictionary<string, object> data)
		: base(data)
		{
			// 部屋番号
			this.no = DataGetter.GetDictData<byte>(data, "no");

	        // 現在の準備状況
			this.readyKind = DataGetter.GetDictData<Int32>(data, "readyKind");

			// アイコンID
			this.iconId = DataGetter.GetDictData<uint>(data, "iconId");

	        //階級
			this.badgeClass = DataGetter.GetDictData<uint>(data, "badgeClass");

	        //階級順位
			this.badgeRanking = DataGetter.GetDictData<uint>(data, "badgeRanking");
    }

		/// <summary>
		/// 部屋番号
		/// </summary>
		public byte no { get; private set; }

		/// <summary>
		/// 現在の準備状況
		/// </summary>
		public Int32 readyKind { get; private set; }

		/// <summary>
		/// アイコンID
		/// </summary>
		public UInt32 iconId { get; private set; }

		/// <summary>
		/// 階級
		/// </summary>
		public UInt32 badgeClass { get; private set; }

		/// <summary>
		/// 階級順位
		/// </summary>
    public UInt32 badgeRanking { get; private set; }

    /// <summary>
    /// 戦闘準備が出来ているかどうか
    /// </summary>
    public bool IsReady()
    {
        // Any readyKind equal to or greater than the integer value of eReadyKind.OK counts as
        // ready, not only an exact match.
        return (this.readyKind >= (int)eReadyKind.OK);
    }
}

/// <summary>
/// One row of a team list, holding the display fields of exactly two members plus the team status
/// text in public fields.
/// </summary>
public class OtherTeamDataList : BaseData
{
    public OtherTeamDataList(Dictionary<string, object> data)
    {
        // 編成チームデータ：メンバー1のプレイヤー画像情報
        this.viewFlag1 = DataGetter.GetDictData<uint>(data, "viewFlag1");

        // 編成チームデータ：メンバー1のアイコンID
        this.iconId1 = DataGetter.GetDictData<uint>(data, "iconId1");

        // 編成チームデータ：メンバー1の名前
        this.name1 = DataGetter.GetDictData<string>(data, "name1");

        // 編成チームデータ：メンバー2のプレイヤー画像情報
        this.viewFlag2 = DataGetter.GetDictData<uint>(data, "viewFlag2");

        // 編成チームデータ：メンバー2のアイコンID
        this.iconId2 = DataGetter.GetDictData<uint>(data, "iconId2");

        // 編成チームデータ：メンバー2の名前
        this.name2 = DataGetter.GetDictData<string>(data, "name2");

        // 編成チームデータ：チーム現在状態
        this.teamStatusName = DataGetter.GetDictData<string>(data, "teamStatusName");
    }

    // NetWorkLessTestのために追加
    public OtherTeamDataList()
    {
        // Fills every field with fixed placeholder values instead of reading any dictionary.
        this.viewFlag1 = 1;
        this.iconId1 = 1;
        this.name1 = "だみー１２３４５";
        this.viewFlag2 = 1;
        this.iconId2 = 1;
        this.name2 = "だみー２１２３４";
        this.teamStatusName = "準備中";
    }


    public uint viewFlag1;

    public uint iconId1;

    public string name1;

    public uint viewFlag2;

    public uint iconId2;

    public string name2;

    public string teamStatusName;
}

/// <summary>
/// 編成チーム情報
/// </summary>
public class OtherTeamData : BaseData
{
	public OtherTeamData(Dictionary<string, object> data)
	{
		// チームID
		this.teamId = DataGetter.GetDictData<UInt64>(data, "teamId");

		// チーム現在状態
		byte tmp = DataGetter.GetDictData<byte>(data, "status");
		// The byte is cast directly, so a number with no named eBattleStatus member still becomes
		// that numeric status.
		this.status = (eBattleStatus)tmp;

		// メンバー
		this.memberList = new List<OtherMemberData>();
		// memberList must be present and must be a list: the indexer throws on a missing key, and
		// a non-list value gives null, which then fails at Count. The members keep their order.
		List<object> memberList = data["memberList"] as List<object>;
		for (int i=0; i<memberList.Count; ++i)
		{
			this.memberList.Add(new OtherMemberData(memberList[i] as Dictionary<string, object>));
		}
  }

	/// <summary>
	/// チームID
	/// </summary>
  public UInt64 teamId { get; private set; }

	/// <summary>
	/// チームの状態
	/// </summary>
  public eBattleStatus status { get; private set; }

	/// <summary>
	/// メンバーリスト
	/// </summary>
  public List<OtherMemberData> memberList { get; private set; }
}
