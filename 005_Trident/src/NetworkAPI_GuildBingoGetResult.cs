/*
 * Fetches the guild bingo result for the current user and applies the rewards it reports to local
 * player state. OnSuccess runs its work only when IsError is false. It walks the result in a fixed
 * order: user data, the owned item list, granted items, granted avatars, then granted vehicles.
 * The gold amount found among the granted items is kept in m_RewardGold, and callers read it
 * through RewardGold after the success callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GuildBingoGetResult : NetworkAPI_Base
{
    /// <summary>
    /// Starts at 0. If a later result on the same instance has no gold entry, it keeps the value
    /// from the earlier call.
    /// </summary>
    private int m_RewardGold;
    public int RewardGold => m_RewardGold;

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("guildbingo/getResult");
    }

    public void Run(Action<NetworkAPI_Base> _onSuccess, Action<NetworkAPI_Base> _onError)
    {
        var _param = new Hashtable();
        _param["userId"] = PlayerManager.Instance.myData.userId;
        Run(_param, false, _onSuccess, _onError);
    }

    protected override void OnSuccess(ResponseData resData)
    {
        if(IsError() == false)
        {
            var _resultData = resData.GetResult();

            //-----------------------------------------
            // userData更新
            //-----------------------------------------
            PlayerManager.Instance.UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(_resultData, "userData", false));

            //-----------------------------------------
            // userItemList更新
            //-----------------------------------------
            if (_resultData.ContainsKey("userItemList"))
            {
                List<object> _userItemList = DataGetter.GetDictData<List<object>>(_resultData, "userItemList", false);
                
                // An empty userItemList is not passed to UpdateUserItemList, and neither is a
                // missing key.
                if (_userItemList.Count > 0)
                {
                    PlayerManager.Instance.UpdateUserItemList(_userItemList);
                }
            }

            //-----------------------------------------
            // getItemList解析
            //-----------------------------------------
            List<object> _getItemList = DataGetter.GetDictData<List<object>>(_resultData, "getItemList", false);
            // If several entries carry the free gold item id, the last one wins rather than being
            // summed. For example, entries adding 100 and then 50 leave RewardGold at 50, not 150.
            for (int i = 0; i < _getItemList.Count; ++i)
            {
                Dictionary<string, object> _data = (Dictionary<string, object>)_getItemList[i];
                uint _itemId = DataGetter.GetDictData<uint>(_data, "itemId", false);

                if (_itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
                {
                    m_RewardGold = DataGetter.GetDictData<int>(_data, "addCount");
                }
            }

            //-----------------------------------------
            // unitAvatarList更新
            //-----------------------------------------
            if (_resultData.ContainsKey("getAvatarList"))
            {
                List<object> _getAvatarList = DataGetter.GetDictData<List<object>>(_resultData, "getAvatarList", false);
                // The master table is converted to an array once, before the loop, and every
                // avatar lookup reuses it.
                var masterAvatarDatas = MasterUnitAvatar.ToArray();

                foreach(Dictionary<string, object> _data in _getAvatarList)
                {
                    uint _unitAvatarId = DataGetter.GetDictData<uint>(_data, "avatarId");
                    // The server sends an avatarId that is matched against the master row's
                    // unitAvatarId. The matched row supplies the unitId and avatarNo that
                    // AddNewUnitAvatar takes.
                    var avatar = UtilList.Find(masterAvatarDatas, _unitAvatarId, (avatar, id) => avatar.unitAvatarId == id);

                    PlayerManager.Instance.AddNewUnitAvatar(
                        avatar.unitId,
                        avatar.avatarNo
                    );
                }
            }

            //-----------------------------------------
            // vehicleList更新
            //-----------------------------------------
            if (_resultData.ContainsKey("getVehicleList"))
            {
                List<object> _getVehicleList = DataGetter.GetDictData<List<object>>(_resultData, "getVehicleList", false);

                foreach (Dictionary<string, object> _data in _getVehicleList)
                {
                    uint _vehicleId = DataGetter.GetDictData<uint>(_data, "vehicleId");

                    PlayerManager.Instance.AddNewVehicle(_vehicleId);
                }
            }
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
}
