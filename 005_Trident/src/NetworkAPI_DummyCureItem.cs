/*
 * A development request that restores a count of one item for the player, then replaces the
 * client's item list with the one the server sends back. Run sends the player's id, the item id
 * and the count. OnSuccess takes userItemList from the result and hands it to the player manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//============================
//アイテムを回復
//============================
public class NetworkAPI_DummyCureItem : NetworkAPI_Base
{
	private uint _itemId;
	private int  _count;
	
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "dummy/cureItem" );
	}
	
	
	/*
	 * userId = ユーザーID
	 * itemId = ユーザー道具のユーザーID
	*/
	public void Run( uint itemId, int count, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ]       = PlayerManager.UserId;
		param[ "itemId" ]       = itemId;
		param[ "count" ]        = count;
		
		_itemId                 = itemId;
		_count                  = count;
		
		Run( param, false, onSuccess, onError, true, string.Empty );
	}

	
	
	/*
	 * 通信成功時のデータ変更実処理
	*/
	protected override void OnSuccess( ResponseData resData )
	{
		var result = resData.GetResult();
		
		// The list is passed on as read, and the player manager does the update itself.
		List<object> userItemList = DataGetter.GetDictData<List<object>>( result, "userItemList", false );
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserItemList( userItemList );
	}
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
}
