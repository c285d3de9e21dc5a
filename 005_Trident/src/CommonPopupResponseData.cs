/*
 * Holds the same message and button-label pair as CommonPopupData, but derives from
 * BaseAPIDeserializeData instead of BaseData.
 */
using System;

using UnityEngine;

[Serializable]
public class CommonPopupResponseData : BaseAPIDeserializeData
{
	[SerializeField]
	private string	message;
	[SerializeField]
	private string	btnName;

	public CommonPopupResponseData()
	{
	}
	
	public string Message { get{ return this.message; } }
	public string BtnName { get{ return this.btnName; } }
}
