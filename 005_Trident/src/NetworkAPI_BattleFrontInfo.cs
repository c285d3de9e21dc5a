/*
 * Requests battlefront info for the current player with only the user id; success and error go
 * straight to the base class.
 */
using System.Collections;

public class NetworkAPI_BattleFrontInfo : NetworkAPI_BaseType<BattleFrontInfoData>
{
	static readonly string URL = SystemManager.GetApiUrl("battlefront/info");

	/// <summary>
	/// Every Run on this instance reuses this table, and only userId is ever written to it.
	/// </summary>
	Hashtable m_Parameter = new Hashtable();

	protected override string GetUrl() { return URL; }

	protected override void OnError( ResponseBase<BattleFrontInfoData> resData)
	{
		base.OnError(resData);
	}

	protected override void OnSuccess(  ResponseBase<BattleFrontInfoData> resData)
	{
		base.OnSuccess(resData);
	}

	public void Run(
		System.Action<NetworkAPI_BaseType<BattleFrontInfoData>> onSuccess,
		System.Action<NetworkAPI_BaseType<BattleFrontInfoData>> onError
		)
	{
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		this.Run(m_Parameter, false, onSuccess, onError);
	}
}
