using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルキャンペーンユーザデータ
/// </summary>
[Serializable]
public class UserBattleCampaignData : BaseData
{
	#region Fields

	// 開始クラス
	[SerializeField]
	private uint startClass;
	// 終了クラス
	[SerializeField]
	private uint finishClass;
	// ランキング
	[SerializeField]
	private uint ranking;
	// クラス内部ポイント値
	[SerializeField]
	private int point;
	// 100:2-0;011:1-1;001:0-2
	[SerializeField]
	private uint battleWinBit;
	// ダンジョン入場回数
	[SerializeField]
	private uint battleCount;
	// 現在のポイント
	[SerializeField]
	private uint battleSetPoint;
	// 最大ポイント
	[SerializeField]
	private uint battleSetPointMax;
	// 加算ゴールド
	[SerializeField]
	private uint rewardGold;
	// 加算エクスペリエンス
	[SerializeField]
	private uint rewardExp;
	// ランクアップメッセージ
	[SerializeField]
	private string rankupMessage;

	// 次のバトルセット挑戦可能時間
	[SerializeField]
	private string nextBattleSetTime;

	// バトルキャンペーン1回ごとのポイント表示情報
	[SerializeField]
	private List<InfoBattleSetListData> battleSetList;
	// バトルセットがすべて完了しているか
	[SerializeField]
	private uint battleSetAllDoneFlag;

	#endregion Fields
	#region Public Property

	/// <summary>
	/// 開始クラス
	/// </summary>
	public uint StartClass
	{
		get { return this.startClass; }
	}

	/// <summary>
	/// 終了クラス
	/// </summary>
	public uint FinishClass
	{
		get { return this.finishClass; }
	}

	/// <summary>
	/// ランキング
	/// </summary>
	public uint Ranking
	{
		get { return this.ranking; }
	}

	/// <summary>
	/// バトルキャンペーン内でのポイント ※クラスを移動すると０に戻る
	/// </summary>
	public int Point
	{
		// Reset to 0 when the class changes, per the property note, so it should not be compared
		// across classes.
		get { return this.point; }
	}

	/// <summary>
	/// バトルキャンペーン前半:後半のバトルビットフラグ
	/// </summary>
	public uint BattleWinBit
	{
		// Reading the field comment's examples: 100 is 2-0, 011 is 1-1, 001 is 0-2.
		get { return this.battleWinBit; }
	}

	/// <summary>
	/// ダンジョン入場回数
	/// </summary>
	public uint BattleCount
	{
		get { return this.battleCount; }
	}

	/// <summary>
	/// 現在のバトルシーケンス
	/// </summary>
	public uint BattleSetPoint
	{
		get { return this.battleSetPoint; }
	}

	/// <summary>
	/// 完了時のバトルシーケンス
	/// </summary>
	public uint BattleSetPointMax
	{
		get { return this.battleSetPointMax; }
	}

	/// <summary>
	/// 獲得報酬ゴールド
	/// </summary>
	public uint RewardGold
	{
		get { return this.rewardGold; }
	}

	/// <summary>
	/// 獲得報酬エクスペリエンス
	/// </summary>
	public uint RewardExp
	{
		get { return this.rewardExp; }
	}

	/// <summary>
	/// ランクアップメッセージ
	/// </summary>
	public string RankupMessage
	{
		get { return this.rankupMessage; }
	}

	/// <summary>
	/// 次のバトルセット挑戦可能時間
	/// </summary>
	public string NextBattleSetTime
	{
		// Kept as raw text, because no conversion to a time is done here.
		get { return this.nextBattleSetTime; }
	}

	/// <summary>
	/// バトルキャンペーン1回ごとのポイント表示情報
	/// </summary>
	public List<InfoBattleSetListData> BattleSetList
	{
		get { return this.battleSetList; }
	}

	/// <summary>
	/// バトルセットがすべて完了しているか
	/// </summary>
	public uint BattleSetAllDoneFlag
	{
		get { return this.battleSetAllDoneFlag; }
	}

	#endregion Public Property

	#region Programmer

	/// <summary>
	/// ポイント回復結果を反映する
	/// </summary>
	public void CurePoint( BattleCampaignCurePointResultData _cureApiResultData )
	{
		// A null result leaves the point unchanged. Otherwise the server's point replaces the
		// local value rather than being added to it.
		if ( _cureApiResultData != null )
		{
			this.point = _cureApiResultData.Point;
		}
	}

	#endregion Programmer

}
