/*
 * Reads a friend offer from a parsed dictionary. memberKind is always read and cast to
 * eMemberKind; dungeonKind is read only when its key is present and otherwise stays 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendOfferData : BaseData{
	public FriendOfferData(Dictionary<string, object> _dicData){

		if ( _dicData.ContainsKey( "dungeonKind" ) )
		{
			this.dungeonKind = DataGetter.GetDictData<uint>( _dicData, "dungeonKind" );
		}
		this.memberKind =  (eMemberKind)DataGetter.GetDictData<uint>( _dicData, "memberKind" );

	}

	public uint dungeonKind
	{
		get; private set;
	}
	public eMemberKind memberKind
	{
		get; private set;
	}

}
