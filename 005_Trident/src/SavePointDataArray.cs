/*
 * Response wrapper for the save point list. OnAfterDeserialize replaces a null list with an empty
 * one, so SavePointList can be iterated directly after deserialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SavePointDataArray : BaseResponseData , ISerializationCallbackReceiver
{
	[SerializeField]
	private List<SavePointData> savePointList;

	public SavePointDataArray()
	{
	}

	public List<SavePointData> SavePointList { get { return this.savePointList; } }
	public void OnBeforeSerialize(){}

	public void OnAfterDeserialize(){
		if( this.savePointList == null )
		{
			this.savePointList = new List<SavePointData>();
		}
	}

}
