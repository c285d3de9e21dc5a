/*
 * Edits guild settings and always sends userId. Each optional field is sent only when the caller
 * supplies it. The sentinels for "not sent" are null or empty for the name, null for description
 * and profile, and a negative number for approvalKind and iconId.
 */
using System;
using System.Collections;

//-----------------------------------------------------------------
// ギルド編成ページ　編集ボタン
//-----------------------------------------------------------------
public class NetworkAPI_GuildSetting : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guild/setting");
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
        Action<NetworkAPI_Base> _onError,
        string _guildName = null,
        string _description = null,
        string _profile = null,
        int _approvalKind = -1,
        int _iconId = -1)
    {
        Hashtable _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;

        // 渡された引数の値だけ引数に追加する
        if (!string.IsNullOrEmpty(_guildName))
        {
            // An empty name is left out, but an empty description or profile is still sent as an
            // empty string.
            _param["name"] = _guildName;
        }
        if (_description != null)
        {
            _param["description"] = _description;
        }
        if (_profile != null)
        {
            _param["profile"] = _profile;
        }
        // 0 counts as a value and is sent. Only negative values, such as the default -1, are left
        // out.
        if (_approvalKind >= 0)
        {
            _param["approvalKind"] = _approvalKind;
        }
        if (_iconId >= 0)
        {
            _param["iconId"] = _iconId;
        }

        Run(_param, false, _onSuccess, _onError);
    }
}
