using System.Collections.Generic;

/// <summary>
/// こまごまAPI.
/// </summary>
public class NetworkAPI_DownloadSetUserMasterVersion : NetworkAPI_Base
{
	//DLリスト
	private List<object> m_DownloadList;

	// ダウンロード成功に伴って送るDLVersion
	public int m_PostDownloadVer { get; private set; }
	
	/// <summary>
	/// 実行.
	/// </summary>
	/// <param name="onSuccess">成功時.</param>
	/// <param name="onError">エラー時.</param>
	public void Run( int dlVer, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
	{
		// Kept so callers can read the version that was sent once the call finishes.
		m_PostDownloadVer = dlVer;
		//通信パラメータ生成
		System.Collections.Hashtable hs = new System.Collections.Hashtable();
		hs["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		hs["masterVersion"] = "200";
		// Sent as an int, while masterVersion is sent as a string.
		hs["downloadVersion"] = m_PostDownloadVer;

		// No loading indicator. OnError is empty, so only the caller's onError reacts to errors.
		Run(hs, false, onSuccess, onError, false);
	}

	/// <summary>
	/// ベースURL.
	/// </summary>
	public string m_BaseUrl { get; private set; }

	/// <summary>
	/// DLVer.
	/// </summary>
	public int m_DownloadVer { get; private set; }

	/// <summary>
	/// APIパス.
	/// </summary>
	/// <returns>The URL.</returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "download/setUserMasterVersion" );
	}
	
	/// <summary>
	/// 成功時.
	/// </summary>
	/// <param name="resData">レスポンス.</param>
	protected override void OnSuccess(ResponseData resData)
	{
	}

	/// <summary>
	/// エラー時.
	/// </summary>
	/// <param name="resData">レスポンス.</param>
	protected override void OnError(ResponseData resData)
	{
	}

}
