/*
 * Holds a gacha's featured unit ids and the feature end time. They come either from five zero
 * placeholders or from a server dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ガチャ情報
public class GachaData : BaseData
{
	public List<uint>	m_PickupList {get;private set;}						// ピックアップリスト(表示に最大5匹)
	public DateTime		pickupEndTime {get;private set;}					// PU終了時間

	public GachaData()
	{
		// PUリスト取得
		m_PickupList = new List<uint>();
		// 一体だけ取得できないとガチャ行けないから仮に５匹取得しておく
		m_PickupList.Add(0);
		m_PickupList.Add(0);
		m_PickupList.Add(0);
		m_PickupList.Add(0);
		m_PickupList.Add(0);
		pickupEndTime = DateTime.MinValue;
	}


	/// <summary>
	/// Reads unitId1 to unitId5 in order and skips missing keys and zeros, so the list holds 0 to 5
	/// ids. For example, unitId1=101, unitId2=0, unitId3=205 gives [101, 205].
	/// </summary>
	public GachaData( Dictionary<string, object> data )
	{
		// PUリスト取得
		m_PickupList = new List<uint>();

		// 5体分処理
		if ( data.ContainsKey("unitId1") )		// 1体目
		{
			uint unitId1 = DataGetter.GetDictData<uint>(data, "unitId1");
			if ( unitId1 != 0 ){  m_PickupList.Add(unitId1);  }
		}
		if ( data.ContainsKey("unitId2") )		// 2体目
		{
			uint unitId2 = DataGetter.GetDictData<uint>(data, "unitId2");
			if ( unitId2 != 0 ){  m_PickupList.Add(unitId2);  }
		}
		if ( data.ContainsKey("unitId3") )		// 3体目
		{
			uint unitId3 = DataGetter.GetDictData<uint>(data, "unitId3");
			if ( unitId3 != 0 ){  m_PickupList.Add(unitId3);  }
		}
		if ( data.ContainsKey("unitId4") )		// 4体目
		{
			uint unitId4 = DataGetter.GetDictData<uint>(data, "unitId4");
			if ( unitId4 != 0 ){  m_PickupList.Add(unitId4);  }
		}
		if ( data.ContainsKey("unitId5") )		// 5体目
		{
			uint unitId5 = DataGetter.GetDictData<uint>(data, "unitId5");
			if ( unitId5 != 0 ){  m_PickupList.Add(unitId5);  }
		}

		// 日付取得
		try
		{
			// PU終了時間取得
			pickupEndTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "endTime"));
		}
		catch(System.Exception ex)
		{
			// Catching here means that a missing or unparsable endTime does not fail construction.
			Debug.Log(ex.ToString());
			// エラー時はPU情報無効
			pickupEndTime = DateTime.MinValue;
		}
	}
}
