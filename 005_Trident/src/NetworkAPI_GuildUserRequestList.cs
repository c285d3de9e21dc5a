/*
 * Fetches the list of guilds the user has applied to and converts it to GuildListData on request.
 * Run sends only the user id, and OnSuccess parses nothing. GetGuildListData later reads the
 * response stored in m_baseResData, so it belongs after the request has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------
// 所属ギルドページ　申請中リスト取得
//-----------------------------------------------------------------
public class NetworkAPI_GuildUserRequestList : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guild/userRequestList");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(
        Action<NetworkAPI_Base> _onSuccess,
        Action<NetworkAPI_Base> _onError)
    {
        Hashtable _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;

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
        // A missing guildList key gives an empty list, whereas an error gives null.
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
