/*
 * Fetches one page of admin board info. Run sends the user id and the page number. On a success
 * with no error, OnSuccess stores maxPage and rebuilds m_AdminInfoList from infoList.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BoardInfoList : NetworkAPI_Base
{
	public ushort m_AgeCheckFlg;
	/// <summary>
	/// Read from maxPage on each successful response and left unchanged on an error.
	/// </summary>
	public int m_MaxPage;
	public List<AdminInfoData> m_AdminInfoList;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("board/info");
	}
	
	public void Run( int _page, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError )
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		hash["page"] = _page;
		Run(hash, false, onSuccess, onError, false);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if (IsError() == false) {
			m_AdminInfoList = new List<AdminInfoData>();
			Dictionary<string, object> body = m_baseResData.GetResult();

			m_MaxPage = DataGetter.GetDictData<int>(body, "maxPage");
			// One url is read per response and passed to every AdminInfoData built below.
			string url = body["url"] as string;

			List<object> list = body["infoList"] as List<object>;
			for (int i=0; i<list.Count; i++) {
				AdminInfoData adminInfoListData = new AdminInfoData(url, (Dictionary<string, object>)list[i]);
				m_AdminInfoList.Add(adminInfoListData);
			}
		}
	}
}
