/*
 * Deserializes a team ID and a competition name from JSON with Unity's JsonUtility. CreateResponse
 * is the entry point; once JsonUtility has filled the string fields, OnAfterDeserialize turns the
 * teamId text into the numeric TeamId.
 */
using System;
using UnityEngine;

// ギルド依頼関連data.
[Serializable]
public class ChatRequestCooperationData : ISerializationCallbackReceiver
{
	// チームID文字列.
	[SerializeField]
	private string teamId;

	// チームID.
	public ulong TeamId
	{
		get; private set;
	}

	// ギルドコンペティション名.
	[SerializeField]
	private string guildCompetitionName;

	public string GuildCompetitionName
	{
		get
		{
			return this.guildCompetitionName;
		}
	}

	public static ChatRequestCooperationData CreateResponse(string json)
	{
		ChatRequestCooperationData result = null;

		if ( string.IsNullOrEmpty( json ) )
		{
			// リザルト
			return result;
		}

		// Malformed JSON makes FromJson throw, and the catch turns that into a null result, the
		// same as empty input.
		try
		{
			// パース
			result = JsonUtility.FromJson<ChatRequestCooperationData>( json );
		}
		catch ( Exception )
		{
			// リザルト
			return result;
		}

		// リザルト
		return result;
	}

	/// <summary>
	/// シリアライズ前処理.
	/// </summary>
	public void OnBeforeSerialize()
	{
	}

	// デシリアライズ後処理.
	public void OnAfterDeserialize()
	{
		ulong teamId;
		// TryParse leaves 0 for null, empty, non-numeric or out-of-range text, so TeamId then
		// reads 0.
		ulong.TryParse( this.teamId, out teamId );
		this.TeamId = teamId;
	}
}
