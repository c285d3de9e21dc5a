/*
 * Records an obtained unit id and looks up its master data, using the id's decimal string as the
 * key.
 */
using UnityEngine;
using System.Collections.Generic;

// 動物情報
public class GachaUnitData : BaseData
{

	public uint						unitId {get;private set;}					// 獲得した動物ID
	public MasterUnit.MasterUnitData Master {get;private set;}					// キャラマスター

	public GachaUnitData( Dictionary<string, object> data )
	{
		unitId			= DataGetter.GetDictData<uint>(data, "unitId");			// 獲得した動物ID
		Master			= MasterUnit.Get(unitId.ToString());
	}
}
