/*
 * One save point from the API with an id, a name stored in the namae field and a registration
 * date. Both the id and the date arrive as strings.
 */
using UnityEngine;
using System;

[Serializable]
public class SavePointData : BaseAPIDeserializeData 
{
	[SerializeField]
	private string id;
	[SerializeField]
	private string namae;
	[SerializeField]
	private string registDate;

	public SavePointData()
	{

	}

	public ulong Id { get; private set; }
	public string SaveName { get { return this.namae; } }
	public DateTime SaveDate { get; private set; }

	/// <summary>
	/// Parses id and registDate; a value that fails to parse is stored as 0 or DateTime.MinValue
	/// instead of throwing.
	/// </summary>
	public override void OnAfterDeserialize()
	{
		ulong idBuf;
		
		ulong.TryParse(this.id, out idBuf);
		this.Id = idBuf;

		DateTime saveDateBuf;
		DateTime.TryParse(this.registDate, out saveDateBuf);
		this.SaveDate = saveDateBuf;
	}
}
