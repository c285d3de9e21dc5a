/*
 * Describes one unit gain from the counts before and after a drop. Both counts are converted into
 * level progress via TorokkoUtil, and first acquisition and level-ups are flagged for result
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetUnitData : BaseData
{
	protected	const		int		LEVEL_MAX_COUNT	= -1;

	public		ulong		unitId{ get; protected set; }
	public		int			afterCount{	 get; protected set; }
	public		int			beforeCount{ get; protected set; }
	public		int			dropCount{   get; protected set; }

	public		int			beforeLevel{		get; protected set; }
	public		int			beforeLevelCurCount{get; protected set; }
	public		int			beforeLevelMaxCount{get; protected set; }
	public		int			afterLevel{			get; protected set; }
	public		int			afterLevelCurCount{	get; protected set; }
	public		int			afterLevelMaxCount{	get; protected set; }

	public		bool		newFlag{			get; protected set; }
	public		bool		isLevelup{			get; protected set; }

	public		bool 		newGetEffectCalc;
	public		bool		levelUpEffectCalc;

	public GetUnitData( Dictionary<string, object> data )
	{
		unitId			= DataGetter.GetDictData<ulong>(data, "unitId");
		beforeCount		= DataGetter.GetDictData<int>(data, "beforeCount");

		// If both keys exist, afterCount wins and dropCount is recomputed: beforeCount 3,
		// dropCount 2, afterCount 6 ends with dropCount 3. With neither key, both values stay 0.
		if( data.ContainsKey("dropCount") ){
			dropCount		= DataGetter.GetDictData<int>(data, "dropCount");
			afterCount	= beforeCount + dropCount;
		}

		if( data.ContainsKey("afterCount") ){
			afterCount	= DataGetter.GetDictData<int>(data, "afterCount");
			dropCount	= afterCount - beforeCount;
		}

		GetUnitParamater();
	}

	/// <summary>
	/// Lets subclasses fill the properties themselves, without parsing a dictionary.
	/// </summary>
	protected GetUnitData()
	{
		
	}

	private void GetUnitParamater()
	{
		int _beforeLevel, _beforeLevelCurCount, _beforeLevelMaxCount;
		TorokkoUtil.GetLevelParam( beforeCount, out _beforeLevel, out _beforeLevelCurCount, out _beforeLevelMaxCount );
		int _afterLevel, _afterLevelCurCount, _afterLevelMaxCount;
		TorokkoUtil.GetLevelParam( afterCount, out _afterLevel, out _afterLevelCurCount, out _afterLevelMaxCount );

		beforeLevel 		= _beforeLevel;
		beforeLevelCurCount = _beforeLevelCurCount;
		beforeLevelMaxCount = _beforeLevelMaxCount;
		afterLevel 			= _afterLevel;
		afterLevelCurCount 	= _afterLevelCurCount;
		afterLevelMaxCount 	= _afterLevelMaxCount;

		newFlag			=  beforeCount == 0 ? true : false;
		// A level-up counts only when the level changes and the new level is at least 2, so a
		// change into level 1 is never flagged.
		isLevelup		= (beforeLevel != afterLevel) && (afterLevel >= 2) ? true : false;

		// The public effect flags start false on each new record.
		newGetEffectCalc	= false;
		levelUpEffectCalc	= false;
	}
}
