/*
 * Response wrapper for the arena info request. It holds the event data, the user's arena standing,
 * a challenge end time, two result flags and common popups. Unity calls OnAfterDeserialize after
 * filling the fields, and that hook ensures commonPopupData is never null for readers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleArenaInfoData : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private BattleArenaData battleArenaData;
	/// <summary>
	/// This UserBattleArenaData is a top-level type, not the class nested in
	/// BattleArenaFinalResultData.
	/// </summary>
	[SerializeField]
	private UserBattleArenaData userBattleArenaData;
	[SerializeField]
	private string rareTresultChallengeEndTime;
	[SerializeField]
	private int battleArenaClassupResultFlag;
	[SerializeField]
	private int battleArenaResultFlag;
	[SerializeField]
	private List<CommonPopupResponseData> commonPopupData;
	

	/// <summary>
	/// battleArenaClassupResultFlag is not set here, so it starts at 0 like battleArenaResultFlag.
	/// </summary>
	public BattleArenaInfoData()
	{
		this.battleArenaData = new BattleArenaData();
		this.userBattleArenaData = new UserBattleArenaData();
		this.rareTresultChallengeEndTime = string.Empty;
		this.battleArenaResultFlag = 0;
		this.commonPopupData = new List<CommonPopupResponseData>();
	}

	public BattleArenaData BattleArenaData { get { return this.battleArenaData; } }
	public UserBattleArenaData UserBattleArenaData { get { return this.userBattleArenaData; } }
	public string RareTresultChallengeEndTime { get { return this.rareTresultChallengeEndTime; } }
	public int BattleArenaClassupResultFlag { get { return this.battleArenaClassupResultFlag; } }
	public int BattleArenaResultFlag { get { return this.battleArenaResultFlag; } }
	public List<CommonPopupResponseData> CommonPopupData { get { return commonPopupData; } }

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		// Missing popup data becomes an empty list, so callers can iterate it without a null
		// check.
		if (commonPopupData == null)
		{
			commonPopupData = new List<CommonPopupResponseData>();
		}
	}
}
