/*
 * Holds a map used in the guild competition, deserialized from JSON. After deserialization it
 * looks up the matching master map record by mapId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ギルド対抗戦攻略クエストデータ.
[Serializable]
public class GuildCompetitionMapData : BaseAPIDeserializeData
{
	// マップID.
	[SerializeField]
	private uint mapId;

	// ダンジョン区分.
	[SerializeField]
	private uint dungeonKind;

	// 敵リスト.
	[SerializeField]
	private List<CampaignEnemyData> enemyList;

	// マスタマップデータ.
	private MasterMap.MasterMapData mstMapData;

	public uint MapId
	{
		get
		{
			return mapId;
		}
	}

	public uint DungeonKind
	{
		get
		{
			return dungeonKind;
		}
	}

	public List<CampaignEnemyData> EnemyList
	{
		get
		{
			return this.enemyList;
		}
	}

	public MasterMap.MasterMapData MstMapData
	{
		get
		{
			return this.mstMapData;
		}
	}

	public override void OnAfterDeserialize()
	{
		// mstMapData is not serialized, so it is set only here. The key is mapId's decimal text,
		// e.g. mapId 120 looks up "120".
		this.mstMapData = MasterBase<MasterMap,MasterMap.MasterMapData>.Get( mapId.ToString() );
	}
}
