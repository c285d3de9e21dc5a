/*
 * Popup content made of a message and a button label, filled by Unity serialization and exposed
 * read-only.
 */
using UnityEngine;
using System;

[Serializable]
public class CommonPopupData : BaseData
{
	[SerializeField]
	string message;
	[SerializeField]
	string btnName;

	public CommonPopupData()
	{
	}

	public string Message { get{ return this.message; } }
	public  string BtnName { get { return this.btnName; } }
}
