/*
 * Common API response fields, filled by Unity serialization and exposed read-only: maintenance
 * address and popup data.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseResponseData
{
	[SerializeField]
	protected string	url;
	public string		MaintenanceUrl{ get{ return this.url; } }

	[SerializeField]
	PopupJsonData popupData;
	public PopupJsonData PopupData {
		get {
			return popupData;
		}
	}
	
	protected BaseResponseData() : base()
	{
	}
}
