/*
 * Shared placement record for map back objects, backgrounds and front objects. The number is
 * supplied by the caller, and the rest is read from the JSON row's partsId, pos, sca, rot and hm
 * entries. After construction only the position can change, through AddPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MasterMapObjectData
{
	public int number { get; private set; }
	public uint partsId { get; private set; }
	public Vector3 position { get; private set; }
	public Vector3 scale { get; private set; }
	public float rotation { get; private set; }
	/// <summary>
	/// Height map points as x/y pairs, kept in the order of the hm list.
	/// </summary>
	public Vector2[] heightMap { get; private set; }

	public MasterMapObjectData(int num, Dictionary<string, object> dict)
	{
		this.number = num;

		this.partsId = DataGetter.GetDictData<uint>(dict, "partsId");

		var posDict = DataGetter.GetDictData<Dictionary<string, object>>(dict, "pos");
		var x = DataGetter.GetDictData<float>(posDict, "x");
		var y = DataGetter.GetDictData<float>(posDict, "y");
		var z = DataGetter.GetDictData<float>(posDict, "z");
		this.position = new Vector3(x, y, z);

		var scaDict = DataGetter.GetDictData<Dictionary<string, object>>(dict, "sca");
		var sx = DataGetter.GetDictData<float>(scaDict, "x");
		var sy = DataGetter.GetDictData<float>(scaDict, "y");
		var sz = DataGetter.GetDictData<float>(scaDict, "z");
		this.scale = new Vector3(sx, sy, sz);

		this.rotation = DataGetter.GetDictData<float>(dict, "rot");

		var hmList = DataGetter.GetDictData<List<object>>(dict, "hm");
		// Writing .x and .y on heightMap[i] works because the elements of a struct array are
		// variables. Doing the same through a property or list indexer would only change a copy.
		this.heightMap = new Vector2[hmList.Count];

		for (int i = 0; i < hmList.Count; i++) {
			Dictionary<string, object> hmDict = (Dictionary<string, object>)hmList[i];

			this.heightMap[i].x = DataGetter.GetDictData<float>(hmDict, "x");
			this.heightMap[i].y = DataGetter.GetDictData<float>(hmDict, "y");
		}
	}

	/// <summary>
	/// Shifts the position by vec, which is the only way to change it from outside since the setter
	/// is private.
	/// </summary>
	public void AddPosition(Vector3 vec)
	{
		this.position += vec;
	}
}
