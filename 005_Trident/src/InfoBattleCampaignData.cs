/*
 * Describes a battle campaign for the information screen: ids, map and campaign names, period
 * text, description entries, class and ranking reward tables, start and end times and a button
 * label. Start and end times arrive as strings and are parsed into DateTime properties in
 * OnAfterDeserialize, and until that runs StartTime and EndTime hold default(DateTime). The reward
 * tables nest one level deep, with each list entry holding its own reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーン情報データ
/// </summary>
[Serializable]
public class InfoBattleCampaignData : BaseAPIDeserializeData
{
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
	private string info;
	[SerializeField]
	private List<InfoDescriptionData> descriptionList;
	[SerializeField]
	private List<InfoClassRewardListData> classRewardList;
	[SerializeField]
	private List<InfoRankingRewardListData> rankingRewardList;
	[SerializeField]
	private string startTime;
	[SerializeField]
	private string endTime;
	[SerializeField]
	private string infoBtnName;

	#endregion Fields
	#region Public Function

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoBattleCampaignData()
	{
		// mapName, info and the three lists are not set here and stay null until data is filled
		// in, while name and infoBtnName start as empty strings.
		battleCampaignId = 0;
		mapId = 0;
		name = string.Empty;
		startTime = null;
		endTime = null;
		infoBtnName = string.Empty;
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
	/// 開催中期間表示で使用
	/// </summary>
	public string Info
	{
		get { return this.info; }
	}

	/// <summary>
	/// 詳細情報リスト
	/// </summary>
	public List<InfoDescriptionData> DescriptionList
	{
		get { return this.descriptionList; }
	}

	/// <summary>
	/// クラス報酬情報リスト
	/// </summary>
	public List<InfoClassRewardListData> ClassRewardList
	{
		get { return this.classRewardList; }
	}

	/// <summary>
	/// ランキング報酬情報リスト
	/// </summary>
	public List<InfoRankingRewardListData> RankingRewardList
	{
		get { return this.rankingRewardList; }
	}

	/// <summary>
	/// 開始時間
	/// </summary>
	public DateTime StartTime { get; private set; }
	/// <summary>
	/// 終了時間
	/// </summary>
	public DateTime EndTime { get; private set; }
	/// <summary>
	/// 詳細情報ボタン文言
	/// </summary>
	public string InfoBtnName
	{
		get { return this.infoBtnName; }
	}

	#endregion Public Property

	/// <summary>
	/// デシリアライズ直後に日時を変換する
	/// </summary>
	public override void OnAfterDeserialize()
	{
		// 開始時間を DateTime型に変更
		DateTime tempTime;
		// A null or unparsable startTime gives DateTime.MinValue, so a missing time can be
		// recognized by that value.
		if ( !DateTime.TryParse( this.startTime, out tempTime ) ) {
			tempTime = DateTime.MinValue;
		}
		this.StartTime = tempTime;

		// 終了時間を DateTime型に変更
		DateTime tempEnd;
		// endTime follows the same rule and falls back to DateTime.MinValue.
		if ( !DateTime.TryParse( this.endTime, out tempEnd ) ) {
			tempEnd = DateTime.MinValue;
		}
		this.EndTime = tempEnd;
	}

}
