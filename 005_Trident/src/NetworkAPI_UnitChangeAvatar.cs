/*
 * Changes the avatar of an owned unit by sending the user id, the unit's userUnitId and the
 * avatarNo. OnSuccess is empty, so this class changes no local unit data after success.
 */
using System;
using System.Collections;

public class NetworkAPI_UnitChangeAvatar : NetworkAPI_Base
{
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("unit/changeAvatar");
    }

    protected override void OnSuccess(ResponseData resData)
    {
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(
        ulong userUnitId,
        int avatarNo,
        Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable param = new Hashtable();
        param["userId"] = PlayerManager.Instance.myData.userId;
        param["userUnitId"] = userUnitId;
        param["avatarNo"] = avatarNo;

        Run(param, false,
            onSuccess, onError);
    }
}
