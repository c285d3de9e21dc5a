/*
 * Loads the enemy vehicle master from a JSON array into m_Dic, one MasterEnemyVehicleData per
 * element, keyed by enemyVehicleId as a decimal string. Each record copies its five fields as they
 * are. modelId and abilityId stay raw numbers and are not resolved against any other table here.
 */
using UnityEngine;
using System.Collections.Generic;
using CLMiniJSON;

/// <summary>
/// 敵機体マスター
/// </summary>
public class MasterEnemyVehicle : MasterBase<MasterEnemyVehicle, MasterEnemyVehicle.MasterEnemyVehicleData>
{
	public MasterEnemyVehicle() { }


	/// <summary>
	/// ファイルパスを生成
	/// </summary>
	protected override string makeFullPath(string fileName)
	{
		return PathConst.MST_DATA_PATH + fileName;
	}


	/// <summary>
	/// JSONのパース処理
	/// </summary>
	protected override bool onParse(string strJson)
	{
		List<object> topList = Json.Deserialize(strJson) as List<object>;

		for (int i = 0; i < topList.Count; ++i)
		{
			var dic = topList[i] as Dictionary<string, object>;
			var data = new MasterEnemyVehicleData(dic);
			// Key is the id as text: vehicle 7 is stored under "7".
			m_Dic.Add(data.enemyVehicleId.ToString(), data);
		}

		return true;
	}


	public class MasterEnemyVehicleData
	{
		//必要な部分だけ取り出し
		public MasterEnemyVehicleData(Dictionary<string, object> dic)
		{
			this.enemyVehicleId = DataGetter.GetDictData<uint>(dic, "enemyVehicleId");
			this.name = DataGetter.GetDictData<string>(dic, "name");
			this.description = DataGetter.GetDictData<string>(dic, "description");
			// Stored as plain uint ids; a missing or wrong id is not detected at load time by this
			// constructor.
			this.modelId = DataGetter.GetDictData<uint>(dic, "modelId");
			this.abilityId = DataGetter.GetDictData<uint>(dic, "abilityId");
		}

		public uint enemyVehicleId { get; private set; }

		public string name { get; private set; }
		public string description { get; private set; }

		public uint modelId { get; private set; }
		public uint abilityId { get; private set; }
	}
}
