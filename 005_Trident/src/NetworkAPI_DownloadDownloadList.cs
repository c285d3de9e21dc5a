using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マスタDLリストAPI
/// </summary>
public class NetworkAPI_DownloadDownloadList : NetworkAPI_Base
{
	//DLリスト
	private List<object> m_DownloadList;

	//=============================================================
	/// <summary>
	/// 実行.
	/// </summary>
	/// <param name="onSuccess">成功時.</param>
	/// <param name="onError">エラー時.</param>
	public void Run( System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
	{
		//通信パラメータ生成
		Hashtable hs = new Hashtable();
		hs["deviceKind"] = Util.GetOSType();
		// The same fixed value is sent by NetworkAPI_DownloadSetUserMasterVersion.
		hs["masterVersion"] = "200";

		// The last argument turns off the loading indicator for this request.
		Run( hs, false, onSuccess, onError, false );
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
		return SystemManager.GetApiUrl( "download/downloadList" );
	}
	
	/// <summary>
	/// 成功時.
	/// </summary>
	/// <param name="resData">レスポンス.</param>
	protected override void OnSuccess(ResponseData resData)
	{
		if( !IsError() )
		{
			Dictionary<string, object> result = m_baseResData.GetResult();
			m_BaseUrl = DataGetter.GetDictData<string>( result, "url" );
			m_DownloadVer = DataGetter.GetDictData<int>( result, "downloadVersion" );

			m_DownloadList = new List<object>();
			// Replaces the list created on the line above. The result is null if "downloadList" is
			// not a List<object>.
			m_DownloadList = result["downloadList"] as List<object>;
		}
	}

	/// <summary>
	/// エラー時.
	/// </summary>
	/// <param name="resData">レスポンス.</param>
	protected override void OnError(ResponseData resData)
	{
	}

	/// <summary>
	/// DLリストを取得する.
	/// </summary>
	/// <returns>The download list.</returns>
	public List<object> GetDownloadList()
	{
		return m_DownloadList;
	}
		
	/// <summary>
	/// 配列からディクショナリ型に戻す.
	/// </summary>
	public List<object> GetDownloadDatas()
	{
		Dictionary<string, Dictionary<string, object>> dict = new Dictionary<string, Dictionary<string, object>>();
		
		// Throws if an entry is not a dictionary or if two entries share a "path". The built
		// dictionary is not returned; the list comes back unchanged.
		foreach (Dictionary<string, object> d in m_DownloadList )
		{
			dict.Add( (string)d["path"], d);
		}

		return m_DownloadList;
	}
}
