/*
 * Adds a player's number, play kind, unit id and unit level to the standard user data. After the
 * base post-deserialization step runs, the raw int play kind is cast to ePlayKind and exposed
 * through PlayKind.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BattleLogMemberData : StandardUserData
{
	[SerializeField]
	private	byte									no;						// プレイヤー番号
	public  byte									No						{ get { return no; } }

	[SerializeField]
	private int										playKind;				// ユーザー種別
	public  ePlayKind								PlayKind				{ get ; private set; }

	[SerializeField]
	private uint									unitId;					// ユニットID
	public	uint									UnitId					{ get { return unitId; } }

	[SerializeField]
	private uint									unitLevel;				// ユニットレベル
	public  uint									UnitLevel				{ get { return unitLevel; } }

	public override void OnAfterDeserialize()
	{
		base.OnAfterDeserialize();

		PlayKind			= (ePlayKind)playKind;
	}

}
