/*
 * Sends a guild team entry request for the given teamId together with the user id. OnSuccess is
 * empty and OnError defers to the base, so no local data is updated.
 */
using ASClientOperations;
using System;
using System.Collections;
using UnityEngine;

public class NetworkAPI_GuildTeamEntry : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guildTeam/entry" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData ) => base.OnError( resData );

	
	public void Run(ulong teamId, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable param = new Hashtable();
		param[ "userId" ] = PlayerManager.UserId;
		param[ "teamId" ] = teamId;

		Run( param, false, onSuccess, onError );
	}
}
