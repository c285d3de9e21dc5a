using System.Collections;

/// <summary>
/// Changes one of the player's phrases.
/// </summary>

public class NetworkAPI_ChangePhrase : NetworkAPI_Base
{
    // URL
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/changePhrase");
    }

    // 成功時 (the caller stores the phrase itself)
    protected override void OnSuccess(ResponseData resData)
    {
    }

    // エラー時
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    /// <summary>
    /// 実行; no is the phrase slot number, as in the phrase1..phraseN keys of userPhraseData.
    /// </summary>
    public void Run(string phrase, int no, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        param["no"] = no;
        param["phrase"] = phrase;

        Run(param, false, onSuccess, onError, true);
    }
}
