/*
 * Requests guild team boss info and sends only PlayerManager.UserId. OnSuccess is empty and
 * OnError is a one-line pass-through to the base, so no local state changes here.
 */
using System;
using System.Collections;
using ASClientOperations;
using UnityEngine;

public class NetworkAPI_GuildTeamBossInfo : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "guildTeam/bossInfo" );
	}
	
	
	protected override void OnSuccess( ResponseData resData )
	{
		
	}
	
	
	protected override void OnError( ResponseData resData ) => base.OnError( resData );


	public void Run( Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		var param = new Hashtable();
		param[ "userId" ] = PlayerManager.UserId;

		Run( param, false, onSuccess, onError );
	}
}
