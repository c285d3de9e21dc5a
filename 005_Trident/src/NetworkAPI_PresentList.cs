/*
 * Loads one page of the player's presents from present/list and turns the result into PresentData
 * objects kept in public fields. A true receive flag is sent as 1 and false as 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_PresentList : NetworkAPI_Base
{
	public ushort m_AgeCheckFlg;
	public List<PresentData> m_PresentList;
	public int m_Count;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("present/list");
	}

	public void Run(int _page, bool _receiveFlg, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable hs = new Hashtable();
		hs["userId"] = SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
		hs["page"] = _page;
		hs["receiveFlag"] = _receiveFlg ? 1 : 0;	// 0:未受け取りのプレゼント
        
		Run( hs, false, onSuccess, onError, false );	// クライアントからのプレゼント読み込みの場合falseでいい
	}

	protected override void OnSuccess(ResponseData resData)
	{
		if( !IsError() )
		{
			// The list is rebuilt on each successful call, so it holds only the latest page.
			// m_Count is read from the count field.
			m_PresentList = new List<PresentData>();
			Dictionary<string, object> result = resData.GetResult();
			m_Count = System.Convert.ToInt32(result["count"]);

			List<object> presentList = result["presentList"] as List<object>;

			// Each entry must be a Dictionary<string, object>, or the cast throws. Every
			// PresentData receives the server time from this response.
			for(int i=0; i<presentList.Count; i++)
			{
				PresentData p = new PresentData( (Dictionary<string, object>)presentList[i], resData.ServerTime );
				m_PresentList.Add( p );
			}
		}
	}
}
