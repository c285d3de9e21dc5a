/*
 * Requests the login bonus with the given id and, after the base type's success handling,
 * registers every avatar and vehicle listed in the result with the player.
 */
using System;
using System.Collections;

public class NetworkAPI_MypageLoginBonus : NetworkAPI_BaseType<LoginBonusData>
{
    /// <summary>
    /// Resolved once, when the class's static fields are initialized, and returned by every GetUrl
    /// call.
    /// </summary>
    private readonly static string URL = SystemManager.GetApiUrl("mypage/loginBonus");

    public NetworkAPI_MypageLoginBonus()
    {
    }

    protected override string GetUrl()
    {
        return NetworkAPI_MypageLoginBonus.URL;
    }

    protected override void OnError(ResponseBase<LoginBonusData> resData)
    {
        base.OnError(resData);
    }

    protected override void OnSuccess(ResponseBase<LoginBonusData> resData)
    {
        base.OnSuccess(resData);
        // Each avatar is looked up in the master data by unitAvatarId to get the unit id and
        // avatar number that AddNewUnitAvatar takes; the master array is fetched once for the
        // whole loop.
        MasterUnitAvatar.MasterUnitAvatarData[] avatarMasters = MasterUnitAvatar.ToArray();
        foreach (LoginBonusData.AvatarId getAvatar in resData.Result.GetAvatarList)
        {
            MasterUnitAvatar.MasterUnitAvatarData masterAvatar = UtilList.Find<MasterUnitAvatar.MasterUnitAvatarData, uint>(avatarMasters, getAvatar.avatarId, (MasterUnitAvatar.MasterUnitAvatarData avatar, uint id) => avatar.unitAvatarId == id);
            PlayerManager.Instance.AddNewUnitAvatar(masterAvatar.unitId, masterAvatar.avatarNo);
        }
        foreach (LoginBonusData.VehicleId getVehicle in resData.Result.GetVehicleList)
        {
            PlayerManager.Instance.AddNewVehicle(getVehicle.vehicleId);
        }
    }

    public void Run(int loginBonusId, Action<NetworkAPI_BaseType<LoginBonusData>> onSuccess, Action<NetworkAPI_BaseType<LoginBonusData>> onError)
    {
        // Only the user id and bonus id are sent from here.
        Hashtable parameter = new Hashtable()
        {
            { "userId", PlayerManager.Instance.myData.userId },
            { "loginBonusId", loginBonusId }
        };
        base.Run(parameter, false, onSuccess, onError, true, string.Empty);
    }
}
