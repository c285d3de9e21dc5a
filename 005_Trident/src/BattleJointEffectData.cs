/*
 * Immutable record of a joint effect's destination child name, model id and optional tiling target
 * name. The two-argument constructor passes null for the tiling name.
 */
using UnityEngine;

/// <summary>
/// 結合エフェクトデータ
/// </summary>
public class BattleJointEffectData {
	public BattleJointEffectData(string destinationName,uint modelId,string tilingTargetName){
		DestinationName = destinationName;
		ModelId = modelId;
		TilingTargetName = tilingTargetName;
	}
	public BattleJointEffectData(string destinationName,uint modelId):this(destinationName,modelId,null){}

	public string DestinationName { get; private set; }
	public uint ModelId { get; private set; }
	public Vector3 OwnOffset{ get; private set; }
	public Vector3 TargetOffset { get; private set; }
	public string TilingTargetName{ get; private set; }
}
