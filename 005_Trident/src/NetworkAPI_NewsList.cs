/*
 * Fetches the board news list. On a successful response with no error, OnSuccess rebuilds
 * m_NewsList from the newsList array, one NewsData per element.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_NewsList : NetworkAPI_Base
{
	/// <summary>
	/// Null until the first success, then replaced with a new list on every success.
	/// </summary>
	public List<NewsData> m_NewsList;

	public ushort m_AgeCheckFlg;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("board/news");
	}
	
	public void Run( int _page, bool _receiveFlg, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onError, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (IsError() == false) {
			m_NewsList = new List<NewsData>(); 
			Dictionary<string, object> body = m_baseResData.GetResult();

			// The key must exist for the indexer, and each element must be a Dictionary<string,
			// object>; the explicit cast below throws otherwise.
			List<object> list = body["newsList"] as List<object>;
			for (int i=0; i<list.Count; i++) {
				NewsData newsData = new NewsData((Dictionary<string, object>)list[i]);
				m_NewsList.Add(newsData);
			}

		}
	}
}
