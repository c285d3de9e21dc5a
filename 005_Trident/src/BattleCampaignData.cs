/*
 * Describes one battle campaign as sent by the server: ids and names plus start date, start time
 * and end time as strings. OnAfterDeserialize turns those strings into the DateTime properties and
 * derives DayNum from the server clock, so those properties hold their defaults until it has run.
 * eClass reuses the eClassKind values, so a start class can be cast between the two enums without
 * changing its number.
 */
using System;
using UnityEngine;

/// <summary>
/// バトルキャンペーンデータ
/// </summary>
[Serializable]
public class BattleCampaignData : BaseAPIDeserializeData
{
	/// <summary>開始クラス(StartClass). eClassKindと同じ値</summary>
	public enum eClass { CLASS_S = eClassKind.S, CLASS_A = eClassKind.A, CLASS_B = eClassKind.B, CLASS_C = eClassKind.C, CLASS_D = eClassKind.D }

	#region Fields

	[SerializeField]
	private uint battleCampaignId;
	[SerializeField]
	private uint mapId;
	[SerializeField]
	private string mapName;
	[SerializeField]
	private string name;
	[SerializeField]
	private string startDate;
	[SerializeField]
	private string startTime;
	[SerializeField]
	private string endTime;

	#endregion Fields
	#region Public Function

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleCampaignData()
	{
		// mapName is not set here and keeps its default null, unlike name, which starts as an
		// empty string.
		battleCampaignId = 0;
		mapId = 0;
		name = string.Empty;
		startDate = null;
		startTime = null;
		endTime = null;
	}

	#endregion Public Function
	#region Public Property

	/// <summary>
	/// バトルキャンペーンデータID
	/// </summary>
	public uint BattleCampaignId
	{
		get { return this.battleCampaignId; }
	}

	/// <summary>
	/// マップID
	/// </summary>
	public uint MapId
	{
		get { return this.mapId; }
	}

	/// <summary>
	/// マップ名
	/// </summary>
	public string MapName
	{
		get { return this.mapName; }
	}

	/// <summary>
	/// 名称
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}

	/// <summary>
	/// 開始日
	/// </summary>
	public DateTime StartDate { get; private set; }
	/// <summary>
	/// 開始時間
	/// </summary>
	public DateTime StartTime { get; private set; }
	/// <summary>
	/// 終了時間
	/// </summary>
	public DateTime EndTime { get; private set; }
	/// <summary>
	/// 初日を１日目としてここで計算する
	/// </summary>
	public int DayNum { get; private set; }

	#endregion Public Property

	/// <summary>
	/// デシリアライズ直後に日時を変換する
	/// </summary>
	public override void OnAfterDeserialize()
	{	// 開始日を DateTime型に変更
		DateTime tempDate;
		// TryParse returns false for a null or malformed string, so a missing startDate leaves
		// StartDate at DateTime.MinValue.
		if ( !DateTime.TryParse( this.startDate, out tempDate ) ) {
			tempDate = DateTime.MinValue;
		}
		// DayNum counts whole elapsed days plus one: with the server clock 1 day 23 hours after
		// StartDate, TimeSpan.Days is 1 and DayNum is 2, while on the start day itself it is 1.
		this.StartDate = tempDate;
		// 初日を１日目としてここで計算する
		this.DayNum = ( NetworkAPI.GetServerTime() - this.StartDate ).Days + 1;

		// 開始時間を DateTime型に変更
		DateTime tempTime;
		if ( !DateTime.TryParse( this.startTime, out tempTime ) ) {
			tempTime = DateTime.MinValue;
		}
		this.StartTime = tempTime;

		// 終了時間を DateTime型に変更
		DateTime tempEnd;
		if ( !DateTime.TryParse( this.endTime, out tempEnd ) ) {
			tempEnd = DateTime.MinValue;
		}
		this.EndTime = tempEnd;
	}
}
