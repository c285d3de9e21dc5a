/*
 * Calls the battle arena stamina endpoint with the player's id. On a success without error, it
 * copies any returned item list into PlayerManager.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_StaminaCharge : NetworkAPI_Base 
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("battlearena/stamina");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
		if(IsError() == false)
		{
			var body = resData.GetResult();
			// The item key is optional and an empty list is ignored, so the local items change
			// only when the server sends entries.
			if(body.ContainsKey("userItemList"))
			{
				var userItemList = DataGetter.GetDictData<List<object>>(body, "userItemList");
				if (userItemList.Count > 0)
				{
					PlayerManager.Instance.UpdateUserItemList(userItemList);
				}
			}			
		}
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onFailed)
	{
		Hashtable hash = new Hashtable();
		hash["userId"] = PlayerManager.Instance.myData.userId;
		Run(hash, false, onSuccess, onFailed);	
	}
}
