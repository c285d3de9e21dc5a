using System;
using System.Collections;

/// <summary>
/// Reads another player's public information.
/// </summary>
public class NetworkAPI_UserGetUserInfo : NetworkAPI_BaseType<UserInfoData>
{
	static readonly string URL = SystemManager.GetApiUrl("user/getUserInfo");

	protected override string GetUrl() { return URL; }
	protected override void OnError(ResponseBase<UserInfoData> resData) {
		base.OnError(resData);
	}

	protected override void OnSuccess(ResponseBase<UserInfoData> resData) {
		base.OnSuccess(resData);
	}

	/// <summary>
	/// The looked-up user goes under friendUserId, as in the friend calls made from the same user
	/// detail view; userId is always the caller.
	/// </summary>
	public void Run(ulong friendUserId, Action<NetworkAPI_BaseType<UserInfoData>> onSuccess, Action<NetworkAPI_BaseType<UserInfoData>> onError)
	{
		Hashtable data = new Hashtable();
		data["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		data["friendUserId"] = friendUserId;

		Run(data, false, onSuccess, onError);
	}
}
