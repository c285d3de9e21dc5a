/*
 * Extends the base grouping record with the main and sub team ids, read from the same dictionary
 * after the base constructor has run.
 */
using System.Collections.Generic;

public class GuildGroupingData : BaseGroupingData
{
  private ulong mMainTeamId;
  private ulong mSubTeamId;

  public GuildGroupingData(Dictionary<string, object> data) : base(data)
  {
    mMainTeamId = DataGetter.GetDictData<ulong>(data, "mainTeamId");
    mSubTeamId = DataGetter.GetDictData<ulong>(data, "subTeamId");
  }

  /// <summary>
  /// 対抗戦用メインチームID
  /// </summary>
  public ulong MainTeamId
  {
    get { return mMainTeamId; }
  }

  /// <summary>
  /// 対抗戦用サブチームID
  /// </summary>
  public ulong SubTeamId
  {
    get { return mSubTeamId; }
  }
}
