/*
 * Holds the guild competition state from a JSON response: the competition, the user's competition
 * data, the current map, two numeric flags and popup entries. For both flags, 1 means set.
 * ClassUpFlag clears its flag on the first read, so it reports true at most once per object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ギルド対抗戦リザルト情報.
[Serializable]
public class GuildCompetitionResultData : BaseResponseData
{
	[SerializeField]
	private InfoGuildCompetitionData    infoCompetitionData;	// 対抗戦実施状態（定期保守アナウンス用）.

	// ギルド対抗戦.
	[SerializeField]
	private GuildCompetitionData        competitionData;

	// ユーザーギルド対抗戦データ.
	[SerializeField]
	private UserGuildCompetitionData    guildCompetitionData;

	// 現在のギルドコンペ情報.
	[SerializeField]
	private GuildCompetitionMapData mapData;

	// ギルドの最高ランクが上がっていたらあげる.
	[SerializeField]
	private uint classUpFlag;

	// ギルドコンペのリザルト消化を行う.
	[SerializeField]
	private uint competitionResultFlag;

	// 逆モーダルの情報.
	[SerializeField]
	private List<CommonPopupData> commonPopupData;

	public InfoGuildCompetitionData InfoGuildCompetitionData
	{
		get
		{
			return this.infoCompetitionData;
		}
	}

	public GuildCompetitionData GuildCompetitionData
	{
		get
		{
			return this.competitionData;
		}
	}

	public UserGuildCompetitionData UserGuildCompetitionData
	{
		get
		{
			return this.guildCompetitionData;
		}
	}

	public GuildCompetitionMapData MapData
	{
		get
		{
			return this.mapData;
		}
	}

	public bool ClassUpFlag
	{
		get
		{
			bool isClassUp = ( this.classUpFlag == 1 );
			// Reading resets the stored value, so classUpFlag 1 gives true on the first read and
			// false after that.
			this.classUpFlag = 0;
			return isClassUp;
		}
	}

	public bool CompetitionResultFlag
	{
		get
		{
			// Any value other than 1 reads as false; unlike ClassUpFlag, this read leaves the flag
			// unchanged.
			return this.competitionResultFlag == 1;
		}
	}

	public List<CommonPopupData> CommonPopupData
	{
		get
		{
			return this.commonPopupData;
		}
	}
}
