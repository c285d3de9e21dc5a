/*
 * Builds resource paths and model names by formatting numeric IDs into fixed patterns, and exposes
 * subfolders of the download data path. Each method is a single string.Format call with no checks,
 * so any ID is accepted and wider numbers simply print longer. The path properties call
 * Util.GetDownloadDataPath on every read and append a folder name.
 */
using System;

public class PathConst
{
	/// <summary>
	/// ステージモデルのモデル名を取得するメソッド
	/// </summary>
	public static string GetStageModelName( int id )
	{
		// The 00000 format zero-pads to five digits: id 12 gives st_00012, while 123456 gives
		// st_123456.
		return string.Format( "st_{0:00000}", id );
	}

	/// <summary>
	/// トロッコのモデル名を取得するメソッド
	/// </summary>
	public static string GetTrolleyModelName( int id )
	{
		return string.Format( "Debug/Model/Ride/tr_01/Prefab/tr_{0:0000}", id );
	}


	/// <summary>
	/// リプレイファイル名
	/// </summary>
	public static string GetReplayFormat( ulong _battleId )
	{
		// No padding is applied: battle ID 42 gives 42.rep.
		return string.Format( "{0}.rep", _battleId );
	}

	/// <summary>
	/// バトル用ユニットのパスを取得するメソッド
	/// </summary>
	public static string GetBattleUnitModelDirPath( UInt64 id )
	{
		// Produces the same string as GetUnitModelDirPath for the same ID, e.g. 7 gives
		// Debug/Model/Chara/ch_00007/Prefab/.
		return string.Format( "Debug/Model/Chara/ch_{0:00000}/Prefab/", id );
	}

	/// <summary>
	/// バトル用ユニットのモデル名を取得するメソッド
	/// </summary>
	public static string GetBattleUnitModelName( UInt64 id, int pos = 1 )
	{
		// pos defaults to 1 and is not padded: id 7 gives ch_00007_1.
		return string.Format( "ch_{0:00000}_{1}", id, pos );
	}

	/// <summary>
	/// ユニットモデルのパスを取得するメソッド
	/// </summary>
	public static string GetUnitModelDirPath( UInt64 id )
	{
		return string.Format( "Debug/Model/Chara/ch_{0:00000}/Prefab/", id );
	}


	/// <summary>
	/// ユニットモデルのモデル名を取得するメソッド
	/// </summary>
	public static string GetUnitModelName( UInt64 id )
	{
		return string.Format( "ch_{0:00000}", id );
	}

	#region ワールドマップ用

	/// <summary>
	/// ワールドマップチップのパスを取得するメソッド
	/// </summary>
	public static string GetWorldMapChipDirPath( uint id )
	{
		// Three-digit padding: id 3 gives worldmap/world_003.
		return string.Format( "worldmap/world_{0:000}", id );
	}

	/// <summary>
	/// 迷宮背景のフォルダパスを取得するメソッド
	/// </summary>
	public static string GetDungeonBackgroundDirPath()
	{
		return string.Format( "worldmap/dungeon" );
	}

	/// <summary>
	/// 迷宮背景のファイル名を取得するメソッド
	/// </summary>
	public static string GetDungeonBackgroundFileName( uint kind )
	{
		// kind is not padded: 2 gives bg2.
		return string.Format( "bg{0}", kind );
	}

	#endregion

	public enum eDebugStageID
	{
		FrontWall_01 = 1000,
		FrontWall_02 = 1010,
		FrontWall_03 = 1020,

		BackWall_01 = 1002,
		BackWall_02 = 1012,
		BackWall_03 = 1022,

		Ground_01 = 1001,
		Ground_02 = 1011,
		Ground_03 = 1021,

	}

	public enum eDebugTrolleyID
	{
		Tolley_01 = 100,
	}

	/// <summary>
	/// ステージモデルのフォルダパス
	/// </summary>
	public static string DIR_STAGE_DATA = "Debug/Model/Stage/st_01/Prefab/";

	#region FilePath

	/// <summary>
	/// 一時的にファイルにする必要のあるマスター
	/// </summary>
	public static readonly string FILENAME_MST_TIPS = "tips";

	#endregion
	/// <summary>
	/// The folder name is appended directly, with no separator inserted in between.
	/// </summary>
	public static string MST_DATA_PATH
	{
		get
		{
			string optionalPath = Util.GetDownloadDataPath();
			optionalPath += "master/";

			return optionalPath;
		}
	}

	public static string LOCAL_DLVER_PATH
	{
		get
		{
			string optionalPath = Util.GetDownloadDataPath();
			optionalPath += "dllist/";

			return optionalPath;
		}
	}

	public static string ICON_TEXT_PATH
	{
		get
		{
			string optionalPath = Util.GetDownloadDataPath();
			optionalPath += "icontext/";

			return optionalPath;
		}
	}
}
