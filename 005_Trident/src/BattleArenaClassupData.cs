/*
 * Carries the arena rank thresholds: the lowest and highest first and second class pair used for
 * position calculation, the points for a second-class rank down or up, and the gauge size and name
 * of a promotion. Fields are private, filled by the deserializer through [SerializeField] and
 * exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleArenaClassupData : BaseAPIDeserializeData
{
	[SerializeField]
	private ArenaRankBadgeComponent.eClass minFirstClass;//ランク位置計算最小大分類ID
	[SerializeField]
	private uint minSecondClass;//ランク位置計算最小小分類ID
	[SerializeField]
	private ArenaRankBadgeComponent.eClass maxFirstClass;//ランク位置計算最大大分類ID
	[SerializeField]
	private uint maxSecondClass;//ランク位置計算最大小分類ID
	[SerializeField]
	private int rankdownPoint;//小分類ランクダウン pt
	[SerializeField]
	private int rankupPoint;//小分類ランクアップ pt
	[SerializeField]
	private int classupGaugeMax;//昇格 pt
	[SerializeField]
	private string classupName;//昇格の名称

	public BattleArenaClassupData()
	{
		// default(eClass) is the enum's zero value. classupGaugeMax and classupName are not set
		// here, so they are 0 and null until data is deserialized.
		minFirstClass = default(ArenaRankBadgeComponent.eClass);
		minSecondClass = 3;
		maxFirstClass = default(ArenaRankBadgeComponent.eClass);
		maxSecondClass = 3;
		rankdownPoint = 0;//小分類ランクダウン pt
		rankupPoint = 100;//小分類ランクアップ pt
	}

	public ArenaRankBadgeComponent.eClass MinFirstClass{get{ return minFirstClass;}}
	public uint MinSecondClass{get{ return minSecondClass;}}
	public ArenaRankBadgeComponent.eClass MaxFirstClass{get{ return maxFirstClass;}}
	public uint MaxSecondClass{get{ return maxSecondClass;}}
	public int RankdownPoint{get{ return rankdownPoint;}}
	public int RankupPoint{get{ return rankupPoint;}}
	public int ClassupGaugeMax{get{ return classupGaugeMax;}}
	public string ClassupName{get{ return classupName;}}

}
