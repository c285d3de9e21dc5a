/*
 * Describes one reward whose kind, ID and count live in private serialized fields instead of being
 * read from a dictionary in a constructor. The OnAfterDeserialize override derives RewardImgName
 * from kind and ID, and SetRewardImgName can replace that name later. Its static helpers turn a
 * kind and ID into a display name or a resource subgroup, or total the free gold across a list.
 * They mostly do this by looking the ID up in the unit, item, avatar and vehicle master tables and
 * in TextGetter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 新報酬情報
/// </summary>
[Serializable]
public class NewRewardData : BaseAPIDeserializeData
{
    /// <summary>
    /// Filled through Unity serialization; only the read-only properties below expose it.
    /// </summary>
    [SerializeField]
    private byte rewardKind;
    [SerializeField]
    private uint rewardId;
    [SerializeField]
    private uint rewardCount;

    /// <summary>
    /// Empty when the kind is neither ITEM nor EXP, unless SetRewardImgName assigns a name.
    /// </summary>
    public string RewardImgName
    {
        get;
        private set;
    }

    #region プロパティ

    /// <summary>
    /// 報酬種別
    /// </summary>
    public byte RewardKind
    {
        get { return rewardKind; }
    }

    /// <summary>
    /// 報酬ID
    /// ここに0が入ってくるのは実行時エラー対象
    /// </summary>
    public uint RewardId
    {
        get { return rewardId; }
    }

    /// <summary>
    /// 報酬数
    /// </summary>
    public uint RewardCount
    {
        get { return rewardCount; }
    }

    #endregion // プロパティ

    /// <summary>
    /// 生成
    /// </summary>
    public NewRewardData()
    {

    }

    /// <summary>
    /// Derives RewardImgName from rewardKind and rewardId. Until this runs or SetRewardImgName is
    /// called, the property stays null.
    /// </summary>
    public override void OnAfterDeserialize()
    {
        RewardImgName = GetRewardImageName(this.rewardKind, this.rewardId);
    }

    /// <summary>
    /// 経験値報酬データを生成
    /// </summary>
    /// <param name="_count">経験値の量</param>
    /// <returns>経験値報酬のRewardDataのインスタンス</returns>
    public static RewardData MakeExpData(int _count)
    {
        // Returns a RewardData, not a NewRewardData, with kind EXP, ID 0 and the EXP sprite name,
        // so that constructor's image fallback is skipped.
        return new RewardData((byte)TorokkoConst.eRewardType.EXP, 0, _count, TorokkoConst.REWARD_ITEM_EXP_SPRITE_NAME);
    }

    /// <summary>
    /// 報酬画像名称
    /// </summary>
    private static string GetRewardImageName(uint _kind, uint _id)
    {
        // Only ITEM and EXP produce a name. An ITEM with no sprite name, and every other kind,
        // give an empty string.
        switch ((TorokkoConst.eRewardType)_kind)
        {
            case TorokkoConst.eRewardType.ITEM:
                {
                    return TorokkoUtil.GetRewardItemSpriteName(_id) ?? string.Empty;
                }
            case TorokkoConst.eRewardType.EXP:
                {
                    return TorokkoConst.REWARD_ITEM_EXP_SPRITE_NAME;

                }
        }
        return string.Empty;
    }

    /// <summary>
    /// 個数
    /// </summary>
    public uint Count()
    {
        return this.rewardCount;
    }
    /// <summary>
    /// 報酬名の取得
    /// </summary>
    /// <param name="rewardKind"></param>
    /// <param name="rewardId"></param>
    /// <returns></returns>
    public static string GetRewardNameOnly(uint rewardKind, uint rewardId)
    {
        string result = string.Empty;

        // rewardKind is compared with each eRewardType value cast to int. An unknown kind falls to
        // default and returns an empty string.
        switch (rewardKind)
        {
            case (int)TorokkoConst.eRewardType.UNIT:
                // Master tables are keyed by the ID as a decimal string, so ID 42 looks up "42".
                MasterUnit.MasterUnitData unitData = MasterUnit.Get(rewardId.ToString());
                result = unitData.name;
                break;
            case (int)TorokkoConst.eRewardType.MAP:
                result = TextGetter.Get("Common_Map");
                break;
            case (int)TorokkoConst.eRewardType.ITEM:
                MasterItem.MasterItemData itemData = MasterItem.Get(rewardId.ToString());
                result = itemData.name;
                break;
            case (int)TorokkoConst.eRewardType.GOLD:
                result = TextGetter.Get("Common_CountFormat_Fame");
                break;
            case (int)TorokkoConst.eRewardType.UNIT_PIECE:
                MasterUnit.MasterUnitData pieceData = MasterUnit.Get(rewardId.ToString());
                result = pieceData.name + TextGetter.Get("Common_Format_Piece");
                break;
            case (int)TorokkoConst.eRewardType.AVATAR:
                MasterUnitAvatar.MasterUnitAvatarData avaterData = MasterUnitAvatar.Get(rewardId.ToString());
                // Needs two lookups: first the avatar record, then the base unit through its
                // unitId. Both names fill the avatar format.
                MasterUnit.MasterUnitData baseUnitData = MasterUnit.Get(avaterData.unitId.ToString());
                // The avatar name is used here, as in GetRewardName.
                result = string.Format(TextGetter.Get("Common_Format_Avatar"), baseUnitData.name, avaterData.name);
                break;
            case (int)TorokkoConst.eRewardType.VEHICLE:
                MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get(rewardId.ToString());
                // Formats the vehicle's vehicleId into the text, not a vehicle name.
                result = string.Format(TextGetter.Get("Common_Format_TorokkoAvatar"), vehicleData.vehicleId);
                break;
            case (int)TorokkoConst.eRewardType.EXP:
                result = String.Format(TextGetter.Get("Common_Experience_Name"));
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// 報酬名の取得
    /// </summary>
    /// <param name="rewardKind"></param>
    /// <param name="rewardId"></param>
    /// <returns></returns>
    public static string GetRewardName(uint rewardKind, uint rewardId, uint rewardCount)
    {
        // UNIT, MAP, ITEM, GOLD and UNIT_PIECE put a name and rewardCount into
        // Common_Present_Base_Format; for example, an ITEM with count 3 passes the item name and
        // 3. AVATAR and VEHICLE ignore the count, and EXP uses its own format with only the count.
        string result = string.Empty;

        switch (rewardKind)
        {
            case (int)TorokkoConst.eRewardType.UNIT:
                MasterUnit.MasterUnitData unitData = MasterUnit.Get(rewardId.ToString());
                result = string.Format(TextGetter.Get("Common_Present_Base_Format"), unitData.name, rewardCount);
                break;
            case (int)TorokkoConst.eRewardType.MAP:
                result = string.Format(TextGetter.Get("Common_Present_Base_Format"), TextGetter.Get("Common_Map"), rewardCount);
                break;
            case (int)TorokkoConst.eRewardType.ITEM:
                MasterItem.MasterItemData itemData = MasterItem.Get(rewardId.ToString());
                result = string.Format(TextGetter.Get("Common_Present_Base_Format"), itemData.name, rewardCount);
                break;
            case (int)TorokkoConst.eRewardType.GOLD:
                result = string.Format(TextGetter.Get("Common_Present_Base_Format"), TextGetter.Get("Common_CountFormat_Fame"), rewardCount);
                break;
            case (int)TorokkoConst.eRewardType.UNIT_PIECE:
                MasterUnit.MasterUnitData pieceData = MasterUnit.Get(rewardId.ToString());
                result = string.Format(TextGetter.Get("Common_Present_Base_Format"), pieceData.name + TextGetter.Get("Common_Format_Piece"), rewardCount);
                break;
            case (int)TorokkoConst.eRewardType.AVATAR:
                MasterUnitAvatar.MasterUnitAvatarData avaterData = MasterUnitAvatar.Get(rewardId.ToString());
                MasterUnit.MasterUnitData baseUnitData = MasterUnit.Get(avaterData.unitId.ToString());
                result = string.Format(TextGetter.Get("Common_Format_Avatar"), baseUnitData.name, avaterData.name);
                break;
            case (int)TorokkoConst.eRewardType.VEHICLE:
                MasterVehicle.MasterVehicleData vehicleData = MasterVehicle.Get(rewardId.ToString());
                result = string.Format(TextGetter.Get("Common_Format_TorokkoAvatar"), vehicleData.vehicleId);
                break;
            case (int)TorokkoConst.eRewardType.EXP:
                result = String.Format(TextGetter.Get("Common_Exp_Base_Format"), rewardCount);
                break;
            default:
                break;
        }

        return result;
    }

    // 報酬の画像リソースのサブグループID
    public static ResourceManager.eSubGroupId GetRewardResrouceSubGroup(uint rewardKind)
    {
        // Starts at Item, so GOLD and unhandled kinds both return Item. Unhandled kinds such as
        // AVATAR, VEHICLE and EXP also log an error.
        ResourceManager.eSubGroupId result = ResourceManager.eSubGroupId.Item;

        switch (rewardKind)
        {
            case (int)TorokkoConst.eRewardType.UNIT:
                result = ResourceManager.eSubGroupId.Unit;
                break;
            case (int)TorokkoConst.eRewardType.MAP:
                result = ResourceManager.eSubGroupId.Map;
                break;
            case (int)TorokkoConst.eRewardType.ITEM:
                result = ResourceManager.eSubGroupId.Item;
                break;
            case (int)TorokkoConst.eRewardType.GOLD:
                result = ResourceManager.eSubGroupId.Item;
                break;
            case (int)TorokkoConst.eRewardType.UNIT_PIECE:
                result = ResourceManager.eSubGroupId.UnitPiece;
                break;
            default:
                Debug.LogError("No SubGroupId");
                break;
        }

        return result;
    }

    /// <summary>
    /// 報酬リストから獲得エア金を算出（演出用）
    /// </summary>
    /// <param name="rewardList"></param>
    /// <returns></returns>
    public static uint CalculateGetGold(IList<NewRewardData> rewardList)
    {
        // Sums counts only for ITEM entries whose ID equals ITEM_FREE_GOLD_ID. For [gold 100,
        // another item 5, gold 50] the result is 150, and an empty list gives 0.
        uint resultValue = 0;

        for (int i = 0; i < rewardList.Count; i++)
        {
            var reward = rewardList[i];
            // Reads the private field of each list element directly, which C# allows between
            // instances of the same class.
            switch (reward.rewardKind)
            {
                case (byte)TorokkoConst.eRewardType.ITEM:
                    if (reward.rewardId == TorokkoConst.ITEM_FREE_GOLD_ID)
                    {
                        resultValue += reward.Count();
                    }
                    break;
                default:
                    break;
            }
        }

        return resultValue;
    }

    /// <summary>
    /// Overwrites whatever name OnAfterDeserialize derived.
    /// </summary>
    public void SetRewardImgName(string name)
    {
        RewardImgName = name;
    }
}
