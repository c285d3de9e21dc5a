/*
 * Holds one guild competition as delivered in JSON. The serializer fills the private fields, and
 * OnAfterDeserialize then parses the five time strings into DateTime properties, using
 * DateTime.MinValue for any that fail to parse. IsBonusTime compares the parsed bonus bounds with
 * a clock shifted by the server offset, so OnAfterDeserialize must have run before IsBonusTime
 * gives a meaningful answer.
 */
using System;
using UnityEngine;

//---------------------------------------------------------
/// <summary>
/// ギルドコンペ取得データ
/// </summary>
//---------------------------------------------------------
[Serializable]
public class GuildCompetitionData : BaseAPIDeserializeData {

	//! ギルド対抗戦開催ID
	[SerializeField]
	private uint guildCompetitionId;

	//! ギルド対抗戦名
	[SerializeField]
	private string name;

	//! マップID
	[SerializeField]
	private uint mapId;

	//! マップ名
	[SerializeField]
	private string mapName;

	//! ギルド点加点タイム開始時間
	[SerializeField]
	private string gpBonusStartTime;

	//! ギルド点加点タイム終了時間
	[SerializeField]
	private string gpBonusEndTime;

	//! ギルド対抗戦イベント開始日
	[SerializeField]
	private string startDate;

	//! ギルド対抗戦開始時刻
	[SerializeField]
	private string startTime;

	//! ギルド対抗戦終了時刻
	[SerializeField]
	private string endTime;

	//---------------------------------------------------------
	/// <summary>
	/// コンストラクタ
	/// </summary>
	//---------------------------------------------------------
	public GuildCompetitionData()
	{
		// The time strings start null, so if OnAfterDeserialize runs without data, each DateTime
		// property becomes DateTime.MinValue.
		this.guildCompetitionId = 0;
		this.mapId = 0;
		this.name = string.Empty;
		this.startDate = null;
		this.startTime = null;
		this.endTime = null;
	}

	//ギルド対抗戦開催ID
	public uint GuildCompetitionId
	{
		get { return this.guildCompetitionId; }
	}

	//ギルド対抗戦名
	public string Name
	{
		get { return this.name; }
	}

	//マップID
	public uint MapId
	{
		get { return this.mapId; }
	}

	//マップ名
	public string MapName
	{
		get { return this.mapName; }
	}

	//ギルド点加点タイム開始時間
	public DateTime BonusTimeStartTime { get; private set; }

	//ギルド点加点タイム終了時間
	public DateTime BonusTimeEndTime { get; private set; }

	//ギルド対抗戦イベント開始日
	public DateTime StartDate { get; private set; }

	//ギルド対抗戦開始時刻
	public DateTime StartTime { get; private set; }

	//ギルド対抗戦終了時刻
	public DateTime EndTime { get; private set; }

	//---------------------------------------------------------
	/// <summary>
	/// デシリアライズ後処理.
	/// </summary>
	//---------------------------------------------------------
	public override void OnAfterDeserialize()
	{
		//ギルド点加点タイム開始時間
		DateTime gpBonusStartTime;
		// TryParse uses the current culture and accepts dates, times or both; null, empty or
		// unparsable text returns false and the value is set to MinValue.
		if ( !DateTime.TryParse( this.gpBonusStartTime, out gpBonusStartTime ) )
		{
			gpBonusStartTime = DateTime.MinValue;
		}
		this.BonusTimeStartTime = gpBonusStartTime;

		//ギルド点加点タイム終了時間
		DateTime gpBonusEndTime;
		if ( !DateTime.TryParse( this.gpBonusEndTime, out gpBonusEndTime ) )
		{
			gpBonusEndTime = DateTime.MinValue;
		}
		this.BonusTimeEndTime = gpBonusEndTime;

		//ギルド対抗戦イベント開始日
		DateTime startDate;
		if ( !DateTime.TryParse( this.startDate, out startDate ) )
		{
			startDate = DateTime.MinValue;
		}
		this.StartDate = startDate;

		//ギルド対抗戦開始時刻
		DateTime startTime;
		// A time-only string such as "12:00" parses to 12:00:00 on the current local date, because
		// TryParse fills a missing date with today.
		if ( !DateTime.TryParse( this.startTime, out startTime ) )
		{
			startTime = DateTime.MinValue;
		}
		this.StartTime = startTime;

		//ギルド対抗戦終了時刻
		DateTime endTime;
		if ( !DateTime.TryParse( this.endTime, out endTime ) )
		{
			endTime = DateTime.MinValue;
		}
		this.EndTime = endTime;
	}

	//---------------------------------------------------------
	/// <summary>
	/// 現在加点時間か
	/// </summary>
	//---------------------------------------------------------
	public bool IsBonusTime()
	{
		// Server time is estimated as local DateTime.Now plus the offset that
		// NetworkAPI.GetDiffTimeFromServer returns.
		DateTime time = DateTime.Now + NetworkAPI.GetDiffTimeFromServer();
		// Both bounds are exclusive, so the exact start or end instant gives false. A MinValue
		// start lifts the lower limit. A MinValue end makes the check fail every time.
		if( this.BonusTimeStartTime < time && time < this.BonusTimeEndTime ){
			return true;
		}
		return false;
	}
}
