/*
 * Battle log shared in chat, built from JSON by CreateResponse. JsonUtility fills the id string,
 * the map id and the time string. OnAfterDeserialize then converts the id to ulong and the time to
 * DateTime, which GetBattleLogDate formats for display.
 */
using UnityEngine;
using System;

/// <summary>
/// チャットのバトルログ共有データ
/// </summary>
[System.Serializable]
public class ChatBattleLogData : ISerializationCallbackReceiver
{
	//文字列として渡ってきているので、DataGetterのparseが対応していない64ビット型となることから文字列で取得する
	[SerializeField]
	private string						battleId;					// バトルID

	public ulong						BattleId		{get ; private set; }			// バトルID
	
	[SerializeField]
	private uint						mapId;						// バトルのマップID

	public uint							MapId			{ get { return mapId; } }		// バトルのマップID

	[SerializeField]
	private string						registTime;					// バトルの日時
	public	DateTime					RegistTime		{get; private set; }			// バトルの日時



	public static ChatBattleLogData CreateResponse(string json)
	{
		// Null or empty input returns null, as does JSON that throws while parsing.
		ChatBattleLogData data = null;

		//nullか
		if(string.IsNullOrEmpty(json) == true)
		{
			return data;
		}

		try
		{
			data = JsonUtility.FromJson<ChatBattleLogData>(json);
		}
		catch(Exception)
		{
		}

		return data;

	}


	/// <summary>
	/// 表示文字列取得
	/// </summary>
	public string GetBattleLogDate()
	{
		// The year is passed as two digits and month through minute as plain ints into the
		// localized format string.
		return string.Format(TextGetter.Get("Chat_Share_BattleLog_Date"), RegistTime.ToString("yy"), RegistTime.Month, RegistTime.Day, RegistTime.Hour, RegistTime.Minute);
	}


	public void	OnBeforeSerialize()
	{
	}
	
	//appendOblectによるdeserialzeが使用出来ないため、データを手動格納
	public void	OnAfterDeserialize()
	{
		//このデータに関してはDataGetterでのパース文が存在しない為、変換
		//ulong
		ulong ul;
		ulong.TryParse(battleId, out ul);
		// An unparsable id leaves BattleId at 0.
		BattleId	= ul;

		if(string.IsNullOrEmpty(registTime) == true)
		{
			// An empty time becomes tick zero, the minimum DateTime.
			RegistTime	= new DateTime(0);
		}else
		{
			RegistTime	= DateTime.Parse(registTime);
		}

	}

}
