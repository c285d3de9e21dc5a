/*
 * Calls the guildTeam/create endpoint with only the user id. OnSuccess is empty and OnError defers
 * to the base, so nothing local is updated after success.
 */
using ASClientOperations;
using System;
using System.Collections;
using UnityEngine;

public class NetworkAPI_GuildTeamCreate : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guildTeam/create" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	protected override void OnError( ResponseData resData ) => base.OnError( resData );

	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable param = new Hashtable();
		param["userId"] = PlayerManager.UserId;

		Run( param, false, onSuccess, onError );
	}
}
