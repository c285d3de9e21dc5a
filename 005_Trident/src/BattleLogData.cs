/*
 * Holds one battle log entry: replay compatibility version, room type, battle id, join id, date
 * and entry data. After deserialization the id and date strings are parsed into ulong and
 * DateTime, and a zero room type is filled in from the master map of the entry's map id.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BattleLogData : BaseAPIDeserializeData
{
	[SerializeField]
	private ushort							majorVersion;					// replayデータの互換バージョン
	public	ushort							ReplayVersion		{ get { return majorVersion; } }
	
	[SerializeField]
	private uint							roomType;						// 行われた部屋のタイプ eRoomTypeと同期
	public uint								RoomType			{ get { return roomType; } }

	[SerializeField]
	private string							battleId;				// バトルID
	public ulong							BattleId			{ get; private set; }

	[SerializeField]
	private uint							joinId;					// 部屋を作ったorユーザー固有の番号
	public uint								JoinId				{ get { return joinId; } }

	[SerializeField]
	private string							battleDate;				// 戦闘日時
	public DateTime							BattleDate			{ get; private set; }


	[SerializeField]
	private EntryData						entryData;				// バトルのエントリーデータ
	public EntryData						EntryData			{ get { return entryData; } }

	/// <summary>
	/// Excluded from serialization, so it starts false and changes only through SetPlayStatus.
	/// </summary>
	[NonSerialized]
	private bool							alreadyPlayed;		// 再生済か否か
	public bool								AleadyPlayed		{ get { return alreadyPlayed; } }

	//////////
	public override void OnAfterDeserialize()
	{
		//ulong型でupしたくないため、文字列から数値化(桁溢れしない)
		ulong ul;
		// TryParse writes its default on failure, so an unparsable id gives BattleId 0 and an
		// unparsable date gives DateTime.MinValue.
		ulong.TryParse(battleId, out ul);
		BattleId = ul;
		//日付文字列を直接DateTypeにparse
		DateTime dat;
		DateTime.TryParse(battleDate, out dat);
		BattleDate = dat;


		//部屋のタイプが登録されていない場合はマップのマスタから登録
		if (roomType == 0)
		{
			// EntryData must be non-null here; if the master has no entry for the map, roomType
			// stays 0.
			MasterMap.MasterMapData data = MasterMap.Get(this.EntryData.MapId.ToString());
			if (data != null)
			{
				this.roomType = (byte)data.roomType;
			}
		}
	}

	//再生済を登録
	public void SetPlayStatus(bool _alreadyPlayed)
	{
		this.alreadyPlayed	= _alreadyPlayed;
	}
}
