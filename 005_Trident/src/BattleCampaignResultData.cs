/*
 * Collects the battle-campaign result response: campaign info, the current campaign and the user's
 * record in it, map data, the previous campaign and previous user record, a cure-point increase,
 * the shared popups and two numeric server flags. The nested BattleCampaignData and
 * InfoBattleCampaignData parse their own date strings in their OnAfterDeserialize. This class has
 * no deserialization hook of its own, and its properties return the fields as filled, with the two
 * flags turned into bools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーンリザルトデータ
/// </summary>
[Serializable]
public class BattleCampaignResultData : BaseResponseData
{
	#region Fields

	[SerializeField]
	private InfoBattleCampaignData infoBattleCampaignData;
	[SerializeField]
	private BattleCampaignData battleCampaignData;
	[SerializeField]
	private UserBattleCampaignData userBattleCampaignData;
	[SerializeField]
	private BattleCampaignMapData mapData;
	/// <summary>
	/// This is stored as a number and read as a bool only through BattleCampaignResultFlag.
	/// </summary>
	[SerializeField]
	private uint battleCampaignResultFlag;
	[SerializeField]
	private BattleCampaignData prevBattleCampaignData;
	[SerializeField]
	private UserBattleCampaignData prevUserBattleCampaignData;
	// 聖堂ポイント増加
	[SerializeField]
	private int curePointKeen;
	[SerializeField]
	private uint battleCampaignBattleSetResultFlag;
	[SerializeField]
	private List<CommonPopupData> commonPopupData;

	#endregion Fields
	#region Public Property

	/// <summary>
	/// バトルキャンペーン情報
	/// </summary>
	public InfoBattleCampaignData InfoBattleCampaignData
	{
		get { return this.infoBattleCampaignData; }
	}

	/// <summary>
	/// 現在開催しているバトルキャンペーン
	/// </summary>
	public BattleCampaignData BattleCampaignData
	{
		get { return this.battleCampaignData; }
	}

	/// <summary>
	/// ユーザのバトルキャンペーンデータ
	/// </summary>
	public UserBattleCampaignData UserBattleCampaignData
	{
		get { return this.userBattleCampaignData; }
	}

	/// <summary>
	/// マップデータ
	/// </summary>
	public BattleCampaignMapData MapData
	{
		get { return this.mapData; }
	}

	/// <summary>
	/// バトルキャンペーンの最終結果か
	/// </summary>
	public bool BattleCampaignResultFlag
	{
		// Only exactly 1 reads as true, so 0, 2 or any other value reads as false.
		get { return this.battleCampaignResultFlag == 1; }
	}

	/// <summary>
	/// 前回のバトルキャンペーン情報
	/// </summary>
	public BattleCampaignData PrevBattleCampaignData
	{
		get { return this.prevBattleCampaignData; }
	}

	/// <summary>
	/// 前回のユーザバトルキャンペーン情報
	/// </summary>
	public UserBattleCampaignData PrevUserBattleCampaignData
	{
		get { return this.prevUserBattleCampaignData; }
	}

	/// <summary>
	/// 聖堂ポイント増加
	/// </summary>
	public int CurePointKeen
	{
		get { return this.curePointKeen; }
	}
	/// <summary>
	/// バトルキャンペーン報酬動画表示フラグ
	/// </summary>
	public bool BattleCampaignBattleSetResultFlag
	{
		// The same rule applies here: the bool is true only when the stored value is 1.
		get { return this.battleCampaignBattleSetResultFlag == 1; }
	}

	/// <summary>
	/// 表示可能な共通ポップアップリスト
	/// </summary>
	public List<CommonPopupData> CommonPopupData
	{
		get { return this.commonPopupData; }
	}

	#endregion Public Property
}
