using System;
using UnityEngine;

/// <summary>
/// クラス報酬の1つ分のデータ。
/// </summary>
[Serializable]
public class InfoClassRewardData : NewRewardData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InfoClassRewardData()
	{
	}

	// クラス
	[SerializeField] private uint @class;
	/// <summary>ランク</summary>
	public uint Class { get { return this.@class; } }
	// ランク最低値
	[SerializeField] private uint firstClass;
	/// <summary>ランク最低値</summary>
	public uint FirstClass { get { return this.firstClass; } }
	// ランク最大値
	[SerializeField] private uint secondClass;
	/// <summary>ランク最大値</summary>
	public uint SecondClass { get { return this.secondClass; } }
}
