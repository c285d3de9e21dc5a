/*
 * Records one icon the user owns, built either from a server dictionary's iconId or directly from
 * an id.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザの持つアイコンデータ
/// </summary>
public class UserIconData : BaseData
{
	public UserIconData( Dictionary<string,object> data )
	{
		iconId = DataGetter.GetDictData<uint>( data, "iconId" ,false );
	}

	public UserIconData( uint id )
	{
		iconId = id;
	}

	// ////////////////////////////////////////
	// getter / setter

	public uint iconId
	{
		get;
		private set;
	}
}
