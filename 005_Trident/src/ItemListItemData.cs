/// <summary>
/// アイテムリスト情報
/// </summary>
public class ItemListItemData
{
    /// <summary>
    /// 表示物の種類
    /// </summary>
    public enum eKind
    {
        Item,
        TorokkoAvatar,
        CharaAvatar,
        Chara,
        Padding,
        NotDisplay,
    }

    /// <summary>
    /// Kind decides which payload is filled. Each SetData overload sets Kind and nulls the payload
    /// fields that do not belong to it, so one instance can be refilled as a different kind.
    /// </summary>
    public ItemListItemData.eKind Kind { get; private set; }

    public RewardData ItemData { get; private set; }    //specific data items

    public MasterUnit.MasterUnitData UnitData { get; private set; }

    public UnitAvatarData UnitAvatarData { get; private set; }

    public UserVehicleData VehicleAvatarData { get; private set; }

    public bool IsSelected { get; private set; }

    public bool IsEquip { get; private set; }

    public bool IsNew { get; private set; }

    public bool SoldOut { get; private set; }

    public int Price { get; private set; }

    public ulong ChangeItemId { get; private set; }

    public uint ItemId { get; private set; }

    public int SortNo { get; private set; }

    /// <summary>
    /// 送信用にキャストしたデータ
    /// </summary>
    public RewardData CastedRewardData { get; private set; }

    /// <summary>
    /// アバターのデータ入力
    /// </summary>
    /// <param name="data"></param>
    /// <param name="avatarArray"></param>
    public void SetData(UnitAvatarData data, MasterUnitAvatar.MasterUnitAvatarData[] avatarArray, int _sortNo = 0)
    {
        // Every overload resets SortNo to the given value, which defaults to 0.
        SortNo = _sortNo;

        Kind = eKind.CharaAvatar;

        ItemData = null;

        UnitAvatarData = data;

        VehicleAvatarData = null;

        // Unlike the other overloads, this one also clears IsNew.
        SetSelect(false);
        SetEquip(false);
        SetNew(false);

        // The master avatar entry must match on both unitId and avatarNo. Its unitAvatarId becomes
        // the reward id used for sending.
        MasterUnitAvatar.MasterUnitAvatarData avatarData = UtilList.Find(avatarArray, data, (master, d) =>
        {
            return
               d.unitId == master.unitId &&
               d.avatarNo == master.avatarNo;
        });

        // Built with a count of 1 and an empty sprite name.
        CastedRewardData = new RewardData(6, avatarData.unitAvatarId, 1, string.Empty);
        // The master unit is looked up by the string form of unitId.
        UnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(data.unitId.ToString());
    }

    /// <summary>
    /// 宝箱のデータ入力
    /// </summary>
    /// <param name="data"></param>
    public void SetData(UserItemData data, int _sortNo = 0)
    {
        SortNo = _sortNo;

        Kind = eKind.Item;

        // The count and sprite name come from the user item, and this same object is reused as
        // CastedRewardData below.
        ItemData = new RewardData((int)TorokkoConst.eRewardType.ITEM, data.itemId, data.count, TorokkoUtil.GetRewardItemSpriteName(data.itemId));

        UnitAvatarData = null;

        VehicleAvatarData = null;

        SetSelect(false);
        SetEquip(false);

        CastedRewardData = ItemData;
        UnitData = null;
    }

    /// <summary>
    /// トロッコアバターのデータを入力
    /// </summary>
    /// <param name="data"></param>
    public void SetData(UserVehicleData data, int _sortNo = 0)
    {
        SortNo = _sortNo;

        Kind = eKind.TorokkoAvatar;

        ItemData = null;

        UnitAvatarData = null;

        VehicleAvatarData = data;

        SetSelect(false);
        SetEquip(false);
        // The vehicle id is used as the reward id, with a count of 1.
        CastedRewardData = new RewardData(7, data.vehicleId, 1, string.Empty);
        UnitData = null;
    }

    /// <summary>
    /// キャラクターのデータ入力
    /// ※バレンタインなど、リスト表示出来るキャラクターの追加
    /// </summary>
    /// <param name="data"></param>
    public void SetData(MasterUnit.MasterUnitData data, int _sortNo = 0)
    {
        SortNo = _sortNo;

        Kind = eKind.Chara;

        ItemData = null;

        UnitAvatarData = null;

        VehicleAvatarData = null;

        SetSelect(false);
        SetEquip(false);

        // UnitData holds the passed master entry itself, and CastedRewardData wraps its unitId
        // with a count of 1.
        CastedRewardData = new RewardData(1, data.unitId, 1, string.Empty);
        UnitData = data;
    }

    /// <summary>
    /// 装備にするかの設定
    /// </summary>
    /// <param name="isEquip"></param>
    public void SetEquip(bool isEquip)
    {
        IsEquip = isEquip;
    }

    /// <summary>
    /// 新規獲得にするかの設定
    /// </summary>
    /// <param name="isNew"></param>
    public void SetNew(bool isNew)
    {
        IsNew = isNew;
    }

    /// <summary>
    /// 選択状態の設定
    /// </summary>
    /// <param name="isSelected"></param>
    public void SetSelect(bool isSelected)
    {
        IsSelected = isSelected;
    }

    /// <summary>
    /// 売り切れ状態の設定
    /// </summary>
    /// <param name="soldOut"></param>
    public void SetSoldOut(bool soldOut = true)
    {
        SoldOut = soldOut;
    }

    /// <summary>
    /// 価格の設定
    /// </summary>
    /// <param name="price"></param>
    public void SetPrice(int price)
    {
        Price = price;
    }

    /// <summary>
    /// 交換対象となるアイテムIDの設定
    /// </summary>
    /// <param name="changeItemId"></param>
    public void SetChangeItemId(ulong changeItemId)
    {
        ChangeItemId = changeItemId;
    }

    /// <summary>
    /// 交換アイテムIDの設定
    /// </summary>
    /// <param name="itemId"></param>
    public void SetItemId(uint itemId)
    {
        ItemId = itemId;
    }

    /// <summary>
    /// 空のデータの設定
    /// </summary>
    private void SetEmpty()
    {
        // Only Kind changes; GetPaddingData calls this on a fresh instance, so every other field
        // stays at its default.
        Kind = eKind.Padding;
    }

    /// <summary>
    /// 別のデータと中身の比較
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool EqualsData(ItemListItemData data)
    {
        // Entries of different kinds never compare equal.
        if (data.Kind != Kind)
        {
            return false;
        }

        switch (Kind)
        {
            // 選択物の場合のみチェック
            case eKind.Item:
                {
                    RewardData itemData = data.ItemData;
                    // Items match on reward id and kind only; the count is ignored. So a stack of
                    // 3 and a stack of 10 of the same item compare equal.
                    return
                       itemData.rewardId == ItemData.rewardId &&
                       itemData.rewardKind == ItemData.rewardKind;
                }

            case eKind.CharaAvatar:
                {
                    UnitAvatarData avatarData = data.UnitAvatarData;
                    // Avatars match on both avatarNo and unitId.
                    return avatarData.avatarNo == UnitAvatarData.avatarNo && avatarData.unitId == UnitAvatarData.unitId;
                }

            case eKind.TorokkoAvatar:
                {
                    UserVehicleData vehicleData = data.VehicleAvatarData;
                    // Vehicles match on vehicleId alone.
                    return vehicleData.vehicleId == VehicleAvatarData.vehicleId;
                }
            // Any two Chara, Padding or NotDisplay entries compare equal, whatever their data.
            default:
                // その他は見た目だけ
                return true;
        }
    }

    /// <summary>
    /// 空のデータの取得
    /// </summary>
    public static ItemListItemData GetPaddingData()
    {
        // Each call returns a new instance with null payloads, false flags and zero price, ids and
        // sort number.
        ItemListItemData ret = new ItemListItemData();

        ret.SetEmpty();

        return ret;
    }

    /// <summary>
    /// ダミーデータの作成
    /// </summary>
    /// <returns></returns>
    public static ItemListItemData GetNoDisplayData()
    {
        // The object initializer can set the private Kind setter because it runs inside the class.
        // All other fields stay at their defaults, as with padding.
        return new ItemListItemData()
        {
            Kind = eKind.NotDisplay,
        };
    }
}
