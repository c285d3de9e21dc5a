/*
 * Deserialized member record whose string user id is converted to a number after deserialization;
 * an id that fails to parse becomes 0.
 */
using UnityEngine;

[System.Serializable]
public class BaseMemberData : BaseAPIDeserializeData
{
	[SerializeField]
	private string	userId;
	public ulong	UserId{ get; private set; }

	[SerializeField]
	private byte	no;
	public byte		No{ get { return this.no; } }

	public BaseMemberData() : base()
	{
	}

	public override void OnAfterDeserialize()
	{
		ulong uId;
		ulong.TryParse( this.userId, out uId );
		this.UserId = uId;
	}
}
