/*
 * Carries a campaign map's id, dungeon kind and enemy list as serialized fields, and resolves the
 * master map entry for that id into mstMapData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルキャンペーンに使用するMap情報
/// </summary>
[System.Serializable]
public class BattleCampaignMapData : BaseAPIDeserializeData
{
	[SerializeField]
	private uint						mapId;				// mapID
	public uint							MapId				{ get { return mapId; } }				// mapID

	[SerializeField]
	private uint						dungeonKind;		// ダンジョン種類
	public uint							DungeonKind			{ get { return dungeonKind; } }

	[SerializeField]
	private List<CampaignEnemyData>		enemyList;			// 敵リスト
	public List<CampaignEnemyData>		EnemyList			{ get { return enemyList; } }

	/// <summary>
	/// Not serialized, so it stays null until SetMapData or OnAfterDeserialize runs.
	/// </summary>
	private MasterMap.MasterMapData		mstMapData;			// mstMap
	public MasterMap.MasterMapData		MstMapData			{ get { return mstMapData; } }


	//外部のListでMap情報取得した際呼ぶ
	public void SetMapData()
	{
		// Covers objects not built through deserialization; the master record is looked up by the
		// id's decimal string.
		mstMapData			= MasterMap.Get(this.mapId.ToString());
	}

	//====================================================================

	public override void OnAfterDeserialize()
	{
		mstMapData			= MasterMap.Get(this.mapId.ToString());
	}
}
