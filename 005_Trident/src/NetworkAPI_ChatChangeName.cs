/*
 * Renames a chat group. Run records the requested name and group id and sends them with the user
 * id, and OnSuccess overwrites the stored name with the one the server returns. Callers read both
 * values back through the two getters.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_ChatChangeName : NetworkAPI_Base
{
	string m_strChangeName;
	/// <summary>
	/// Keeps the group id from the last Run, so GetChangeChatGroupId tells which group the stored
	/// name belongs to.
	/// </summary>
	ulong  m_ChatGroupId; // リクエスト時に使用したグループID

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("chat/changeName");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> body = resData.GetResult();
		
		// 返ってきた名前を保持
		m_strChangeName = DataGetter.GetDictData<string>(body, "name");
	}
	
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	
	// チャット名変更APIコール
	public void Run( ulong _chatGroupId, string _name, System.Action<NetworkAPI_Base> _onSuccess, System.Action<NetworkAPI_Base> _onError )
	{
		// Stored before sending, so GetChangeName returns the requested name until a success
		// replaces it with the server's name.
		m_strChangeName = _name;
		m_ChatGroupId = _chatGroupId;

		Hashtable hash = new Hashtable();
		hash["userId"]      = PlayerManager.Instance.myData.userId;
		hash["chatGroupId"] = _chatGroupId;
		hash["name"]        = _name;
		Run(hash, false, _onSuccess, _onError);
	}

	public string GetChangeName(){
		return this.m_strChangeName;
	}
	public ulong GetChangeChatGroupId(){
		return this.m_ChatGroupId;
	}
}
