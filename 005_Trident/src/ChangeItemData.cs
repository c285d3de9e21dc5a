/*
 * Builds one item-exchange record from a parsed dictionary. It reads ids, counts and reward fields
 * by key and turns optional start and end time strings into DateTime values.
 */
using System.Collections.Generic;
using System;

public class ChangeItemData : BaseData
{
  public ChangeItemData(Dictionary<string, object> data)
  {
    this.changeItemId = DataGetter.GetDictData<UInt64>(data, "changeItemId");
    this.itemId = DataGetter.GetDictData<uint>(data, "itemId");
    this.count = DataGetter.GetDictData<Int32>(data, "count");
    this.rewardKind = DataGetter.GetDictData<byte>(data, "rewardKind");
    this.rewardId = DataGetter.GetDictData<uint>(data, "rewardId");
    this.rewardCount = DataGetter.GetDictData<uint>(data, "rewardCount");

    string tmpStartTime = DataGetter.GetDictData<string>(data, "startTime");
    
    // A missing or empty time leaves startTime at default(DateTime), which is DateTime.MinValue. A
    // non-empty string that cannot be parsed makes DateTime.Parse throw.
    if (!string.IsNullOrEmpty(tmpStartTime))
    {
        this.startTime = DateTime.Parse(tmpStartTime);
    }

    string tmpEndTime = DataGetter.GetDictData<string>(data, "endTime");

    // endTime follows the same rule as startTime.
    if (!string.IsNullOrEmpty(tmpEndTime))
    {
        this.endTime = DateTime.Parse(tmpEndTime);
    }
  }

    public UInt64 changeItemId { get; private set; }

    public uint itemId { get; private set; }

    public Int32 count { get; private set; }

    public byte rewardKind { get; private set; }

    public uint rewardId { get; private set; }

    public uint rewardCount { get; private set; }

    public DateTime startTime { get; private set; }

    public DateTime endTime { get; private set; }
}
