/// <summary>
/// Holds one owned unit's level, stats, rental, favorite, count and avatar state. An instance is
/// built from a key-value dictionary, from a NewUserUnitData, as a dummy from MasterUnit data, or
/// empty. The Create and Copy methods then overwrite an existing instance from another one. Stats
/// are either taken as given or recomputed from master data for the chosen level. Type, element and
/// name come from SetMasterData or from the source object.
/// </summary>
public class UserUnitData : BaseData
{
    /// <summary>rentalFlagの値. onはレンタル中</summary>
    public enum eRentalFlag { off = 0, on = 1 }

    //=========================================================================
    // Constructors

    public UserUnitData(System.Collections.Generic.Dictionary<string, object> data)
    {
        mUserUnitId = DataGetter.GetDictData<ulong>(data, "userUnitId");
        unitId = DataGetter.GetDictData<uint>(data, "unitId");
        level = DataGetter.GetDictData<ushort>(data, "level");
        maxLevel = DataGetter.GetDictData<ushort>(data, "maxLevel");
        hp = DataGetter.GetDictData<ushort>(data, "hp");
        str = DataGetter.GetDictData<ushort>(data, "str");
        def = DataGetter.GetDictData<ushort>(data, "def");
        statusUpRate = DataGetter.GetDictData<float>(data, "statusUpRate");
        // favoridFlag is optional and defaults to 0 when its key is missing; every other key is
        // read unconditionally.
        favoridFlag = (data.ContainsKey("favoridFlag")) ? DataGetter.GetDictData<ushort>(data, "favoridFlag") : (ushort)0;
        rentalFlag = DataGetter.GetDictData<ushort>(data, "rentalFlag");

        // The raw rate is scaled here by LIMIT_DISP_RATE, so statusUpRate holds the scaled value.
        statusUpRate = statusUpRate * TorokkoConst.LIMIT_DISP_RATE;

        string endTime = DataGetter.GetDictData<string>(data, "rentalEndTime", true);
        // A null or empty end time becomes DateTime.MinValue. Otherwise DateTime.Parse reads it
        // with the current culture and throws on a string it cannot parse.
        rentalEndTime = !string.IsNullOrEmpty(endTime) ? System.DateTime.Parse(endTime) : System.DateTime.MinValue;

        count = DataGetter.GetDictData<uint>(data, "count");
        buyCount = DataGetter.GetDictData<uint>(data, "buyCount");

        // アバターデータ
        avatarNo = DataGetter.GetDictData<int>(data, "avatarNo");
        haveAvatarNoList = new System.Collections.Generic.List<int>();
        string csv = DataGetter.GetDictData<string>(data, "haveAvatarNoCsv");
        // Every comma-separated element must parse as an int, so "1,3" gives [1, 3]. An empty
        // string splits into one empty element, which int.Parse rejects.
        string[] avatarNoStrSplit = csv.Split(',');
        for (int i = 0; i < avatarNoStrSplit.Length; i++)
        {
            haveAvatarNoList.Add(int.Parse(avatarNoStrSplit[i]));
        }

        isDeckIn = false;   // デッキ編成したかは通信をするのでデフォルトはfalse
        // maxLevel here comes from the data, so the unit counts as maxed when level equals its own
        // maxLevel.
        isLevelMax = (this.level == this.maxLevel) ? true : false;
        isUserRental = false;
        isLevelFix  = false;
        isMaxParam = false;
    }

    /// <summary>
    /// Copies field by field. haveAvatarNoList receives the same list reference, so a change made
    /// through either object shows in both.
    /// </summary>
    public UserUnitData(NewUserUnitData data)
    {
        mUserUnitId = data.UserUnitId;
        unitId = data.UnitId;
        level = data.Level;
        maxLevel = data.MaxLevel;
        hp = data.Hp;
        str = data.Str;
        def = data.Def;
        statusUpRate = data.StatusUpRate;
        favoridFlag = data.FavoridFlag;
        rentalFlag = data.RentalFlag;
        rentalEndTime = data.RentalEndTime;

        avatarNo = data.AvatarNo;
        haveAvatarNoList = data.HaveAvatarNoList;

        isDeckIn = data.isDeckIn;
        isLevelMax = data.isLevelMax;

        isUserRental = data.isUserRental;

        unitType = data.UnitType;
        unitElement = data.UnitElement;
        mName = data.Name;
        count = data.Count;
        buyCount = data.BuyCount;
        isLevelFix = data.isLevelFix;
        isMaxParam = data.isMaxParam;
    }

    public UserUnitData()
    {
    }

    /// <summary>
    /// SetDummy must run first because it sets isLevelMax, and _isMaxParam is kept only when _level
    /// equals UNIT_MAX_LEVEL. haveAvatarNoList is not assigned here and stays null.
    /// </summary>
    public UserUnitData(uint _unitId, int _avatarNo = 0, ushort _level = 1, bool _isMaxParam = false, ulong _userUnitId = 0)
    {
        SetDummy(_unitId, _level, System.DateTime.MinValue, _userUnitId);

        avatarNo = _avatarNo;
        isUserRental = false;
        isLevelFix = false;
        isMaxParam = isLevelMax ? _isMaxParam : false;
    }

    //=========================================================================
    // Properties

    public ulong UserUnitId
    {
        get { return mUserUnitId; }
    }

    public uint unitId { get; private set; }

    public ushort level { get; private set; }

    public ushort maxLevel { get; private set; }

    public ushort hp { get; private set; }

    public ushort str { get; private set; }

    public ushort def { get; private set; }

    public float statusUpRate { get; private set; }

    public ushort favoridFlag { get; private set; }

    public ushort rentalFlag { get; protected set; }

    public System.DateTime rentalEndTime { get; private set; }

    public uint unitType { get; private set; }

    public uint unitElement { get; private set; }

    public uint count { get; private set; }

    public uint buyCount { get; private set; }

    public string Name
    {
        get { return mName; }
    }



    //=========================================================================
    // Methods

    protected void SetDummy(uint _unitId, ushort _level, System.DateTime _rentalEndTime, ulong _userUnitId = 0)
    {
        // Stats are computed from master data for the given level. maxLevel is fixed at
        // UNIT_MAX_LEVEL, and SetMasterData then fills in type, element and name.
        MasterUnit.MasterUnitData master = MasterUnit.Get(_unitId.ToString());
        mUserUnitId = _userUnitId;

        unitId = _unitId;
        level = _level;
        hp = master.CalculateHP(this.level);
        str = master.CalculateAttack(this.level);
        def = master.CalculateDefense(this.level);
        statusUpRate = 0;
        favoridFlag = 0;
        rentalFlag = 0;
        rentalEndTime = _rentalEndTime;
        isDeckIn = false;
        count = 0;
        buyCount = 0;

        this.maxLevel = TorokkoConst.UNIT_MAX_LEVEL;
        this.isLevelMax = (_level == this.maxLevel) ? true : false;

        SetMasterData();
    }

    public void CopyCountData(UserUnitData _copy)
    {
        this.count = _copy.count;
        this.buyCount = _copy.buyCount;
    }

    /// <summary>
    /// Also sets isUserRental to true, which neither Copy method nor either Create method otherwise
    /// does.
    /// </summary>
    public void CopyRentalData(UserUnitData _copy)
    {
        this.rentalFlag = _copy.rentalFlag;
        this.rentalEndTime = _copy.rentalEndTime;
        this.isUserRental = true;
    }

    /// <summary>
    /// Copies ids, level, stats, flags, rental data and counts. unitType, unitElement, Name, avatar
    /// data, isDeckIn, isUserRental, isLevelFix and isMaxParam are left unchanged. Always returns
    /// true.
    /// </summary>
    public virtual bool CopyUnitData(UserUnitData _copy)
    {
        this.mUserUnitId = _copy.UserUnitId;
        this.unitId = _copy.unitId;
        this.level = _copy.level;
        this.maxLevel = _copy.maxLevel;
        this.hp = _copy.hp;
        this.str = _copy.str;
        this.def = _copy.def;
        this.statusUpRate = _copy.statusUpRate;
        this.favoridFlag = _copy.favoridFlag;
        this.rentalFlag = _copy.rentalFlag;
        this.rentalEndTime = _copy.rentalEndTime;
        this.count = _copy.count;
        this.buyCount = _copy.buyCount;

        // Compared against the copied server maxLevel, as in the server data constructor.
        this.isLevelMax = (this.level == this.maxLevel) ? true : false;

        return true;
    }

    /// <summary>
    /// チュートリアルのユニットデータ
    /// </summary>
    public bool CreateTutrialUnitData(UserUnitData _base, ushort _level = 1)
    {
        // Rebuilds this unit from _base at a fixed level. Stats are recomputed, maxLevel becomes
        // UNIT_MAX_LEVEL, and rate, favorite and avatar data are reset. Rental data, type,
        // element, name and counts come from _base. The later comparison with UNIT_MAX_LEVEL sets
        // the final isLevelMax.
        mUserUnitId = _base.UserUnitId;
        unitId = _base.unitId;

        MasterUnit.MasterUnitData master = MasterUnit.Get(unitId.ToString());
        level = _level;
        maxLevel = TorokkoConst.UNIT_MAX_LEVEL;
        hp = master.CalculateHP(this.level);
        str = master.CalculateAttack(this.level);
        def = master.CalculateDefense(this.level);
        statusUpRate = 0;
        favoridFlag = 0;
        rentalFlag = _base.rentalFlag;
        rentalEndTime = _base.rentalEndTime;
        isLevelMax = (this.level == master.maxLevel) ? true : false;
        avatarNo = 0;
        haveAvatarNoList = new System.Collections.Generic.List<int>();
        isDeckIn = false;   // デッキ編成したかは通信をするのでデフォルトはfalse
        isLevelMax = (this.level == this.maxLevel) ? true : false;

        unitType = _base.unitType;
        unitElement = _base.unitElement;
        mName = _base.mName;
        count = _base.count;
        buyCount = _base.buyCount;

        isLevelFix = true;
        isMaxParam = false;
        return true;
    }

    /// <summary>
    /// フリーバトルのダミーユニット生成
    /// </summary>
    public bool CreateFreeBattleUnitData(UserUnitData _base, ushort _level = 10)
    {
        // Keeps most of _base and changes only level and the three stats, which are recomputed for
        // the new level (10 by default). maxLevel and isLevelMax are copied from _base rather than
        // recomputed, and haveAvatarNoList shares _base's list.
        mUserUnitId = _base.UserUnitId;
        unitId = _base.unitId;

        MasterUnit.MasterUnitData master = MasterUnit.Get(unitId.ToString());
        level = _level;
        maxLevel = _base.maxLevel;
        hp = master.CalculateHP(this.level);
        str = master.CalculateAttack(this.level);
        def = master.CalculateDefense(this.level);
        statusUpRate = _base.statusUpRate;
        favoridFlag = _base.favoridFlag;
        rentalFlag = _base.rentalFlag;
        rentalEndTime = _base.rentalEndTime;
        isLevelMax = _base.isLevelMax;
        avatarNo = _base.avatarNo;
        haveAvatarNoList = _base.haveAvatarNoList;
        isDeckIn = _base.isDeckIn;

        unitType = _base.unitType;
        unitElement = _base.unitElement;
        mName = _base.mName;
        count = _base.count;
        buyCount = _base.buyCount;

        isLevelFix = true;
        isMaxParam = false;
        return true;
    }

    /// <summary>
    /// ユニットのお気に入りフラグの情報を更新
    /// </summary>
    public void ChangeUnitFavoridFlag(ushort _flag)
    {
        favoridFlag = _flag;
    }

    public virtual void SetMasterData()
    {
        // Looks up the master entry by unitId's decimal string, so unitId must already be set.
        var master = MasterUnit.Get(unitId.ToString());
        unitType = master.paramType;
        unitElement = master.attrKind;
        mName = master.name;
    }

    //=========================================================================
    // fields

    private ulong mUserUnitId;
    private string mName;

    //=========================================================================
    // parameters

    public int avatarNo { get; set; }

    public System.Collections.Generic.List<int> haveAvatarNoList { get; set; }

    public bool isDeckIn { get; set; }
    public bool isLevelMax { get; private set; }
    public bool isUserRental { get; set; }

    public bool isLevelFix { get; set; }

    /// <summary>
    /// Only the constructors can make this true; both Create methods reset it to false.
    /// </summary>
    public bool isMaxParam { get; private set; }
}
