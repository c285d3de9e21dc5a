using System;
using UnityEngine;

/// <summary>
/// ランキング報酬
/// </summary>
[Serializable]
public class InfoRankingRewardData : NewRewardData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoRankingRewardData()
	{
	}

	// ランキング開始
	[SerializeField] private uint startRanking;
	/// <summary>ランキング開始</summary>
	public uint StartRanking { get { return this.startRanking; } }
	// ランキング終了
	[SerializeField] private uint endRanking;
	/// <summary>ランキング終了</summary>
	public uint EndRanking { get { return this.endRanking; } }
}
