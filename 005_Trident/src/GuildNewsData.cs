using System;
using System.Collections.Generic;

/// <summary>
/// ギルドニュース.
/// クラスごとのレベルアップ・クラスアップ状況からなるリスト.
/// </summary>
public class GuildNewsData : BaseData
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_dicData">辞書データ.</param>
	public GuildNewsData( Dictionary<string, object> _dicData )
	{
		// DateTime.Parse throws on a missing or malformed date, so one bad date makes the whole
		// news entry fail to build.
		this.Title			        = DataGetter.GetDictData<string>  ( _dicData,  "title" );
		this.Message			    = DataGetter.GetDictData<string>  ( _dicData,  "message" );
		this.Date			        = DateTime.Parse( DataGetter.GetDictData<string>( _dicData,  "date" ) );
	}

	/// <summary>
	/// タイトル.
	/// </summary>
	public string Title
	{
		get; private set;
	}

	/// <summary>
	/// メッセージ.
	/// </summary>
	public string Message
	{
		get; private set;
	}

	/// <summary>
	/// 日付.
	/// </summary>
	public DateTime Date
	{
		get;
		private set;
	}

}
