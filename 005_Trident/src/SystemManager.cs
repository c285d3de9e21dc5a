using UnityEngine;

/// <summary>
/// Gives the server URLs. The API and web page addresses come from the same game server address.
/// </summary>
public static class SystemManager
{	
	/// <summary>
	/// 設定したモードの対象の環境情報を取得する.
	/// </summary>
	public static Configuration.eSystemMode Mode
	{
		// Always returns Staging; nothing here chooses another mode.
		get
		{
			// 設定モードを返す
            return Configuration.eSystemMode.Staging;
		}
	}


	/// <summary>
    /// APIのURLを取得する
	/// </summary>
	public static string ApiURL
	{
		get
		{
            return LineConnectManager.GameServerUrl();
		}
	}

	/// <summary>
	/// WebページのURLを取得する.
	/// </summary>
	public static string WebPageURL
	{
		get
		{
            return LineConnectManager.GameServerUrl();
		}
	}

	/// <summary>
	/// ロビーサーバのURLを取得する.
	/// </summary>
	public static string LobbyURL
	{
		get
		{
            return LineConnectManager.LobbyServerUrl();
		}
	}

    /// <summary>
    /// APIのURLにAPIを結合したものを返す
    /// </summary>
    /// <param name="api">API(/user 等)</param>
    /// <returns></returns>
    public static string GetApiUrl( string api )
    {
        // Joined as given, with no separator added, so api should start with "/".
        return ApiURL + api;
    }
}
