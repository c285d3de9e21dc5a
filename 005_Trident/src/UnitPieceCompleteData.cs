/*
 * Carries the ID of a newly obtained unit, either read from the unitId key of a server dictionary
 * or given directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニット新規取得データ
/// </summary>
public class UnitPieceCompleteData : BaseData 
{
	
	#region Member Valiables
	
	/// <summary>
	/// ユニットID
	/// </summary>
	public uint unitId
	{
		get;
		private set;
	}
	
	#endregion Member Valiables
	
	public UnitPieceCompleteData(Dictionary < string, object > data)
	{
		
		this.unitId = DataGetter.GetDictData<uint> ( data, "unitId" );
		
	}
	
	public UnitPieceCompleteData(uint _unitId)
	{
		unitId = _unitId;
	}
}
