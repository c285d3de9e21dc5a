/*
 * Reads one quest progress record from a server dictionary and looks up its master row by questId
 * right away, so MasterQuest must be loaded before these objects are built.
 */
using System.Collections.Generic;

// ユーザクエスト進行クラス

/// <summary>
/// ユーザの持つクエストデータ
/// </summary>
public class UserQuestData : BaseData
{
	public UserQuestData( Dictionary<string, object> data )
	{
		id = DataGetter.GetDictData<ulong>( data, "id", false );
		userId = DataGetter.GetDictData<ulong>( data, "userId" , false);
		questId = DataGetter.GetDictData<uint>( data, "questId" , false);
		dungeonId = DataGetter.GetDictData<uint> ( data, "dungeonId" , false);
		// Masterを取得
		Master = MasterQuest.Get(questId.ToString()); 		
	}

	// ////////////////////////////////////////////////
	// getter/setter

	/// <summary>
	/// マスター情報取得郡
	/// </summary>
	/// <value>The master.</value>
	public MasterQuest.MasterQuestData Master
	{
		get;
		private set;
	}
	public ulong id
	{
		get;
		private set;
	}
	public ulong userId
	{
		get;
		private set;
	}
	public uint questId
	{
		get;
		private set;
	}
	public uint dungeonId
	{
		get;
		private set;
	}

}
