/*
 * Reads a dungeon kind and a comma-separated string of map IDs into a mutable list that ClearMapId
 * shrinks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// マップデータ更新
/// </summary>
public class NewMapData : BaseData 
{
	#region Member Valiables
	
	/// <summary>
	/// ダンジョン種別
	/// </summary>
	public uint dungeonKind
	{
		get;
		private set;
	}
	
	/// <summary>
	/// マップIDのリスト
	/// </summary>
	public List<uint> mapIdList
	{
		get;
		private set;
	}
	#endregion
	
	public NewMapData(Dictionary<string, object> data)
	{
		
		this.dungeonKind = DataGetter.GetDictData<uint> (data, "dungeonKind");

		string strMapList = DataGetter.GetDictData<string>( data, "mapIds" );
		if (String.IsNullOrEmpty (strMapList) == true)
		{
			this.mapIdList = new List<uint>();
		}
		else
		{
			// For example, "3,7,12" gives [3, 7, 12]. uint.Parse throws on any entry it cannot
			// parse, including an empty one left by a trailing comma.
			this.mapIdList = strMapList.Split(',').Select(uint.Parse).ToList();
		}
	}

	/// <summary>
	/// リストからマップIDを削除
	/// </summary>
	/// <param name="id"></param>
	public void ClearMapId(uint id)
	{
		// Removes only the first matching ID and does nothing when the ID is absent.
		mapIdList.Remove(id);
	}
}
