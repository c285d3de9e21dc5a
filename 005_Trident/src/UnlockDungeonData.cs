/*
 * Carries the kind of a newly unlocked dungeon, either read from the dungeonKind key of a server
 * dictionary or passed in directly.
 */
using System.Collections.Generic;

/// <summary>
/// ダンジョン解放データ
/// </summary>
public class UnlockDungeonData : BaseData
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

	#endregion Member Valiables

	// インスタンス生成
	public UnlockDungeonData(Dictionary<string , object> data )
	{
	    this.dungeonKind = DataGetter.GetDictData<uint>( data, "dungeonKind" );
	}

	public UnlockDungeonData(uint uiDungeonKind)
	{
        this.dungeonKind = uiDungeonKind;
	}
}
