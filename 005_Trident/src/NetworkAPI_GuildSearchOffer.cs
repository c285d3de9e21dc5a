/*
 * Searches for recruiting guilds, filtered by approval kind, member count kind and rank, and turns
 * the response into GuildListData objects on demand. Run stores the member count filter so that
 * callers can read it back through SearchMemberCountKind. GetGuildListData reads the response held
 * in m_baseResData, so it is meant to be called after the request has completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------
// 所属ギルドページ　募集中ギルド一覧取得
//-----------------------------------------------------------------
public class NetworkAPI_GuildSearchOffer : NetworkAPI_Base
{
	/// <summary>
	/// Set at the start of each Run before sending, so it matches the filter of the most recent
	/// request.
	/// </summary>
	private int m_MemberCountKind;

	public int SearchMemberCountKind => m_MemberCountKind;

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guild/searchOffer");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(
        int _approvalKind,
        int _memberCountKind,
        int _rank,
        Action<NetworkAPI_Base> _onSuccess,
        Action<NetworkAPI_Base> _onError)
    {
		m_MemberCountKind = _memberCountKind;

        Hashtable _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;
        _param["approvalKind"] = _approvalKind;
        _param["memberCountKind"] = m_MemberCountKind;
        _param["rank"] = _rank;

        Run(_param, false,
            _onSuccess, _onError);
    }

    /// <summary>
    /// エラーの場合はnullを返します。
    /// </summary>
    public List<GuildListData> GetGuildListData()
    {
        if (IsError())
        {
            return null;
        }

        Dictionary<string, object> _result = m_baseResData.GetResult();
        var list = new List<GuildListData>();
        // A result without a guildList key yields an empty list, while an error yields null, so
        // callers can tell the two cases apart.
        if (_result.ContainsKey("guildList"))
        {
            var dataList = _result["guildList"] as List<object>;
            for (int i = 0; i < dataList.Count; i++)
            {
                list.Add(new GuildListData(dataList[i] as Dictionary<string, object>));
            }
        }

        return list;
    }
}
