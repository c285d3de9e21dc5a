/*
 * Fetches the final guild competition result, typed as GuildCompetitionFinalResultData, and adds
 * every avatar and vehicle it lists to PlayerManager. The base OnSuccess runs first. Avatars are
 * then resolved through the unit avatar master, and vehicles are added by their id.
 */
using System;
using System.Collections;

public class NetworkAPI_GuildCompetitionGetResult : NetworkAPI_BaseType<GuildCompetitionFinalResultData> {

    private static readonly string URL = SystemManager.GetApiUrl("guildcompetition/getResult");

    /// <summary>
    /// The same table is reused by every Run. Only userId is ever set, and each call overwrites it.
    /// </summary>
    private Hashtable m_Parameter = new Hashtable();
    
	protected override string GetUrl()
	{
		return URL;
	}

	protected override void OnError( ResponseBase<GuildCompetitionFinalResultData> resData ) {
		base.OnError(resData);

	}

	protected override void OnSuccess( ResponseBase< GuildCompetitionFinalResultData > resData ) {
		base.OnSuccess(resData);
		var unitAvatarArray = MasterUnitAvatar.ToArray();
		foreach (var getAvatar in resData.Result.GetAvatarList)
		{
			// Matches the reported avatarId to the master's unitAvatarId to obtain the unitId and
			// avatarNo.
			var avatar =
				UtilList.Find(unitAvatarArray, getAvatar.avatarId, (avatar, id) => avatar.unitAvatarId == id);

			PlayerManager.Instance.AddNewUnitAvatar(
				avatar.unitId, avatar.avatarNo);
		}
			
		foreach (var getVehicle in resData.Result.GetVehicleList)
		{
			PlayerManager.Instance.AddNewVehicle(getVehicle.vehicleId);
		}
	}
	
	public void Run(	Action<NetworkAPI_BaseType<GuildCompetitionFinalResultData>> onSuccess, Action<NetworkAPI_BaseType<GuildCompetitionFinalResultData>> onError)
	{
		
		m_Parameter["userId"] = PlayerManager.Instance.myData.userId;

		Run(m_Parameter, false, onSuccess, onError);
	}

}
