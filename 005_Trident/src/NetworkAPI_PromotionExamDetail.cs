using System;
using System.Collections;

/// <summary>
/// Maps of the current promotion exam; the menu reads the result itself.
/// </summary>
public class NetworkAPI_PromotionExamDetail : NetworkAPI_Base
{
	protected override string GetURL() { return SystemManager.GetApiUrl("promotionexam/detail"); }

	protected override void OnSuccess(ResponseData resData) { }
	protected override void OnError(ResponseData resData) {
		base.OnError(resData);
	}

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError) {
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		Run(data, false, onSuccess, onError, true);
	}
}
