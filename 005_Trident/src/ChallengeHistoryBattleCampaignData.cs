using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーン挑戦履歴データ
/// </summary>
[Serializable]
public class ChallengeHistoryBattleCampaignData : BaseAPIDeserializeData
{
	// 通算の挑戦No
	[SerializeField] private uint no;
	// ランクアップフラグ
	[SerializeField] private uint rankupFlag;
	// リザルト時点でのポイント
	[SerializeField] private uint battleSetPoint;
	// リザルト時点でポイントの最大値
	[SerializeField] private uint battleSetPointMax;
	// 通算のダンジョン挑戦回数
	[SerializeField] private uint battleCount;
	// バトルセットリスト
	[SerializeField] private List<InfoBattleSetListData> battleSetList;


	//////////////////////////////////////////////
	// 公開プロパティ

	/// <summary>通算の挑戦No</summary>
	public uint No { get { return this.no; } }
	/// <summary>ランクアップフラグ</summary>
	public uint RankupFlag { get { return this.rankupFlag; } }
	/// <summary>リザルト時点でのポイント</summary>
	public uint BattleSetPoint { get { return this.battleSetPoint; } }
	/// <summary>リザルト時点でポイントの最大値</summary>
	public uint BattleSetPointMax { get { return this.battleSetPointMax; } }
	/// <summary>通算のダンジョン挑戦回数</summary>
	public uint BattleCount { get { return this.battleCount; } }
	/// <summary>バトルセットリスト</summary>
	public List<InfoBattleSetListData> BattleSetList { get { return this.battleSetList; } }
	// 公開プロパティ
	//////////////////////////////////////////////

}
