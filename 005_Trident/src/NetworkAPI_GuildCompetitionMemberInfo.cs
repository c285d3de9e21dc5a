/*
 * Requests the member info of a given guild competition, typed as MemberGuildCompetitionDataArray.
 * OnSuccess and OnError only defer to the base class.
 */
using System;
using System.Collections;

/// <summary>
/// ギルド対抗戦に参加しているギルドの情報を取得する。
/// </summary>
public class NetworkAPI_GuildCompetitionMemberInfo : NetworkAPI_BaseType<MemberGuildCompetitionDataArray> {

    private static readonly string URL = SystemManager.GetApiUrl("guildcompetition/memberInfo");

    /// <summary>
    /// One Hashtable is reused across calls. Each Run overwrites both keys, so a repeated call
    /// sends the latest user and competition id.
    /// </summary>
    private Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl()
	{
		return URL;
	}

	protected override void OnError( ResponseBase<MemberGuildCompetitionDataArray> resData ) {
		base.OnError(resData);
	}

	protected override void OnSuccess( ResponseBase< MemberGuildCompetitionDataArray > resData ) {
		base.OnSuccess(resData);
	}
	
	
	public void Run(uint battleCampaignId, Action<NetworkAPI_BaseType<MemberGuildCompetitionDataArray>> onSuccess, Action<NetworkAPI_BaseType<MemberGuildCompetitionDataArray>> onError)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;
		// The argument is named battleCampaignId but is sent under the guildCompetitionId key.
		m_Parameter["guildCompetitionId"] = battleCampaignId;
		
		Run(m_Parameter, false, onSuccess, onError);
	}

}
