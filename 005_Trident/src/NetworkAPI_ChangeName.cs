using System.Collections;

/// <summary>
/// Changes the player's name.
/// </summary>

public class NetworkAPI_ChangeName : NetworkAPI_Base
{
    // URL
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/changeName");
    }

    // 成功時 (the caller stores the new name itself)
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
    public void Run(string name, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["name"] = name;

        Run(param, false, onSuccess, onError, true);
    }
}
