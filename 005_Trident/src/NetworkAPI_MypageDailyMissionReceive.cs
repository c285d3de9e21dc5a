/*
 * Sends a daily mission receive request for the given mission ids and, on success, applies the
 * server result to the player's data and collects what was granted. OnSuccess refreshes user data
 * and the unit, vehicle, map and item lists. It then builds display names for units and unit
 * pieces and a RewardData list covering experience, unit counts, items, avatars and vehicles. The
 * base class calls OnSuccess before the caller's onSuccess, so the public lists are already filled
 * when that callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_MypageDailyMissionReceive : NetworkAPI_Base
{
    private List<string> m_GetUnitList;

    private List<string> m_GetUnitPieceList;

    /// <summary>
    /// Rebuilt on each successful response; entries come in the order experience, unit counts,
    /// items, avatars, vehicles.
    /// </summary>
    public List<RewardData> m_RewardDataList;

    /// <summary>
    /// One GetUnitData per getList entry, in the same order as the matching unit entries in
    /// m_RewardDataList.
    /// </summary>
    public List<GetUnitData> m_GetUnitDataList;

    private int m_FreeGold;

    private int m_ChargedGold;

    public NetworkAPI_MypageDailyMissionReceive()
    {
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("dailymission/receive");
    }

    /// <summary>
    /// The mission id string is sent as given under ids with the user id; the request is not
    /// retried and shows no indicator.
    /// </summary>
    public void Run(string _missionIds, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable parameter = new Hashtable()
        {
            { "userId", PlayerManager.Instance.myData.userId },
            { "ids", _missionIds }
        };
        base.Run(parameter, false, onSuccess, onError, false, string.Empty);
    }

    protected override void OnSuccess(ResponseData resData)
    {
        // ExecCommonResponseCallback calls this only after the same error check has already
        // passed.
        if (!base.IsError())
        {
            Dictionary<string, object> result = resData.GetResult();
            // New lists on each call so results from an earlier receive never mix with this one.
            this.m_GetUnitList = new List<string>();
            this.m_GetUnitPieceList = new List<string>();
            this.m_RewardDataList = new List<RewardData>();
            this.m_GetUnitDataList = new List<GetUnitData>();
            // userData is applied unconditionally, while each list below is applied only when its
            // key is present and the list is non-empty, so an empty list leaves the stored one
            // untouched.
            PlayerManager.Instance.UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(result, "userData", false));
            if (result.ContainsKey("userUnitList"))
            {
                List<object> unitList = DataGetter.GetDictData<List<object>>(result, "userUnitList", false);
                if (unitList.Count > 0)
                {
                    PlayerManager.Instance.UpdateUserUnitList(unitList);
                }
            }
            if (result.ContainsKey("userVehicleList"))
            {
                List<object> vehicleList = DataGetter.GetDictData<List<object>>(result, "userVehicleList", false);
                if (vehicleList.Count > 0)
                {
                    PlayerManager.Instance.UpdateUserVehicleList(vehicleList);
                }
            }
            if (result.ContainsKey("userMapList"))
            {
                List<object> mapList = DataGetter.GetDictData<List<object>>(result, "userMapList", false);
                if (mapList.Count > 0)
                {
                    PlayerManager.Instance.UpdateUserMapList(mapList);
                }
            }
            if (result.ContainsKey("userItemList"))
            {
                List<object> itemList = DataGetter.GetDictData<List<object>>(result, "userItemList", false);
                if (itemList.Count > 0)
                {
                    PlayerManager.Instance.UpdateUserItemList(itemList);
                }
            }
            if (result.ContainsKey("getUnitList"))
            {
                // The foreach casts each element to a dictionary, and a non-dictionary element
                // throws InvalidCastException; names use reward type 1 with a count of 1.
                foreach (Dictionary<string, object> unitData in DataGetter.GetDictData<List<object>>(result, "getUnitList", false))
                {
                    string rewardName = RewardData.GetRewardName(1, DataGetter.GetDictData<uint>(unitData, "unitId", false), 1);
                    this.m_GetUnitList.Add(rewardName);
                }
            }
            if (result.ContainsKey("levelData"))
            {
                Dictionary<string, object> levelData = DataGetter.GetDictData<object>(result, "levelData", false) as Dictionary<string, object>;
                if (levelData != null)
                {
                    int beforeExp = DataGetter.GetDictData<int>(levelData, "beforeExp", false);
                    int afterExp = DataGetter.GetDictData<int>(levelData, "afterExp", false);
                    // Experience gained is the difference, e.g. beforeExp 1200 and afterExp 1500
                    // give an EXP reward of 300.
                    int addExp = afterExp - beforeExp;
                    this.m_RewardDataList.Add(new RewardData((int)TorokkoConst.eRewardType.EXP, 0, addExp, null));
                    SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
                }
            }
            if (result.ContainsKey("getList"))
            {
                foreach (Dictionary<string, object> getData in DataGetter.GetDictData<List<object>>(result, "getList", false))
                {
                    uint unitId = DataGetter.GetDictData<uint>(getData, "unitId", false);
                    int beforeCount = DataGetter.GetDictData<int>(getData, "beforeCount", false);
                    int afterCount = DataGetter.GetDictData<int>(getData, "afterCount", false);
                    // The added count is also a difference: beforeCount 2 and afterCount 5 record
                    // 3 under type 1, the same literal used for unit names above.
                    int addCount = afterCount - beforeCount;
                    this.m_GetUnitDataList.Add(new GetUnitData(getData));
                    this.m_RewardDataList.Add(new RewardData(1, unitId, addCount, null));
                }
            }
            if (result.ContainsKey("getItemList"))
            {
                foreach (Dictionary<string, object> itemData in DataGetter.GetDictData<List<object>>(result, "getItemList", false))
                {
                    uint itemId = DataGetter.GetDictData<uint>(itemData, "itemId", false);
                    // Items use addCount directly rather than a before/after difference.
                    int itemCount = DataGetter.GetDictData<int>(itemData, "addCount", false);
                    this.m_RewardDataList.Add(new RewardData((int)TorokkoConst.eRewardType.ITEM, itemId, itemCount, null));
                }
            }
            if (result.ContainsKey("getAvatarList"))
            {
                List<object> avatarList = DataGetter.GetDictData<List<object>>(result, "getAvatarList", false);
                // The master array is fetched once and searched per avatar to map the avatar id to
                // the unit id and avatar number used for registration; each avatar counts as 1.
                MasterUnitAvatar.MasterUnitAvatarData[] avatarMasters = MasterUnitAvatar.ToArray();
                foreach (Dictionary<string, object> avatarData in avatarList)
                {
                    uint avatarId = DataGetter.GetDictData<uint>(avatarData, "avatarId", false);
                    int avatarCount = 1;
                    this.m_RewardDataList.Add(new RewardData((int)TorokkoConst.eRewardType.AVATAR, avatarId, avatarCount, null));
                    MasterUnitAvatar.MasterUnitAvatarData masterAvatar = UtilList.Find<MasterUnitAvatar.MasterUnitAvatarData, uint>(avatarMasters, avatarId, (MasterUnitAvatar.MasterUnitAvatarData avatar, uint id) => avatar.unitAvatarId == id);
                    PlayerManager.Instance.AddNewUnitAvatar(masterAvatar.unitId, masterAvatar.avatarNo);
                }
            }
            if (result.ContainsKey("getVehicleList"))
            {
                foreach (Dictionary<string, object> vehicleData in DataGetter.GetDictData<List<object>>(result, "getVehicleList", false))
                {
                    uint vehicleId = DataGetter.GetDictData<uint>(vehicleData, "vehicleId", false);
                    int vehicleCount = 1;
                    this.m_RewardDataList.Add(new RewardData((int)TorokkoConst.eRewardType.VEHICLE, vehicleId, vehicleCount, null));
                    // Each vehicle counts as 1 and is also registered with the player.
                    PlayerManager.Instance.AddNewVehicle(vehicleId);
                }
            }
            if (result.ContainsKey("getUnitPieceList"))
            {
                foreach (Dictionary<string, object> pieceData in DataGetter.GetDictData<List<object>>(result, "getUnitPieceList", false))
                {
                    uint pieceUnitId = DataGetter.GetDictData<uint>(pieceData, "unitId", false);
                    uint pieceCount = DataGetter.GetDictData<uint>(pieceData, "addCount", false);
                    // Piece names carry the added count; the header is refreshed once after the
                    // loop.
                    string pieceName = RewardData.GetRewardName((uint)TorokkoConst.eRewardType.UNIT_PIECE, pieceUnitId, pieceCount);
                    this.m_GetUnitPieceList.Add(pieceName);
                }
                SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderData();
            }
            // Runs after every list and addition above has been applied.
            PlayerManager.Instance.UpdateReleaseUnitDatas();
        }
    }

    /// <summary>
    /// Replaces the base OnError with no action; the caller's onError, or the base class's generic
    /// alert when none is given, still handles the error afterwards.
    /// </summary>
    protected override void OnError(ResponseData resData)
    {
    }
}
