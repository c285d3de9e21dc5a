/*
 * Receives response flags for battle campaign, guild competition and campaign battle-set results,
 * along with the running battle kind and a talk list. Each uint flag is exposed as a bool that is
 * true only when the value is exactly 1, so any other value reads as false.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleFrontInfoData : BaseResponseData
{
	[SerializeField]
	private uint						battleCampaignResultFlag;			// バトルキャンペーン結果 0:未報酬 1:報酬あり
	public bool	BattleCampaignResultFlag	{ get { return battleCampaignResultFlag == 1; } }

	// ギルド戦の結果発表プレゼントがもらえるかどうかのフラグ
	// =================================
	[SerializeField]
	private uint						guildCompetitionResultFlag;			// ギルド戦結果 0:未報酬 1:報酬あり
	public 	bool	GuildCompetitionResultFlag	{ get { return guildCompetitionResultFlag == 1; } }
	// =================================

	[SerializeField]
	private List<TalkListdData>				talkList;					// お祝いデータ
	public List<TalkListdData>	TalkList	{ get { return talkList; } }


	[SerializeField]
	private uint						battleKind;			// 実行されているバトルの種類
	/// <summary>
	/// The raw uint is cast to eBattleKind on every read, with no range check.
	/// </summary>
	public  eBattleKind					BattleKind			{ get { return (eBattleKind)battleKind; } }

	[SerializeField]
	private uint						battleCampaignBattleSetResultFlag;		// バトルキャンペーン報酬獲得時に会話表示 0:未報酬 1:報酬あり
	public bool	BattleCampaignBattleSetResultFlag	{ get { return battleCampaignBattleSetResultFlag == 1; } }

	//Listが存在しない場合ここで生成
	public void	OnAfterDeserialize()
	{
		// A list missing from the payload is replaced by an empty one, so callers can iterate
		// TalkList without a null check.
		if(TalkList == null)
		{
			talkList	= new List<TalkListdData>();
		}
		
	}
}
