using System.Collections;

/// <summary>
/// Equips another user icon.
/// </summary>

public class NetworkAPI_ChangeIcon : NetworkAPI_Base
{
    // URL
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/changeIcon");
    }

    // 成功時 (the caller stores the icon to equip itself)
    protected override void OnSuccess(ResponseData resData)
    {
    }

    // エラー時
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    /// <summary>
    /// 実行
    /// </summary>
    public void Run(uint iconId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["iconId"] = iconId;

        Run(param, false, onSuccess, onError, true);
    }
}
