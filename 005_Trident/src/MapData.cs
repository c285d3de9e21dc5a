using System.Collections.Generic;
using System;

/// <summary>
/// Only mapId and dungeonId are read. maxTeamCount and maxJoinCount are never set here and stay 0.
/// </summary>
public class MapData : BaseData
{
	public MapData(Dictionary<string, object> data)
	{
		this.mapId = DataGetter.GetDictData<UInt64>(data, "mapId");	
		this.dungeonId =  DataGetter.GetDictData<UInt64>(data, "dungeonId");	
	}

  /// <summary>
  /// マップ固有番号
  /// </summary>
  public UInt64 mapId { get; private set; }

  /// <summary>
  /// ダンジョン固有番号
  /// </summary>
  public UInt64 dungeonId { get; private set; }	

  /// <summary>
  /// 最大チーム数
  /// </summary>
  public ushort maxTeamCount { get; private set; }	

  /// <summary>
  /// 最大参加回数
  /// </summary>
  public ushort	maxJoinCount { get; private set; }	
}
