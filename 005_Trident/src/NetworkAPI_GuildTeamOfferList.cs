/*
 * Fetches the guild team offer list with only the user id. OnSuccess parses nothing and OnError
 * defers to the base, so no local state is touched.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkAPI_GuildTeamOfferList : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guildTeam/offerList" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData ) => base.OnError( resData );

	public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param[ "userId" ] = PlayerManager.UserId;

		Run( param, false, onSuccess, onError );
	}
}
