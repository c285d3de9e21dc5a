/*
 * Response wrapper for the battle mode selection screen. It bundles the arena, campaign, guild
 * competition and normal dungeon summaries with the user's arena standing, the guild bingo flags,
 * the current battle kind, a weekly campaign ID and the list of unlocked battle modes. The
 * constructor sets nothing, so every field is as the deserializer leaves it. The only
 * post-processing is the unlock list guard in OnAfterDeserialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleModeSelectData : BaseResponseData, ISerializationCallbackReceiver
{
	[SerializeField]
	private BattleArenaData battleArenaData;
	[SerializeField]
	private UserBattleArenaData userBattleArenaData;
	[SerializeField]
	private BattleModeSelectBattleCampaignData battleCampaignData;
	[SerializeField]
	private BattleModeSelectGuildCompetitionData guildCompetitionData;
	[SerializeField]
	private BattleModeSelectDungeonSimpleData normalDungeonData;
	[SerializeField]
	private string rareTresultChallengeEndTime;
	[SerializeField]
	private int guildBingoOpenFlag;
	[SerializeField]
	private int guildBingoResultFlag;
	/// <summary>
	/// Unlike BattleArenaData, this stores the battle kind directly as the enum.
	/// </summary>
	[SerializeField]
	private eBattleKind battleKind;
	[SerializeField]
	private int weeklyCampaignId;
	[SerializeField]
	private List<uint> unlockBattleModeList;
	[SerializeField]
	private int battleCampaignUnlockFlag;

	public BattleModeSelectData(){}

	public BattleArenaData BattleArenaData{ get {return this.battleArenaData;}}
	public UserBattleArenaData UserBattleArenaData{ get {return this.userBattleArenaData;}}
	public BattleModeSelectBattleCampaignData BattleCampaignData{ get {return this.battleCampaignData;}}
	public BattleModeSelectGuildCompetitionData GuildCompetitionData{ get {return this.guildCompetitionData;}}
	public BattleModeSelectDungeonSimpleData NormalDungeonData{ get {return this.normalDungeonData;}}
	public string RareTresultChallengeEndTime{ get {return this.rareTresultChallengeEndTime;}}
	public int GuildBingoOpenFlag { get { return this.guildBingoOpenFlag; } }
	public int GuildBingoResultFlag { get { return this.guildBingoResultFlag; } }
	public eBattleKind BattleKind { get { return this.battleKind; } }
	public int WeeklyCampaignId { get { return this.weeklyCampaignId; } }
	/// <summary>
	/// The unlock list holds plain uint values, not UnlockBattleModeData objects.
	/// </summary>
	public List<uint> UnlockBattleModeList { get { return this.unlockBattleModeList; } }
	public int BattleCampaignUnlockFlag { get { return this.battleCampaignUnlockFlag; } }

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		if (unlockBattleModeList == null) 
		{
			// Replacing a missing list with an empty one lets callers test membership without a
			// null check.
			unlockBattleModeList = new List<uint>();
		}
	}
}
