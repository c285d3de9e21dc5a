/*
 * Declares serializable response types for the guild competition: event info with parsed start and
 * end times, a list wrapper of member results, each member's result with a numeric user id parsed
 * from a string, and the user's own class, ranking and points. Raw JSON values land in private
 * SerializeField fields, and read-only properties expose them. The OnAfterDeserialize overrides
 * derive the values that need parsing, so those properties only hold real values after
 * deserialization has finished.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InfoGuildCompetitionData : BaseAPIDeserializeData
{
  /// <summary>
  /// Holds the raw id; the public property exposing it is named BattleCampaignId.
  /// </summary>
  [SerializeField] private uint guildCompetitionId; // ギルド対抗戦ID
  [SerializeField] private string name;             // ギルド対抗戦名
  [SerializeField] private string info;             // 概要詳細
  [SerializeField] private uint mapId;              // マップID
  [SerializeField] private string mapName;          // マップ名
  [SerializeField] private List<InfoDescriptionData> descriptionList; // 特攻情報
  [SerializeField] private List<InfoClassRewardListData> classRewardList; // クラス報酬情報
  [SerializeField] private List<InfoRankingRewardListData> rankingRewardList; // ランキング報酬情報
  [SerializeField] private string startTime;        // 開始日時
  [SerializeField] private string endTime;          // 終了日時
  [SerializeField] private string infoBtnName;      // インフォメーションボタンの名称

  public InfoGuildCompetitionData()
  {
    this.guildCompetitionId = 0;
    this.mapId = 0;
    this.name = string.Empty;
    this.startTime = null;
    this.endTime = null;
    this.infoBtnName = string.Empty;
  }

  /// <summary>
  /// ギルド対抗戦ID
  /// </summary>
  public uint BattleCampaignId
  {
    get
    {
      return this.guildCompetitionId;
    }
  }

  /// <summary>
  /// ギルド対抗戦名
  /// </summary>
  public string Name
  {
    get
    {
      return this.name;
    }
  }

  /// <summary>
  /// ギルド対抗戦概要詳細
  /// </summary>
  public string Info
  {
    get
    {
      return this.info;
    }
  }

  /// <summary>
  /// マップID
  /// </summary>
  public uint MapId
  {
    get
    {
      return this.mapId;
    }
  }

  /// <summary>
  /// マップ名
  /// </summary>
  public string MapName
  {
    get
    {
      return this.mapName;
    }
  }

  /// <summary>
  /// 特攻情報
  /// </summary>
  public List<InfoDescriptionData> DescriptionList
  {
    get
    {
      return this.descriptionList;
    }
  }

  /// <summary>
  /// クラス報酬情報
  /// </summary>
  public List<InfoClassRewardListData> ClassRewardList
  {
    get
    {
      return this.classRewardList;
    }
  }

  /// <summary>
  /// ランキング報酬情報
  /// </summary>
  public List<InfoRankingRewardListData> RankingRewardList
  {
    get
    {
      return this.rankingRewardList;
    }
  }

  /// <summary>
  /// 開始日時.
  /// 解析に失敗した場合はDateTime.MinValue
  /// </summary>
  public System.DateTime StartTime
  {
    // Set only by OnAfterDeserialize from startTime; before that it is default(DateTime).
    get;
    private set;
  }

  /// <summary>
  /// 終了日時.
  /// 解析に失敗した場合はDateTime.MinValue
  /// </summary>
  public System.DateTime EndTime
  {
    get;
    private set;
  }

  /// <summary>
  /// インフォメーションボタンの名称
  /// </summary>
  public string InfoBtnName
  {
    get
    {
      return this.infoBtnName;
    }
  }

  /// <summary>
  /// Turns the raw strings into StartTime and EndTime independently, using the current culture's
  /// date parsing, so callers can test for MinValue instead of catching an exception. For example,
  /// a null startTime leaves StartTime at DateTime.MinValue while a valid endTime still parses into
  /// EndTime.
  /// </summary>
  public override void OnAfterDeserialize()
  {
    System.DateTime sTime;
    // 開始日時の解析
    if(System.DateTime.TryParse(this.startTime, out sTime) == false)
    {
      // 日付の解析に失敗した場合
      sTime = System.DateTime.MinValue;
    }
    this.StartTime = sTime;
    // 終了日時の解析
    System.DateTime eTime;
    if(System.DateTime.TryParse(this.endTime, out eTime) == false)
    {
      // 日付の解析に失敗した場合
      eTime = System.DateTime.MinValue;
    }
    this.EndTime = eTime;
  }
}

/// <summary>
/// Wraps the member result list so it can be deserialized as one JSON object; it supports only
/// reading.
/// </summary>
[System.Serializable]
public class MemberGuildCompetitionDataArray : BaseResponseData, ISerializationCallbackReceiver
{
  [SerializeField] private List<MemberGuildCompetitionData> memberGuildCompetitionList; // メンバギルド対抗戦

  /// <summary>
  /// メンバギルド対抗戦
  /// </summary>
  public List<MemberGuildCompetitionData> MemberGuildCompetitionList
  {
    get { return this.memberGuildCompetitionList; }
  }

  public void OnBeforeSerialize()
  {
    // Serializing this type is not supported; the call only logs an error and leaves the data as
    // it is.
    UnityEngine.Debug.LogError("OnBeforeSerialize is not supported by " + this.GetType());
  }

  public void OnAfterDeserialize()
  {
    // An absent list is replaced by an empty one, so MemberGuildCompetitionList is non-null after
    // deserialization.
    if (memberGuildCompetitionList == null)
    {
      memberGuildCompetitionList = new List<MemberGuildCompetitionData>();
    }
  }
}

/// <summary>
/// One member's competition result; userId arrives as a string and is turned into the numeric
/// UserId.
/// </summary>
[System.Serializable]
public class MemberGuildCompetitionData : BaseAPIDeserializeData
{
  [SerializeField] private int point; // 獲得ポイント
  [SerializeField] private string userId;// プレイヤーID
  [SerializeField] private uint ranking;// ランキング
  [SerializeField] private string name;// プレイヤー名
  [SerializeField] private int level;// プレイヤーレベル
  [SerializeField] private uint iconId;// アイコンID
  [SerializeField] private uint badgeClass;// 階級
  [SerializeField] private uint badgeRanking;// 階級ランキング
  [SerializeField] private uint memberKind;// メンバー種別

  /// <summary>
  /// プレイヤーユーザーID。
  /// JSON文字列からの解析後に利用してください
  /// </summary>
  public ulong UserId
  {
    get;
    private set;
  }

  /// <summary>
  /// 獲得ポイント
  /// </summary>
  public int Point
  {
    get
    {
      return this.point;
    }
  }

  /// <summary>
  /// ランキング
  /// </summary>
  public uint Ranking
  {
    get
    {
      return this.ranking;
    }
  }

  /// <summary>
  /// プレイヤー名
  /// </summary>
  public string Name
  {
    get
    {
      return this.name;
    }
  }

  /// <summary>
  /// プレイヤーレベル
  /// </summary>
  public int Level
  {
    get
    {
      return this.level;
    }
  }

  /// <summary>
  /// アイコンID
  /// </summary>
  public uint IconId
  {
    get
    {
      return this.iconId;
    }
  }

  /// <summary>
  /// 階級
  /// </summary>
  public uint BadgeClass
  {
    get
    {
      return this.badgeClass;
    }
  }

  /// <summary>
  /// 階級ランキング
  /// </summary>
  public uint BadgeRanking
  {
    get
    {
      return this.badgeRanking;
    }
  }

  /// <summary>
  /// メンバー種別
  /// </summary>
  public uint MemberKind
  {
    get
    {
      return this.memberKind;
    }
  }

  public override void OnAfterDeserialize()
  {
    // プレイヤーユーザーIDを解析する
    ulong uid;
    // If userId is missing or not a valid ulong, UserId is not assigned and keeps its previous
    // value, which is 0 on a new instance. For example, "123" gives 123 and "abc" leaves 0.
    if(ulong.TryParse(this.userId, out uid) == true)
    {
      this.UserId = uid;
    }
  }
}

/// <summary>
/// The user's own competition standing, read straight from JSON with no parsing step of its own.
/// </summary>
[System.Serializable]
public class UserGuildCompetitionData : BaseAPIDeserializeData
{
  /// <summary>
  /// The @ prefix lets the C# keyword serve as the field name, so the JSON key is plain class.
  /// </summary>
  [SerializeField] private uint @class;	// クラス
  [SerializeField] private int classUpPoint; // 原級のためのポイント
  [SerializeField] private uint ranking; // ランキング
  [SerializeField] private int guildPoint;// ギルド総合ポイント

  /// <summary>
  /// クラス
  /// </summary>
  public uint Class
  {
    get
    {
      return this.@class;
    }
  }

  /// <summary>
  /// 原級のためのポイント
  /// </summary>
  public int ClassUpPoint
  {
    get
    {
      return this.classUpPoint;
    }
  }

  /// <summary>
  /// ランキング
  /// </summary>
  public uint Ranking
  {
    get
    {
      return this.ranking;
    }
  }

  /// <summary>
  /// ギルド総合ポイント
  /// </summary>
  public int GuildPoint
  {
    get
    {
      return this.guildPoint;
    }
  }
}
