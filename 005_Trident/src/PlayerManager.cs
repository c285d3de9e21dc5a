/*
 * Holds the signed-in player's state as a singleton MonoBehaviour that is kept across scene loads.
 * Server responses arrive as string-keyed dictionaries and are parsed into per-kind dictionaries
 * of units, decks, maps, items, vehicles and icons, plus flags for menus, missions and unlocks.
 * Local settings and saved flags are read and written through a UserConfigData created in Awake,
 * so the config pass-throughs need Awake to have run. Update polls the API token clock each frame,
 * renewing the token three minutes before expiry and showing a popup once it has expired.
 * GameStartInitialize chains token creation, then login, then a caller callback, and static
 * helpers load and release the master tables and the text language.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

/// <summary>
/// プレイヤー情報
/// </summary>
public class PlayerManager : SingletonMonoBehaviour<PlayerManager>
{
    /// <summary>
    /// マスターデータの言語コード
    /// </summary>
    private enum eLanguage
    {
        jp = 0, //日本語
        en = 1, //英語
        cn = 2, //中国語
        Max,
    }

    /// <summary>
    /// Kinds passed to MyUserData.UpdateMaxCount by SetUserExtentionBoxCount; the values start at
    /// 1, so a default eBoxKind (0) matches none of them.
    /// </summary>
    public enum eBoxKind
    {
        Unit  = 1,
        Equip = 2,
        Map   = 3,
    }

    /// <summary>
    /// Minutes subtracted from the expiry in SetExpireDate, so a token expiring at time T starts
    /// renewing at T minus 3 minutes.
    /// </summary>
    private const int      TOKEN_REGET_START_TIME = 3;
    /// <summary>
    /// Seconds between search map updates, used only by CalculateRemainingTimeNextSearchMapUpdate.
    /// </summary>
    private const float    UPDATE_SEARCHMAP_INTERVAL_SECONDS = 60.0f;

    /// <summary>
    /// Created in LoadSaveData during Awake and replaced by SwitchSaveData; apart from playerId and
    /// AuthKey, the config pass-throughs dereference it without a null check, so they must not run
    /// before Awake.
    /// </summary>
    private UserConfigData mConfigData;

    // API
    private bool           mIsEnablePostApiToken = true;

    // API Token
    private DateTime mApiTokenExpireDate;
    /// <summary>
    /// Moment from which ApiTokenCheck starts renewing; InitApiTokenCategory sets it to now, and
    /// SetExpireDate sets it to the expiry minus TOKEN_REGET_START_TIME minutes.
    /// </summary>
    private DateTime mApiTokenRegetDate;

    /// <summary>
    /// Static shortcut that returns 0 while no MyUserData exists; CheckGetApiTokenEnd and
    /// OnSuccessGetUserCreateTokenFromTitle handle 0 as a special case.
    /// </summary>
    public static ulong UserId {
        get {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.myData == null) {
                return 0;
            }
            return SingletonMonoBehaviour<PlayerManager>.Instance.myData.userId;
        }
    }
    
    /// <summary>
    /// Returns an empty string instead of throwing while the config has not been created yet.
    /// </summary>
    public static string AuthKey {
        get {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.mConfigData == null) {
                return string.Empty;
            }
            return SingletonMonoBehaviour<PlayerManager>.Instance.mConfigData.AuthKey;
        }
    }

    /// <summary>
    /// Set true only after a token requested from the title succeeds, and cleared by
    /// SetDesableNeedApiToken; while it is false, ApiTokenCheck neither renews the token nor
    /// reports expiry.
    /// </summary>
    private bool mIsNeedApiToken;
    /// <summary>
    /// Makes the expired-token popup open only once; it is set back to false whenever a token
    /// request starts from the title or from another screen.
    /// </summary>
    private bool mIsPopupShow;
    /// <summary>
    /// Callbacks kept between starting a token request and its response; a new request of the same
    /// kind overwrites the stored one.
    /// </summary>
    private Action mGetUserCreateTokenFromTitleCallback;
    private Action mGetUserCreateSuccessTokenFromOtherCallback;
    private Action mGetUserCreateErrorTokenFromOtherCallback;

    /// <summary>
    /// Set by GameStartInitialize and run after a successful login when the terms prompt is not
    /// needed.
    /// </summary>
    private Action mGameStartInitializeCallback;

    //
    private List<UnlockDungeonData> mUnlockDungeonList = new List<UnlockDungeonData>();
    /// <summary>
    /// Holds at most one unlocked map per dungeonKind; SetUnlockMapList and
    /// SetTutorialUnlockMapList replace an existing entry of the same kind in place.
    /// </summary>
    private List<UnlockMapData> mUnlockMapList = new List<UnlockMapData>();
    /// <summary>
    /// New maps keyed by dungeonKind, while mNewMapKeysList keeps the kinds in first-seen order;
    /// every method here adds to or removes from both together.
    /// </summary>
    private Dictionary<uint, NewMapData> mNewMapDic = new Dictionary<uint, NewMapData>();
    private List<uint> mNewMapKeysList = new List<uint>();
    private PromotionExamData mPromotionExamData;

    /// <summary>
    /// Null until SetMyData or UpdateMyData runs.
    /// </summary>
    private MyUserData mMyData;
    public  PromotionExamData PromotionExamData { get { return mPromotionExamData; } }
    /// <summary>
    /// These three read straight through mMyData, so they throw NullReferenceException before the
    /// user data exists.
    /// </summary>
    public  uint              mMaxUnitCount     { get { return mMyData.maxUnitCount; } }
    public  uint              mMaxEquipCount    { get { return mMyData.maxEquipCount; } }
    public  uint              mMaxMapCount      { get { return mMyData.maxMapCount; } }

    public MyUserData myData {
        get {
            return mMyData;
        }
    }
    /// <summary>
    /// Results of earlier API calls, each kept until its matching Clear method sets it back to
    /// null.
    /// </summary>
    private Dictionary<string, object> mPreMainMenuApiResult;
    private NetworkAPI_Base            mPreBarMenuApiResult;
    private NetworkAPI_Base            mPreGuildMenuApiResult;
    private NetworkAPI_Base            mPreGuildLoginMemberApiResult;
    private NetworkAPI_Base            mPreChatGroupListApiResult;
    public  Dictionary<string, object> PreMainMenuApiResult        { get { return mPreMainMenuApiResult; } }
    public  NetworkAPI_Base            PreBarMenuApiResult         { get { return mPreBarMenuApiResult; } }
    public  NetworkAPI_Base            PreGuildMenuApiResult       { get { return mPreGuildMenuApiResult; } }
    public  NetworkAPI_Base            PreGuildLoginMemberApiResult{ get {return mPreGuildLoginMemberApiResult;}}
    public  NetworkAPI_Base            PreChatGroupListApiResult   { get {return mPreChatGroupListApiResult;}}

    /// <summary>
    /// Each dictionary is keyed by the id its data object reports (UserUnitId, userDeckId, mapId
    /// and so on). The Update methods clear and refill them, and a duplicate id within one server
    /// list makes Dictionary.Add throw ArgumentException.
    /// </summary>
    private Dictionary<ulong, UserUnitData>        mUserUnitList  = new Dictionary<ulong, UserUnitData>();
    private Dictionary<ulong, UserDeckData>        mUserDeckList  = new Dictionary<ulong, UserDeckData>();
    private Dictionary<ulong, UserMapData>         mUserMapList   = new Dictionary<ulong, UserMapData>();
    private Dictionary<ulong, UserItemData>        mUserItemList  = new Dictionary<ulong, UserItemData>();
    private Dictionary<ulong, UserVehicleData>     mUserVehicleList  = new Dictionary<ulong, UserVehicleData>();
    private Dictionary<ulong, UserQuestData>       mUserQuestList = new Dictionary<ulong, UserQuestData>();
    private Dictionary<ulong, UserIconData>        mUserIconList  = new Dictionary<ulong, UserIconData>();
    /// <summary>
    /// Filled by CreateReleaseUnitDatas with one entry per releaseSetList element; each entry is a
    /// List&lt;object&gt; whose items are List&lt;UserUnitData&gt;, one list per setId.
    /// </summary>
    private List<object>                           mReleaseUnitList = new List<object>();
    /// <summary>
    /// Replaced as a whole by SetMyPageInfo when loginBonusStatusList is present.
    /// </summary>
    private List<LoginBonusStatusData>             mLoginBonusStatusList = new List<LoginBonusStatusData>();
    /// <summary>
    /// Raw releaseSetList from the last SetMyData; CreateReleaseUnitDatas iterates it, so SetMyData
    /// must have run first.
    /// </summary>
    private List<object>                           mReleaseBaseList;

    /// <summary>
    /// MinValue until SetLastSearchMapUpdateTime runs, so before the first update the remaining
    /// time comes out as a huge negative number.
    /// </summary>
    private DateTime mLastSearchMapUpdateTime = DateTime.MinValue;

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers that add or remove entries change this
    /// manager's state directly.
    /// </summary>
    public Dictionary<ulong, UserUnitData> userUnitList {
        get {
            return mUserUnitList;
        }
    }

    public Dictionary<ulong, UserDeckData> userDeckList {
        get {
            return mUserDeckList;
        }
    }

    public Dictionary<ulong, UserMapData> userMapList {
        get {
            return mUserMapList;
        }
    }

    public Dictionary<ulong, UserItemData> userItemList {
        get {
            return mUserItemList;
        }
    }

    public Dictionary<ulong, UserVehicleData> userVehicleList {
        get {
            return mUserVehicleList;
        }
    }

    public Dictionary<ulong, UserQuestData> userQuestList {
        get {
            return mUserQuestList;
        }
    }

    public Dictionary<ulong, UserIconData> userIconList {
        get {
            return mUserIconList;
        }
    }

    public List<object> releaseUnitList {
        get {
            return mReleaseUnitList;
        }
    }

    /// <summary>
    /// Replaced only when a SetMyData payload contains userPhraseData; SetUserPhraseData
    /// dereferences it.
    /// </summary>
    public UserPhraseData userPhraseData {
        get; private set;
    }

    /// <summary>
    /// Reset to None in LoadSaveData and set by SetQuestStatus.
    /// </summary>
    public eBattleStatus questStatus {
        get; private set;
    }

    /// <summary>
    /// Screen data handed between menus through the Set and Clear pairs below.
    /// </summary>
    private BattleFrontInfoData                mPreBattleFrontInfoData;
    private Dictionary<string, object>         mPreDungeonInfoData;
    private BattleModeSelectData               mBattleModeSelectInfoData;
    public BattleFrontInfoData preBattleFrontInfoData
    {
        get { return mPreBattleFrontInfoData; }
    }

    public Dictionary<string, object> preDungeonInfoData
    {
        get { return mPreDungeonInfoData; }
    }

    public BattleModeSelectData preBattleModeSelectInfoData
    {
        get { return mBattleModeSelectInfoData; }
    }

    private BaseGroupingData mGroupingData;
    /// <summary>
    /// End of the challenge timer on the local clock, or MinValue when none is running; see
    /// SetFairyLanthanumData.
    /// </summary>
    private DateTime mFairyLanthanumEndTime;
    private ulong mGuildId;
    private string mGuildName;
    private int mPresentCount;
    /// <summary>
    /// Recomputed on every SetMyPageInfo call, starting from None.
    /// </summary>
    private DailyMissionView.eDailyMissionNoticeKind m_DailyMissionNotice;
    public  DateTime FairyLanthanumEndTime { get { return mFairyLanthanumEndTime; } }
    public ulong GuildId { get {return mGuildId;}}
    public  string GuildName { get { return mGuildName; } }
    public  int PresentCount { get { return mPresentCount; } }
    public  DailyMissionView.eDailyMissionNoticeKind DailyMissionNotice { get { return m_DailyMissionNotice; } }

    /// <summary>
    /// Read on every SetMyPageInfo call and reset to NoneBattle by ResetBattleKind.
    /// </summary>
    private eBattleKind mBattleKind;
    public static eBattleKind BattleKind
    {
        get{ return SingletonMonoBehaviour<PlayerManager>.Instance.mBattleKind; }
    }

    /// <summary>
    /// Most recent login API, kept so HaltUserFistData can stop it.
    /// </summary>
    private NetworkAPI_UserLogin mUserFirstApi = null;

    /// <summary>
    /// These flags are written by SetMyPageInfo only when their key is present, so a missing key
    /// keeps the previous value.
    /// </summary>
    private bool mBattleCampaignFlag = false;
    public static bool IsBattleCampaign
    {
        get { return SingletonMonoBehaviour<PlayerManager>.Instance.mBattleCampaignFlag; }
    }
    private bool mBattleCampaignResultFlag = false;
    public static bool IsBattleCampaignResultFlag
    {
        get { return SingletonMonoBehaviour<PlayerManager>.Instance.mBattleCampaignResultFlag; }
    }

    private bool mGuildCompetitionFlag = false;
    public static bool IsGuildCompetitionFlag
    {
        get {return SingletonMonoBehaviour<PlayerManager>.Instance.mGuildCompetitionFlag;}
    }
    private bool mGuildCompetitionResultFlag = false;
    public static bool IsGuildCompetitionResultFlag
    {
        get { return SingletonMonoBehaviour<PlayerManager>.Instance.mGuildCompetitionResultFlag; }
    }

    /// <summary>
    /// Unlike the other flags, SetGuildEntryFlag sets this one to false when its key is absent.
    /// </summary>
    private bool mGuildEntryFlag = false;
    public static bool IsGuildEntryFlag
    {
        get { return SingletonMonoBehaviour<PlayerManager>.Instance.mGuildEntryFlag; }
    }

    /// <summary>
    /// Set by SetGuildBingoData and cleared through SetDisableGuildBingoResultFlag.
    /// </summary>
    private bool mGuildBingoResultFlag = false;
    public static bool IsGuildBingoResult
    {
        get{ return SingletonMonoBehaviour<PlayerManager>.Instance.mGuildBingoResultFlag;}
    }
    private int mGuildBingoCount = 0;
    public static int GuildBingoCount
    {
        get{ return SingletonMonoBehaviour<PlayerManager>.Instance.mGuildBingoCount;}
    }

    private int mFreeBattleTeamId;
    public  static int FreeBattleTeamId
    {
        get{ return SingletonMonoBehaviour<PlayerManager>.Instance.mFreeBattleTeamId;}
    }

    public static List<LoginBonusStatusData> LoginBonusStatusList
    {
        get { return SingletonMonoBehaviour<PlayerManager>.Instance.mLoginBonusStatusList; }
    }

    /// <summary>
    /// Returns 0 instead of throwing while the config is missing; UpdateMyData copies the server's
    /// playerId into the config.
    /// </summary>
    public ulong   playerId {
        get {
            if (mConfigData == null) {
                return 0;
            }
            return mConfigData.playerId;
        }
    }
    /// <summary>
    /// 利用規約チェックフラグ
    /// </summary>
    public bool TermsFlag
    {
        get{return mTermsFlag;}
    }
    /// <summary>
    /// Set from termsFlag in CheckDispTermsOfService, where any nonzero value means true, or by
    /// UpdateTermsOfServiceFlag. While it is true, OnSuccessUserLogin shows the terms alert instead
    /// of finishing start-up.
    /// </summary>
    private bool mTermsFlag = false;

    /// <summary>
    /// 利用規約のバージョン
    /// </summary>
    public uint TermsVersion
    {
        get{return mTermsVersion;}
    }
    /// <summary>
    /// Overwritten only when termsVersion arrives together with termsFlag.
    /// </summary>
    private uint mTermsVersion;

    /// <summary>
    /// Both flags are read through mConfigData without a null check.
    /// </summary>
    public bool    isClearCache => mConfigData.isClearCache;
    public bool    isFileBroken => mConfigData.isFileBroken;

    /// <summary>
    /// Static entry point that forwards to the singleton instance.
    /// </summary>
    public static bool DeleteMap(ulong userMapId)
    {
        return SingletonMonoBehaviour<PlayerManager>.Instance.DeleteMapInternal(userMapId);
    }

    /// <summary>
    /// Returns false for an unknown id instead of throwing, and true only when the map was present
    /// and has been removed.
    /// </summary>
    private bool DeleteMapInternal(ulong userMapId)
    {
        if (mUserMapList.ContainsKey(userMapId))
        {
            return mUserMapList.Remove(userMapId);
        }
        return false;
    }

    public void SetPreBattleFrontInfoData(BattleFrontInfoData battleFrontInfoData)
    {
        mPreBattleFrontInfoData = battleFrontInfoData;
    }

    public void ClearPreBattleFrontInfoData()
    {
        mPreBattleFrontInfoData = null;
    }

    public void SetPreDungeonInfoData(Dictionary<string, object> _data)
    {
        mPreDungeonInfoData = _data;
    }

    public void ClearPreDungeonInfoData()
    {
        mPreDungeonInfoData = null;
    }

    public void SetPreBattleModeSelectInfoData(BattleModeSelectData _data)
    {
        mBattleModeSelectInfoData = _data;
    }

    public void ClearPreBattleModeSelectInfoData()
    {
        mBattleModeSelectInfoData = null;
    }

    /// <summary>
    /// Stored in the config only; unlike SetAuthKey, this does not save.
    /// </summary>
    public void SetLoginHash(string loginHash) {
        mConfigData.loginHash = loginHash;
    }

    public string GetLoginHash() {
        return mConfigData.loginHash;
    }

    /// <summary>
    /// Saves at once through the singleton, so the key is written without waiting for a later Save
    /// call.
    /// </summary>
    public void SetAuthKey(string authKey) {
        mConfigData.AuthKey = authKey;
        SingletonMonoBehaviour<PlayerManager>.Instance.SaveUserData();
    }

    /// <summary>
    /// The clear-cache and file-broken flags live in the config; these four methods only forward to
    /// it.
    /// </summary>
    public void RequestClearCache() {
        mConfigData.RequestClearCache();
    }

    public void FinishClearCache() {
        mConfigData.FinishClearCache();
    }

    public void SetFileBroken() {
        mConfigData.SetFileBroken();
    }
    
    public void ClearFileBroken() {
        mConfigData.ClearFileBroken();
    }

    /// <summary>
    /// The markers for new avatars, vehicles and icons are stored in the config under the ids
    /// given; these methods only forward to it.
    /// </summary>
    public void AddNewUnitAvatar(uint id, int no) {
        mConfigData.AddNewUnitAvatar(id, no);
    }

    public void RemoveNewUnitAvatar(uint id, int no) {
        mConfigData.RemoveNewUnitAvatar(id, no);
    }

    public bool IsNewUnitAvatar(uint id, int no) {
        return mConfigData.IsNewUnitAvatar(id, no);
    }

    public void AddNewVehicle(uint id) {
        mConfigData.AddNewVehicle(id);
    }

    public void RemoveNewVehicle(uint id) {
        mConfigData.RemoveNewVehicle(id);
    }

    public bool IsNewVehicle(uint id) {
        return mConfigData.IsNewVehicle(id);
    }

    public void AddNewUserIcon(uint id) {
        mConfigData.AddNewUserIcon(id);
    }

    // NewDailyMissionは、管理が複雑(終了時間が特殊)でタブのタイプによっては、更新されないことがるためUserConfigDataのフラグで管理しているところを修正
    public bool SetNewDailyMission(bool _isNewMission, byte tabIndex) {
        // Returns true when the tab should show as new: either it is already marked in the config,
        // or it is flagged now, in which case the mark is stored. Example: tab 1 unmarked with
        // _isNewMission false returns false and stores nothing. A stored mark stays until
        // RemoveNewDailyMission clears it.
        if (IsNewDailyMission(tabIndex)) {
            // リストに残っていたら新しく表示
            return true;
        }
        else if (_isNewMission) {
            mConfigData.AddNewDailyMission(tabIndex);
            return true;
        }

        return false;
    }

    public void RemoveNewDailyMission(byte tabIndex) {
        mConfigData.RemoveNewDailyMission(tabIndex);
    }

    public bool IsNewDailyMission(byte tabIndex) {
        return mConfigData.IsNewDailyMission(tabIndex);
    }

    /// <summary>
    /// Goes to myData without a null check.
    /// </summary>
    public void UpdateGold(Dictionary<string, object> gold)
    {
        myData.UpdateGold(gold);
    }

    /// <summary>
    /// Keeps an existing MyUserData and only changes its userId, so fields parsed earlier are kept.
    /// </summary>
    public void SetMyData(ulong userId) {
        if (mMyData != null) {
            mMyData.userId = userId;
        } else {
            mMyData = new MyUserData(userId);
        }
    }

    public static void SetDisableGuildBingoResultFlag()
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.mGuildBingoResultFlag = false;
    }

    public void UpdateTermsOfServiceFlag(bool _flag)
    {
        mTermsFlag = _flag;
    }

    /// <summary>
    /// 利用約款に同意したか確認する
    /// </summary>
    /// <param name="_data">Data.</param>
    public void CheckDispTermsOfService(Dictionary<string, object> _data)
    {
        // When the payload carries termsFlag, only the terms fields are read and the user lists
        // stay as they are; otherwise the whole payload is parsed as user data. A termsFlag of 0
        // gives false, and any other value gives true.
        if (_data.ContainsKey("termsFlag"))
        {
            this.mTermsFlag = DataGetter.GetDictData<uint>(_data, "termsFlag") == 0 ? false : true;

            if (_data.ContainsKey("termsVersion"))
            {
                this.mTermsVersion = DataGetter.GetDictData<uint>(_data, "termsVersion");
            }
        }
        else
        {
            SetMyData(_data);
        }
    }
    /// <summary>
    /// Parses a full user payload. userData is applied first because the item loop below writes
    /// trophy counts into myData. The unit list is rebuilt before the decks so that deck membership
    /// is marked on the new unit objects.
    /// </summary>
    public void SetMyData(Dictionary<string, object> data)
    {
        UpdateMyData(DataGetter.GetDictData<Dictionary<string, object>>(data, "userData"));
		UpdateUserUnitList(DataGetter.GetDictData<List<object>>(data, "userUnitList"));

        // Decks are replaced only when the key is present; otherwise the previous decks stay.
        if (data.ContainsKey("userDeckList"))
        {
            List<object> userDeckList = DataGetter.GetDictData<List<object>>(data, "userDeckList");

            this.mUserDeckList.Clear();
            foreach (Dictionary<string, object> d in userDeckList)
            {
                UserDeckData userDeckData = new UserDeckData(d);
                this.mUserDeckList.Add(userDeckData.userDeckId, userDeckData);
                // Marks each unit that a deck references and skips ids with no matching unit. The
                // flag is only ever set to true here, so units outside every deck keep the value
                // they were constructed with.
                for (int i = 0; i < userDeckData.userUnitIdList.Count; i++) {
                    if (this.mUserUnitList.ContainsKey(userDeckData.userUnitIdList[i])) {
                        this.mUserUnitList[userDeckData.userUnitIdList[i]].isDeckIn = true;
                    }
                }
            }
        }

        if (data.ContainsKey("userMapList"))
        {
            UpdateUserMapList(DataGetter.GetDictData<List<object>>(data, "userMapList"));
        }
        // Unlike UpdateUserItemList, gold starts at 0 and is summed here. Two entries of the same
        // gold item therefore add up, and a list with no gold passes 0, 0 to SetGold.
        int free = 0;
        int paid = 0;
        {
            List<object> list = DataGetter.GetDictData<List<object>>(data, "userItemList");
            this.mUserItemList.Clear();
            foreach (Dictionary<string, object> d in list)
            {
                UserItemData userItemData = new UserItemData(d);
                // Gold and trophy items are folded into myData and are not stored in
                // mUserItemList; only the final else branch adds entries.
                if ((long)userItemData.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
                {
                    free += userItemData.count;
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_IOS_GOLD_ID)
                {
                    // The paid amount is taken only from the gold item that matches the current
                    // Util.GetOSType() value (1 for ITEM_IOS_GOLD_ID, 2 for ITEM_AND_GOLD_ID); the
                    // other item is skipped.
                    if (Util.GetOSType() == 1)
                    {
                        paid += userItemData.count;
                    }
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_AND_GOLD_ID)
                {
                    if (Util.GetOSType() == 2)
                    {
                        paid += userItemData.count;
                    }
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_TROPHY_ID)
                {
                    // 総合トロフィー数
                    myData.trophyCount = (uint)userItemData.count;
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_BASIC_TROPHY_ID)
                {
                    // マッチング用基本トロフィー数
                    myData.basicTrophyCount = (uint)userItemData.count;
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_MEDIUM_TROPHY_ID)
                {
                    // 勝敗数
                    myData.mediumTrophyCount = (uint)userItemData.count;
                }
                else if ((long)userItemData.itemId == TorokkoConst.ITEM_HIGH_TROPHY_ID)
                {
                    myData.highTrophyCount = (uint)userItemData.count;
                }
                else
                {
                    // Dictionary.Add throws ArgumentException if the list holds two items with the
                    // same id.
                    this.mUserItemList.Add(userItemData.id, userItemData);
                }
            }
            myData.SetGold(paid, free);
        }

        // Vehicles are replaced only when the key is present.
        if (data.ContainsKey("userVehicleList"))
        {
            List<object> list = DataGetter.GetDictData<List<object>>(data, "userVehicleList");
            this.mUserVehicleList.Clear();
            foreach (Dictionary<string, object> d in list)
            {
                UserVehicleData userVehicleData = new UserVehicleData(d);
                this.mUserVehicleList.Add(userVehicleData.userVehicleId, userVehicleData);
            }
        }

        if (data.ContainsKey("userPhraseData"))
        {
            this.userPhraseData = new UserPhraseData(DataGetter.GetDictData<Dictionary<string, object>>(data, "userPhraseData"));
        }


        // Read whether or not other keys are present; CreateReleaseUnitDatas later iterates this
        // list.
        mReleaseBaseList = DataGetter.GetDictData<List<object>>(data, "releaseSetList");

        // Icons are rebuilt only when present, which also refreshes menu badges.
        if (data.ContainsKey("userIconList"))
        {
            List<object> userIconList = DataGetter.GetDictData<List<object>>(data, "userIconList");
            UpdateUserIconList(userIconList);
        }
    }

    /// <summary>
    /// Both tutorial updates are dropped, not queued, when they arrive before the user data exists.
    /// </summary>
    public void UpdateTutorial(eTutorialState _state)
    {
        // マイデーターがnullのタイミングがある(2017/10/30)
        if (mMyData == null)
        {
            return;
        }
        mMyData.UpdateTutorial(_state);
    }

    public void FinishTutorial() {
        // マイデーターがnullのタイミングがある(2017/10/30)
        if (mMyData == null)
        {
            return;
        }
        mMyData.FinishTutorial();
    }

    /// <summary>
    /// Creates MyUserData on the first call and updates it in place afterwards, then mirrors its
    /// playerId into the config, so mConfigData must already exist.
    /// </summary>
    public void UpdateMyData(Dictionary<string, object> _data)
    {
        if (mMyData == null)
        {
            mMyData = new MyUserData(_data);
        }
        else
        {
            mMyData.UpdateMyUserData(_data);
        }
        mConfigData.SetPlayerId(mMyData.playerId);
    }

    /// <summary>
    /// Returns without clearing anything when the key is missing, so the current unit list stays.
    /// </summary>
    public void UpdateUserUnitList(Dictionary<string, object> _data)
    {
        if (_data == null || !_data.ContainsKey("userUnitList")) {
            return;
        }

        UpdateUserUnitList(DataGetter.GetDictData<List<object>>(_data, "userUnitList"));
    }

    /// <summary>
    /// Rebuilds the whole unit list, links every unit to its master entry and refreshes menu
    /// badges; a null _list makes the foreach throw.
    /// </summary>
    public void UpdateUserUnitList(List<object> _list)
    {
        this.mUserUnitList.Clear();
        foreach (Dictionary<string, object> d in _list)
        {
            UserUnitData userUnitData = new UserUnitData(d);
            this.mUserUnitList.Add(userUnitData.UserUnitId, userUnitData);
        }
        SetupUserUnitIntoMasterParam();
        MenuManager.Instance.UpdateBadge();
    }

    /// <summary>
    /// Same rebuild as for units, but with no master linking.
    /// </summary>
    public void UpdateUserVehicleList(List<object> _list)
    {
        this.mUserVehicleList.Clear();
        foreach (Dictionary<string, object> d in _list)
        {
            UserVehicleData userVehicleData = new UserVehicleData(d);
            this.mUserVehicleList.Add(userVehicleData.userVehicleId, userVehicleData);
        }
        MenuManager.Instance.UpdateBadge();
    }

    public void UpdateUserVehicleList(Dictionary<string, object> _data)
    {
        if (_data == null || !_data.ContainsKey("vehicleList")) {
            return;
        }

        UpdateUserVehicleList(DataGetter.GetDictData<List<object>>(_data, "vehicleList"));
    }

    /// <summary>
    /// Requests the unit master with the non-async flag, then calls SetMasterData on every owned
    /// unit.
    /// </summary>
    public void SetupUserUnitIntoMasterParam() {
		MasterUnit.Create("mst_unit.txt", false);
        foreach (KeyValuePair<ulong, UserUnitData> pair in mUserUnitList) {
            pair.Value.SetMasterData();
        }
    }

    /// <summary>
    /// Refreshes count data on the existing release templates without rebuilding them. Each
    /// template copies its counts from the first owned unit with the same unitId and rentalFlag 0;
    /// a template with no such unit keeps its old counts. The work grows with the number of
    /// templates times the number of owned units.
    /// </summary>
    public void UpdateReleaseUnitDatas() {
        for (int i = 0; i < mReleaseUnitList.Count; i++) {
            List<object> list = (List<object>)mReleaseUnitList[i];
            if (list.Count == 0) {
                continue;
            }
            for (int j = 0; j < list.Count; j++) {
                List<UserUnitData> unitList = (List<UserUnitData>)list[j];
                if (unitList.Count == 0) {
                    continue;
                }
                for (int k = 0; k < unitList.Count; k++) {
                    foreach (KeyValuePair<ulong, UserUnitData> pair in this.mUserUnitList) {
                        if (pair.Value.unitId == unitList[k].unitId && pair.Value.rentalFlag == 0) {
                            unitList[k].CopyCountData(pair.Value);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void ReCreateReleaseUnitDatas() {
        this.mReleaseUnitList.Clear();
        CreateReleaseUnitDatas();
    }

    /// <summary>
    /// Builds mReleaseUnitList in two passes. First, every master unit becomes a template
    /// UserUnitData grouped by setId, with counts copied from the first owned non-rental unit of
    /// the same unitId. Then the comma-separated setIds of each releaseSetList entry pick those
    /// groups, so the result is indexed by entry order, not by setId.
    /// </summary>
    public void CreateReleaseUnitDatas()
    {
        this.mReleaseUnitList.Clear();
		MasterUnit.Create("mst_unit.txt", false);
        Dictionary<uint, List<UserUnitData>> _SetIdUnitDatas = new Dictionary<uint, List<UserUnitData>>();

		MasterUnit.MasterUnitData[] masterUnitDatas = MasterUnit.ToArray();
        for (int i = 0; i < masterUnitDatas.Length; i++)
        {
            List<UserUnitData> list = null;
            if (!_SetIdUnitDatas.ContainsKey(masterUnitDatas[i].setId))
            {
                list = new List<UserUnitData>();
                _SetIdUnitDatas.Add(masterUnitDatas[i].setId, list);
            }
            else
            {
                list = _SetIdUnitDatas[masterUnitDatas[i].setId];
            }

            // The third argument is the last index of TorokkoConst.UNIT_LEVEL; the remaining
            // arguments are the same for every template.
            UserUnitData ud = new UserUnitData(masterUnitDatas[i].unitId, 0, (ushort)(TorokkoConst.UNIT_LEVEL.Length - 1), true, 0UL);
            foreach (KeyValuePair<ulong, UserUnitData> pair in userUnitList) {
                if (ud.unitId == pair.Value.unitId && pair.Value.rentalFlag == 0) {
                    ud.CopyCountData(pair.Value);
                    break;
                }
            }
            list.Add(ud);
        }

        foreach (Dictionary<string, object> d in mReleaseBaseList) {
            uint level = DataGetter.GetDictData<uint>(d, "level");
            string setIds = DataGetter.GetDictData<string>(d, "setIds");
            // Example: "3,5" gives two ids. An id with no master units is skipped, and a part that
            // is not a number, including the empty part in "3,,5", makes uint.Parse throw
            // FormatException.
            string[] setIdsSplit = setIds.Split(',');
            List<object> unitList = new List<object>();
            for (var i = 0; i < setIdsSplit.Length; i++)
            {
                uint id = uint.Parse(setIdsSplit[i]);
                if (_SetIdUnitDatas.ContainsKey(id))
                {
                    unitList.Add(_SetIdUnitDatas[id]);
                }
            }
            // An entry whose setIds all miss still adds an empty list, which keeps positions
            // aligned with releaseSetList.
            this.mReleaseUnitList.Add(unitList);
        }
    }

    /// <summary>
    /// _level selects entry _level - 1, so level 1 is the first releaseSetList entry, and 0 or a
    /// value past the count throws ArgumentOutOfRangeException. Returns null, not an empty list,
    /// when that entry matched no set; otherwise it returns a new flat list of the shared template
    /// objects.
    /// </summary>
    public List<UserUnitData> GetReleaseUnitDatas(uint _level)
    {
        List<object> list = (List<object>)mReleaseUnitList[(int)_level - 1];

        if (list.Count == 0)
        {
            return null;
        }

        List<UserUnitData> returnList = new List<UserUnitData>();
        for (int i = 0; i < list.Count; i++)
        {
            List<UserUnitData> userUnitList = (List<UserUnitData>)list[i];
            for (int j = 0; j < userUnitList.Count; j++)
            {
                returnList.Add(userUnitList[j]);
            }
        }
        return returnList;
    }

    /// <summary>
    /// Clears the map list, then re-adds each map through AddUserMapList, which keys by mapId and
    /// throws on a duplicate.
    /// </summary>
    public void UpdateUserMapList(List<object> _list)
    {
        this.mUserMapList.Clear();
        foreach (Dictionary<string, object> d in _list)
        {
            AddUserMapList(d);
        }
    }

    public void UpdateUserItemList(Dictionary<string, object> _data)
    {
        if (_data == null || !_data.ContainsKey("userItemList"))
        {
            return;
        }

        UpdateUserItemList(DataGetter.GetDictData<List<object>>(_data, "userItemList"));
    }

    /// <summary>
    /// Unlike SetMyData, each gold entry here overwrites instead of summing. Both amounts start at
    /// -1, so a gold item missing from the list reaches SetGold as -1, which is distinct from a
    /// real count of 0.
    /// </summary>
    public void UpdateUserItemList(List<object> _list)
    {
        int free = -1;
        int paid = -1;
        this.mUserItemList.Clear();
        foreach (Dictionary<string, object> d in _list)
        {
            UserItemData userItemData = new UserItemData(d);
            if ((long)userItemData.itemId == TorokkoConst.ITEM_FREE_GOLD_ID)
            {
                free = userItemData.count;
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_IOS_GOLD_ID)
            {
                if (Util.GetOSType() == 1)
                {
                    paid = userItemData.count;
                }
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_AND_GOLD_ID)
            {
                if (Util.GetOSType() == 2)
                {
                    paid = userItemData.count;
                }
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_TROPHY_ID)
            {
                // 総合トロフィー数
                myData.trophyCount = (uint)userItemData.count;
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_BASIC_TROPHY_ID)
            {
                // マッチング用基本トロフィー数
                myData.basicTrophyCount = (uint)userItemData.count;
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_MEDIUM_TROPHY_ID)
            {
                // 勝敗数
                myData.mediumTrophyCount = (uint)userItemData.count;
            }
            else if ((long)userItemData.itemId == TorokkoConst.ITEM_HIGH_TROPHY_ID)
            {
                myData.highTrophyCount = (uint)userItemData.count;
            }
            else
            {
                this.mUserItemList.Add(userItemData.id, userItemData);
            }
        }
        // どちらかそろっている場合のみ更新するように
        myData.SetGold(paid, free);

        MenuManager.Instance.UpdateBadge();
    }

    /// <summary>
    /// Same folding as the List&lt;object&gt; overload, reading UserItemJsonData fields and
    /// converting the remaining items with the explicit UserItemData cast.
    /// </summary>
    public void UpdateUserItemList(List<UserItemJsonData> _list)
    {
        int free = -1;
        int paid = -1;
        this.mUserItemList.Clear();
        for (int i = 0; i < _list.Count; i++) {
            UserItemJsonData json = _list[i];
            if ((long)json.ItemId == TorokkoConst.ITEM_FREE_GOLD_ID) {
                free = json.Count;
            } else if ((long)json.ItemId == TorokkoConst.ITEM_IOS_GOLD_ID) {
                if (Util.GetOSType() == 1) {
                    paid = json.Count;
                }
            } else if ((long)json.ItemId == TorokkoConst.ITEM_AND_GOLD_ID) {
                if (Util.GetOSType() == 2) {
                    paid = json.Count;
                }
            } else if ((long)json.ItemId == TorokkoConst.ITEM_TROPHY_ID) {
                // 総合トロフィー数
                myData.trophyCount = (uint)json.Count;
            } else if ((long)json.ItemId == TorokkoConst.ITEM_BASIC_TROPHY_ID) {
                // マッチング用基本トロフィー数
                myData.basicTrophyCount = (uint)json.Count;
            } else if ((long)json.ItemId == TorokkoConst.ITEM_MEDIUM_TROPHY_ID) {
                // 勝敗数
                myData.mediumTrophyCount = (uint)json.Count;
            } else if ((long)json.ItemId == TorokkoConst.ITEM_HIGH_TROPHY_ID) {
                myData.highTrophyCount = (uint)json.Count;
            } else {
                this.mUserItemList.Add(json.Id, (UserItemData)json);
            }
        }
        // どちらかそろっている場合のみ更新するように
        myData.SetGold(paid, free);

        MenuManager.Instance.UpdateBadge();
    }

    /// <summary>
    /// Both battle campaign overloads pass straight to myData without a null check.
    /// </summary>
    public void UpdateBattleSetFinishUserData(BattleCampaignGetSetResultData userData) {
        myData.UpdateNewMyUserDataBC(userData);
    }

    public void UpdateBattleCampaignUserData(BattleCampaignUserData userData) {
        myData.UpdateNewMyUserDataBC(userData);
    }

    /// <summary>
    /// The int is narrowed to byte before the enum cast, so in the default unchecked context 257
    /// becomes 1, while 0 to 255 pass through unchanged.
    /// </summary>
    public void SetQuestStatus(int status) {
        questStatus = (eBattleStatus)(byte)status;
    }

    /// <summary>
    /// Throws ArgumentException when mapId is already present.
    /// </summary>
    public void AddUserMapList(Dictionary<string, object> dict)
    {
        UserMapData userMapData = new UserMapData(dict);
        this.mUserMapList.Add(userMapData.mapId, userMapData);
    }

    /// <summary>
    /// Adds one unit without SetupUserUnitIntoMasterParam or a badge refresh, unlike the full list
    /// update; a duplicate UserUnitId throws.
    /// </summary>
    public void AddUserUnit(Dictionary<string, object> data) {
        UserUnitData userUnitData = new UserUnitData(data);
        this.mUserUnitList.Add(userUnitData.UserUnitId, userUnitData);
    }

    /// <summary>
    /// Unknown ids are ignored, because Dictionary.Remove returns false instead of throwing.
    /// </summary>
    public void DeleteUserUnit(List<ulong> userUnitIds) {
        for (int i = 0; i < userUnitIds.Count; i++) {
            mUserUnitList.Remove(userUnitIds[i]);
        }
    }

    /// <summary>
    /// Rebuilds the icon list keyed by iconId, then refreshes menu badges.
    /// </summary>
    public void UpdateUserIconList(List<object> list) {
        this.mUserIconList.Clear();
        foreach (Dictionary<string, object> d in list)
        {
            UserIconData userIconData = new UserIconData(d);
            this.mUserIconList.Add(userIconData.iconId, userIconData);
        }
        MenuManager.Instance.UpdateBadge();
    }

    /// <summary>
    /// Save and SaveUserData forward to two separate config save methods; SetAuthKey uses
    /// SaveUserData.
    /// </summary>
    public void Save()
    {
        mConfigData.Save();
    }

    public void SaveUserData()
    {
        mConfigData.SaveUserData();
    }

	#region UnityFunc

    /// <summary>
    /// isInstance is sampled before base.Awake, so DontDestroyOnLoad runs only when this Awake is
    /// the one that made the singleton exist. Save data is loaded on every Awake regardless.
    /// </summary>
    private void Awake() {
        bool isDone = SingletonMonoBehaviour<PlayerManager>.isInstance;
        base.Awake();
        if (!isDone && SingletonMonoBehaviour<PlayerManager>.isInstance) {
            DontDestroyOnLoad(this);
        }
        LoadSaveData();
    }

    /// <summary>
    /// Runs after Awake and leaves the token state cleared: nothing expires, and renewal is held
    /// back until a title token succeeds.
    /// </summary>
    void Start()
    {
        InitApiTokenCategory();
    }

    /// <summary>
    /// Polls the token clock every frame and ignores the return value.
    /// </summary>
    void Update()
    {
        ApiTokenCheck();
    }

    /// <summary>
    /// Apiトークンのタイムチェック処理
    /// </summary>
    /// <returns></returns>
    public bool ApiTokenCheck()
    {
        //mIsNeedApiToken がtrueの時はtokenが必要な通信があり、失敗したことがある状態ということになる(その挙動は未定義)
        if (CheckTokenExpired() && mIsNeedApiToken)
        {
            // The popup opens only once: mIsPopupShow stays true until UserCreateTokenFromTitle or
            // UserCreateTokenFromOther resets it. False is still returned on every frame while the
            // token is expired.
            if (!mIsPopupShow)
            {
                MenuManager.CloseTapGuard();
                mIsPopupShow = true;
                SingletonMonoBehaviour<MenuManager>.Instance.CloseWebviewPopup(() =>
                {
                    // トークンが未取得の場合はエラーを出す
                    SingletonMonoBehaviour<MenuManager>.Instance.OpenTokenExpiredPopup(TextGetter.Get("Popup_TokenErrorMessage"), TextGetter.Get("Popup_Ok"), "AppLayer://TitleMenu", (int)HelpFrame.eDialogId.Token_Expire);
                });
            }
            return false;
        }
        else if (CheckTokenRegetStart() && mIsNeedApiToken && mIsEnablePostApiToken)
        {
            // Only one renewal runs at a time, because GetUserCreateToken clears
            // mIsEnablePostApiToken and so blocks this branch until a request succeeds. Example:
            // with expiry at T, renewal starts at T minus 3 minutes, and if no success arrives by
            // T the expired branch takes over.
            GetUserCreateToken();
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Discards the current config and creates a new one, which also resets questStatus.
    /// </summary>
    public void SwitchSaveData()
    {
        LoadSaveData();
    }

    private void LoadSaveData()
    {
        questStatus = eBattleStatus.None;
        // The callback given to UserConfigData is LoadCallback, whose body is empty.
        mConfigData = new UserConfigData(this.LoadCallback);
    }

    private void LoadCallback()
    {
    }

    public void SetTeamData(BaseGroupingData groupingData) 
    {
		this.mGroupingData = groupingData;
    }

    public void SetPreMainMenuApiResult(Dictionary<string,object> _result)
    {
        mPreMainMenuApiResult = _result;
    }

    public void ClearPreMainMenuApiResult()
    {
        mPreMainMenuApiResult = null;
    }

    public void SetPreBarMenuApiResult(NetworkAPI_Base _result)
    {
        mPreBarMenuApiResult = _result;
    }

    public void ClearPreBarMenuApiResult()
    {
        mPreBarMenuApiResult = null;
    }

    public void SetPreGuildMenuApiResult(NetworkAPI_Base _result)
    {
        mPreGuildMenuApiResult = _result;
    }

    public void ClearPreGuildMenuApiResult()
    {
        mPreGuildMenuApiResult = null;
    }

    public void SetPreGuildLoginMemberApiResult(NetworkAPI_Base _result)
    {
        mPreGuildLoginMemberApiResult = _result;
    }

    public void ClearPreGuildLoginMemberApiResult()
    {
        mPreGuildLoginMemberApiResult = null;
    }

    public void SetPreChatGroupListApiResult(NetworkAPI_Base _result)
    {
        mPreChatGroupListApiResult = _result;
    }

    public void ClearPreChatGroupListApiResult()
    {
        mPreChatGroupListApiResult = null;
    }

    /// <summary>
    /// Each field is updated only when its key is present, except battleKind, which is always read,
    /// and the daily mission notice, which is reset to None first. A flag value of 1 means true,
    /// and any other value means false.
    /// </summary>
    public void SetMyPageInfo(Dictionary<string, object> data)
    {
        if (data.ContainsKey("guildId"))
        {
            mGuildId = DataGetter.GetDictData<ulong>(data, "guildId");
        }

		mBattleKind = (eBattleKind)DataGetter.GetDictData<byte>(data, "battleKind");

        if (data.ContainsKey("battleCampaignFlag"))
        {
            mBattleCampaignFlag = DataGetter.GetDictData<int>(data, "battleCampaignFlag") == 1;
        }
        if (data.ContainsKey("battleCampaignResultFlag"))
        {
            mBattleCampaignResultFlag = DataGetter.GetDictData<int>(data, "battleCampaignResultFlag") == 1;
        }

        if (data.ContainsKey("guildCompetitionFlag"))
        {
            mGuildCompetitionFlag = DataGetter.GetDictData<int>(data, "guildCompetitionFlag") == 1;
        }
        if (data.ContainsKey("guildCompetitionResultFlag"))
        {
            mGuildCompetitionResultFlag = DataGetter.GetDictData<int>(data, "guildCompetitionResultFlag") == 1;
        }

        if (data.ContainsKey("guildName"))
        {
            mGuildName = DataGetter.GetDictData<string>(data, "guildName");
        }

        if (data.ContainsKey("presentCount"))
        {
            mPresentCount = DataGetter.GetDictData<int>(data, "presentCount");
        }

        if (data.ContainsKey("loginBonusStatusList"))
        {
            mLoginBonusStatusList.Clear();
            // Replaces the whole list, so statuses missing from the payload are dropped.
            var lbsList = data["loginBonusStatusList"] as List<object>;
            for (var i=0; i < lbsList.Count; i++)
            {
                mLoginBonusStatusList.Add(new LoginBonusStatusData(lbsList[i] as Dictionary<string, object>));
            }
        }

        // Later checks overwrite earlier ones: any tab found new gives NewMission, and a
        // dailyMissionGetFlag of 1 overrides that with GetMission. Tabs 0 to 3 take the login,
        // battle, guild and hunter flags in that order. Because each check goes through
        // SetNewDailyMission, a tab still marked in the config counts as new even when its flag is
        // 0.
        m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.None;
        if (data.ContainsKey("dailyMissionFlagInfoList"))
        {
            var flagList = data["dailyMissionFlagInfoList"] as Dictionary<string, object>;
            if (flagList.ContainsKey("loginMissionAddFlag") && SetNewDailyMission(DataGetter.GetDictData<int>(flagList, "loginMissionAddFlag") == 1, 0)) {
                m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.NewMission;
            }

            if (flagList.ContainsKey("battleMissionAddFlag") && SetNewDailyMission(DataGetter.GetDictData<int>(flagList, "battleMissionAddFlag") == 1, 1)) {
                m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.NewMission;
            }

            if (flagList.ContainsKey("guildMissionAddFlag") && SetNewDailyMission(DataGetter.GetDictData<int>(flagList, "guildMissionAddFlag") == 1, 2)) {
                m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.NewMission;
            }

            if (flagList.ContainsKey("hunterMissionAddFlag") && SetNewDailyMission(DataGetter.GetDictData<int>(flagList, "hunterMissionAddFlag") == 1, 3)) {
                m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.NewMission;
            }

            if (flagList.ContainsKey("dailyMissionGetFlag") && DataGetter.GetDictData<int>(flagList, "dailyMissionGetFlag") == 1) {
                m_DailyMissionNotice = DailyMissionView.eDailyMissionNoticeKind.GetMission;
            }
        }
    }

    /// <summary>
    /// Applies only when both firstClass and secondClass are present; firstClass is cast through
    /// int into the eClass enum.
    /// </summary>
    public void UpdateArenaClass(Dictionary<string, object> data)
    {
        if (data.ContainsKey("userBattleArenaData"))
        {
            Dictionary<string, object> userBattleArenaData = data["userBattleArenaData"] as Dictionary<string, object>;
            if (userBattleArenaData.ContainsKey("firstClass") && userBattleArenaData.ContainsKey("secondClass"))
			{
                ArenaRankBadgeComponent.eClass selectClass = (ArenaRankBadgeComponent.eClass)(int)DataGetter.GetDictData<uint>(userBattleArenaData, "firstClass");
                uint classId = DataGetter.GetDictData<uint>(userBattleArenaData, "secondClass");

                SetArenaClass(selectClass, classId);
			}
        }
    }

    public void SetPresentCount(int _count)
    {
        mPresentCount = _count;
    }

    /// <summary>
    /// Adds each dungeonKind at most once and drops an entry whose kind is already listed, so the
    /// first entry kept wins; SetUnlockMapList replaces instead.
    /// </summary>
    public void SetUnlockDungeonList(Dictionary<string, object> data)
    {
        if (data == null || !data.ContainsKey("unlockDungeonList"))
        {
            return;
        }

        List<object> unlockDungeonList = DataGetter.GetDictData<List<object>>(data, "unlockDungeonList");
        for (int i = 0; i < unlockDungeonList.Count; i++)
        {
            UnlockDungeonData unlockDungeonData = new UnlockDungeonData(unlockDungeonList[i] as Dictionary<string, object>);

            if (UtilList.Find<UnlockDungeonData, uint>(mUnlockDungeonList, unlockDungeonData.dungeonKind, (a, b) =>
            {
                return a.dungeonKind == b;
            }) == null)
            {
                mUnlockDungeonList.Add(unlockDungeonData);
            }
        }
    }


    /// <summary>
    /// Maps server indexes 1 to 4 to BattleModeSelectMenu ids. Any other index is logged and
    /// becomes 0, and SetUnlockDungeonList then still adds an entry for kind 0 if none exists yet.
    /// </summary>
    private uint ConvertIndexToDungeonKind(uint index)
    {
        switch (index)
        {
            case 1:return BattleModeSelectMenu.CONST_BATTLEARENA_ID;
            case 2:return BattleModeSelectMenu.CONST_BATTLECAMPAIGN_ID;
            case 3:return BattleModeSelectMenu.CONST_GUILD_ID;
            case 4:return BattleModeSelectMenu.CONST_NORMAL_ID;

            default:
                Debug.Log("ConvertIndexToDungeonKind Unknown index : " + index);
                return 0;
        }
    }

    /// <summary>
    /// Returns early when data is null or its unlock list is null or empty.
    /// </summary>
    public void SetUnlockDungeonList(BattleModeSelectData data)
    {
        if (data == null || (null==data.UnlockBattleModeList) || (0==data.UnlockBattleModeList.Count))
        {
            return;
        }

        for (var i=0; i< data.UnlockBattleModeList.Count; i++)
        {
            UnlockDungeonData unlockDungeonData = new UnlockDungeonData(ConvertIndexToDungeonKind(data.UnlockBattleModeList[i]));

            if (UtilList.Find<UnlockDungeonData, uint>(mUnlockDungeonList, unlockDungeonData.dungeonKind, (a, b) =>
            {
                return a.dungeonKind == b;
            }) == null)
            {
                mUnlockDungeonList.Add(unlockDungeonData);
            }
        }
    }

    /// <summary>
    /// Each incoming map replaces the entry with the same dungeonKind at its current position, or
    /// is appended if no such entry exists. When one payload repeats a kind, the last entry stays.
    /// </summary>
    public void SetUnlockMapList(Dictionary<string, object> data)
    {
        if (data == null || !data.ContainsKey("unlockMapList"))
        {
            return;
        }

        List<object> list = DataGetter.GetDictData<List<object>>(data, "unlockMapList");
        for (int i = 0; i < list.Count; i++)
        {
            UnlockMapData unlockMapData = new UnlockMapData(list[i] as Dictionary<string, object>);
            bool isReplace = false;
            for (int j = 0; j < mUnlockMapList.Count; j++)
            {
                if (mUnlockMapList[j].dungeonKind == unlockMapData.dungeonKind)
                {
                    mUnlockMapList[j] = unlockMapData;
                    // 値を変更したらフラグをたててそれ以上は処理をしない
                    isReplace = true;
                    break;
                }
            }

            if (!isReplace)
            {
                mUnlockMapList.Add(unlockMapData);
            }
        }
    }

    /// <summary>
    /// Applies the same replace-or-append rule to a single entry.
    /// </summary>
    public void SetTutorialUnlockMapList(UnlockMapData _mapData)
    {
        bool isReplace = false;

        for (int i = 0; i < mUnlockMapList.Count; i++)
        {
            if (mUnlockMapList[i].dungeonKind == _mapData.dungeonKind)
            {
                mUnlockMapList[i] = _mapData;
                isReplace = true;
                break;
            }
        }

        if (!isReplace)
        {
            mUnlockMapList.Add(_mapData);
        }
    }

    /// <summary>
    /// Clears and rebuilds both collections. When a dungeonKind appears twice, the later entry wins
    /// in the dictionary, but the kind keeps its first position in mNewMapKeysList.
    /// </summary>
    public void SetNewMapList(Dictionary<string, object> data)
    {
        if (data == null || !data.ContainsKey("newMapList"))
        {
            return;
        }

        mNewMapDic.Clear();
        mNewMapKeysList.Clear();
        List<object> list = DataGetter.GetDictData<List<object>>(data, "newMapList");
        for (int i = 0; i < list.Count; i++)
        {
            NewMapData newMapData = new NewMapData(list[i] as Dictionary<string, object>);
            if (mNewMapDic.ContainsKey(newMapData.dungeonKind))
            {
                mNewMapDic[newMapData.dungeonKind] = newMapData;
            }
            else
            {
                mNewMapDic.Add(newMapData.dungeonKind, newMapData);
                mNewMapKeysList.Add(newMapData.dungeonKind);
            }
        }
    }

    /// <summary>
    /// Acts only when the key is present: a dictionary value creates new exam data, and any other
    /// value, null included, clears it. A missing key leaves the current data.
    /// </summary>
    public void SetPromotionExamData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("promotionExamData"))
        {
            Dictionary<string, object> promotionDict = data["promotionExamData"] as Dictionary<string, object>;
            if (promotionDict != null)
            {
                mPromotionExamData = new PromotionExamData(promotionDict);
            }
            else
            {
                mPromotionExamData = null;
            }
        }
    }

    /// <summary>
    /// Converts a server end time to the local clock: remaining = end minus _serverTime, then end =
    /// DateTime.Now + remaining. Example: an end 30 minutes after _serverTime gives an end 30
    /// minutes from now, whatever the device clock reads. An end at or before _serverTime, an empty
    /// string or a missing key leaves MinValue, and DateTime.Parse throws FormatException on a
    /// string it cannot parse.
    /// </summary>
    public void SetFairyLanthanumData(Dictionary<string, object> _data, DateTime _serverTime)
    {
        mFairyLanthanumEndTime = DateTime.MinValue;
        if (_data.ContainsKey("rareTresultChallengeEndTime")) {
            string fairyLanthanumEndTimeStr = _data["rareTresultChallengeEndTime"] as string;
            if (!string.IsNullOrEmpty(fairyLanthanumEndTimeStr)) {
                DateTime serverTime = DateTime.Parse(fairyLanthanumEndTimeStr);
                TimeSpan remainingTimeSpan = serverTime - _serverTime;
                if (remainingTimeSpan.TotalSeconds > 0) {
                    mFairyLanthanumEndTime = DateTime.Now + remainingTimeSpan;
                }
            }
        }
    }

    /// <summary>
    /// Performs the same conversion as the dictionary overload, taking the end time string
    /// directly.
    /// </summary>
    public void SetFairyLanthanumData(string time, DateTime _serverTime)
    {
        mFairyLanthanumEndTime = DateTime.MinValue;
        if (!string.IsNullOrEmpty(time)) {
            DateTime serverTime = DateTime.Parse(time);
            TimeSpan remainingTimeSpan = serverTime - _serverTime;
            if (remainingTimeSpan.TotalSeconds > 0) {
                mFairyLanthanumEndTime = DateTime.Now + remainingTimeSpan;
            }
        }
    }

    /// <summary>
    /// Returns the time left, or TimeSpan.Zero once the end has passed; with MinValue stored the
    /// result is always Zero.
    /// </summary>
    public TimeSpan CheckFairyLanthanumExpired() {
        return DateTime.Now > mFairyLanthanumEndTime ? TimeSpan.Zero : mFairyLanthanumEndTime - DateTime.Now;
    }

    /// <summary>
    /// Each value is updated only when its key is present; a result flag of 1 means true.
    /// </summary>
    public void SetGuildBingoData(Dictionary<string, object> _data)
    {
        if (_data.ContainsKey("guildBingoCount")) {
            mGuildBingoCount = DataGetter.GetDictData<int>(_data, "guildBingoCount");
        }

        if (_data.ContainsKey("guildBingoResultFlag")) {
            mGuildBingoResultFlag = DataGetter.GetDictData<int>(_data, "guildBingoResultFlag") == 1;
        }
    }

    /// <summary>
    /// Takes only the result flag from BattleModeSelectData and leaves the bingo count as it is.
    /// </summary>
    public void SetGuildBingoData(BattleModeSelectData data)
    {
        mGuildBingoResultFlag = (data.GuildBingoResultFlag == 1);
    }

    public void SetGuildEntryFlag(Dictionary<string, object> _data)
    {
        if (_data.ContainsKey("guildEntryFlag"))
        {
            mGuildEntryFlag = DataGetter.GetDictData<int>(_data, "guildEntryFlag") == 1;
        }
        else {
            mGuildEntryFlag = false;
        }
    }

    public void SetFreeBattleTeamId(Dictionary<string, object> _data)
    {
        if (_data.ContainsKey("teamId")) {
            mFreeBattleTeamId = DataGetter.GetDictData<int>(_data, "teamId");
        }
    }

    public void SetPresentCount()
    {

    }

    public void ClearUnlockDungeonList()
    {
        mUnlockDungeonList.Clear();
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the list is empty.
    /// </summary>
    public void RemoveUnlockDungeonListFirst()
    {
        mUnlockDungeonList.RemoveAt(0);
    }

    public void ClearUnlockMapList()
    {
        mUnlockMapList.Clear();
    }

    /// <summary>
    /// Ignores any index at or beyond Count.
    /// </summary>
    public void RemoveUnlockMapListIndex(int idx)
    {
        if (mUnlockMapList.Count > idx)
        {
            mUnlockMapList.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Clears one map id and removes the whole kind from both collections once its id list is
    /// empty.
    /// </summary>
    public void RemoveNewMap(uint dungeonKind, uint mapId)
    {
        if (mNewMapDic.ContainsKey(dungeonKind))
        {
            mNewMapDic[dungeonKind].ClearMapId(mapId);
            if (mNewMapDic[dungeonKind].mapIdList.Count <= 0)
            {
                mNewMapDic.Remove(dungeonKind);
                mNewMapKeysList.Remove(dungeonKind);
            }
        }
    }

    public void RemoveNewAllMap(uint dungeonKind)
    {
        if (mNewMapDic.ContainsKey(dungeonKind))
        {
            mNewMapDic.Remove(dungeonKind);
            mNewMapKeysList.Remove(dungeonKind);
        }
    }

    public void RemovePromotionExamData()
    {
        mPromotionExamData = null;
    }

    /// <summary>
    /// Returns read-only wrappers over the live lists; they show later changes but cannot be used
    /// to modify the lists.
    /// </summary>
    public IList<UnlockDungeonData> GetUnlockDungeonList()
    {
        return mUnlockDungeonList.AsReadOnly();
    }

    public IList<UnlockMapData> GetUnlockMapList()
    {
        return mUnlockMapList.AsReadOnly();
    }

    public IList<uint> GetNewMapDungeonKindList()
    {
        return mNewMapKeysList.AsReadOnly();
    }

    /// <summary>
    /// Returns null, not an empty list, for an unknown dungeonKind.
    /// </summary>
    public IList<uint> GetNewMapIdList(uint dungeonKind)
    {
        return mNewMapDic.ContainsKey(dungeonKind) ? mNewMapDic[dungeonKind].mapIdList.AsReadOnly() : null;
    }

    public void ResetBattleKind()
    {
        this.mBattleKind = eBattleKind.NoneBattle;
    }

    public void SetGuildId(Dictionary<string, object> data) {
        if (data.ContainsKey("guildId")) {
            mGuildId = DataGetter.GetDictData<ulong>(data, "guildId");
        }
    }

    public void SetLastSearchMapUpdateTime(DateTime updateTime)
    {
        mLastSearchMapUpdateTime = updateTime;
    }

    /// <summary>
    /// Positive while waiting and negative once the interval has passed. Example: an update 45
    /// seconds ago gives 60 - 45 = 15.
    /// </summary>
    public double CalculateRemainingTimeNextSearchMapUpdate()
    {
        return UPDATE_SEARCHMAP_INTERVAL_SECONDS - (DateTime.Now - mLastSearchMapUpdateTime).TotalSeconds;
    }

    /// <summary>
    /// True when any login bonus status has todayLoginFlag set; false for an empty list.
    /// </summary>
    public bool GetLoginBonusToday()
    {
        for (var i=0; i< mLoginBonusStatusList.Count; i++)
        {
            if (mLoginBonusStatusList[i].todayLoginFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks only the first status with the matching id; an unknown id changes nothing.
    /// </summary>
    public void SetLoginBonusTodayLogin(int _loginBonusId)
    {
        for (var i=0; i< mLoginBonusStatusList.Count; i++)
        {
            if (mLoginBonusStatusList[i].loginBonusId==_loginBonusId)
            {
                mLoginBonusStatusList[i].SetLogin();
                break;
            }
        }
    }

    #region ApiTokenCategory
    /// <summary>
    /// トークン系を初期化
    /// </summary>
    private void InitApiTokenCategory()
    {
        // MaxValue keeps CheckTokenExpired false until SetExpireDate runs. The renewal date is set
        // to now, so renewal would start at once, but mIsNeedApiToken being false holds
        // ApiTokenCheck back until a title token succeeds.
        mApiTokenExpireDate = DateTime.MaxValue;
        mApiTokenRegetDate = DateTime.Now;
        mIsNeedApiToken = false;
        mIsEnablePostApiToken = true;
    }

    public void SetApiToken(string token)
    {
        // The token is kept in the config, not in this class.
        mConfigData.apiToken = token;
    }

    public string GetApiToken()
    {
        return mConfigData.apiToken;
    }

    /// <summary>
    /// Example: an expireDate of T sets the renewal start to T minus TOKEN_REGET_START_TIME
    /// minutes.
    /// </summary>
    public void SetExpireDate(DateTime expireDate)
    {
        mApiTokenExpireDate = expireDate;
        mApiTokenRegetDate = mApiTokenExpireDate.AddMinutes(-TOKEN_REGET_START_TIME);
    }

    public bool CheckTokenExpired()
    {
        return (DateTime.Now > mApiTokenExpireDate) ? true : false;
    }

    public bool CheckTokenRegetStart()
    {
        return (DateTime.Now > mApiTokenRegetDate) ? true : false;
    }

    public bool CheckGetApiTokenEnd()
    {
        // True when a token is held or when UserId is 0; the token is read through the singleton
        // instance.
        return (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.GetApiToken()) || UserId == 0) ? true : false;
    }

    public void SetDesableNeedApiToken()
    {
        mIsNeedApiToken = false;
    }

    /// <summary>
    /// タイトルシーンから遷移してきた場合の、トークン作成処理
    /// </summary>
    /// <param name="_callback"></param>
    public void UserCreateTokenFromTitle(Action _callback, bool _isFirst)
    {
        // Stores the callback and starts the request, then blocks background renewal and re-arms
        // the expiry popup until the response arrives.
        mGetUserCreateTokenFromTitleCallback = _callback;
        NetworkAPI_UserCreateToken uct = new NetworkAPI_UserCreateToken();
        uct.Run(this.OnSuccessGetUserCreateTokenFromTitle, this.OnErrorGetUserCreateTokenFromTitle, _isFirst);
        mIsEnablePostApiToken = false;
        mIsPopupShow = false;
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API実行", Color.white);
    }

    /// <summary>
    /// バーメニューなどから遷移してきた場合の、トークン作成処理
    /// </summary>
    /// <param name="_successCallback"></param>
    /// <param name="_errorCallback"></param>
    public void UserCreateTokenFromOther(Action _successCallback, Action _errorCallback)
    {
        // Opens a tap guard that each response handler closes.
        MenuManager.OpenTapGuard(0.5f);

        mGetUserCreateSuccessTokenFromOtherCallback = _successCallback;
        mGetUserCreateErrorTokenFromOtherCallback = _errorCallback;
        NetworkAPI_UserCreateToken uct = new NetworkAPI_UserCreateToken();
        uct.Run(this.OnSuccessGetUserCreateTokenFromOther, this.OnErrorGetUserCreateTokenFromOther);
        mIsEnablePostApiToken = false;
        mIsPopupShow = false;
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API実行", Color.white);
    }

    private void OnSuccessGetUserCreateTokenFromTitle(NetworkAPI_Base api)
    {
        // With UserId 0, the terms popup opens instead of the callback running, and the token
        // flags stay as the request left them, so renewal remains disabled. Otherwise renewal is
        // re-enabled, token checks are switched on and the stored callback runs.
        if (UserId == 0)
        {
            // 強制利用規約
            MenuManager.CloseTapGuard();
            MenuManager.OpenPopup<TermsOfChatPopup>((view) =>
            {
                view.Initialize(((NetworkAPI_UserCreateToken)api).m_TermsTitle, ((NetworkAPI_UserCreateToken)api).m_TermsMsg);
            }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
        }
        else
        {
            SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API 成功", Color.white);
            mIsEnablePostApiToken = true;
            mIsNeedApiToken = true;
            if (mGetUserCreateTokenFromTitleCallback != null)
            {
                mGetUserCreateTokenFromTitleCallback();
            }
        }
    }

    private void OnSuccessGetUserCreateTokenFromOther(NetworkAPI_Base api)
    {
        // Re-enables renewal but, unlike the title path, leaves mIsNeedApiToken unchanged.
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API 成功", Color.white);
        mIsEnablePostApiToken = true;
        if (mGetUserCreateSuccessTokenFromOtherCallback != null)
        {
            mGetUserCreateSuccessTokenFromOtherCallback();
        }
    }

    private void OnErrorGetUserCreateTokenFromTitle(NetworkAPI_Base api)
    {
        // Shows the server error; the title callback is not called, so the start-up chain stops
        // here.
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API 失敗", Color.white);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            api.GetResCodeMsg(),
            TextGetter.Get("Popup_Ok"),
            null);
    }

    private void OnErrorGetUserCreateTokenFromOther(NetworkAPI_Base api)
    {
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("トークン作成API 失敗", Color.white);
        MenuManager.CloseTapGuard();
        // The stored error callback is called only from the second delegate passed to OpenAlert,
        // not directly from this handler.
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            api.GetResCodeMsg(),
            TextGetter.Get("Popup_Ok"),
            (a, b) => { a.Dismiss(); },
            (d) =>
            {
                // 通信に失敗した場合はエラーコールバック
                if (mGetUserCreateErrorTokenFromOtherCallback != null)
                {
                    mGetUserCreateErrorTokenFromOtherCallback();
                }
            });
    }

    /// <summary>
    /// トークン作成API
    /// ゲーム途中でTokenの取得を行う場合はこちらの処理を使う
    /// </summary>
    public void GetUserCreateToken()
    {
        // Used by ApiTokenCheck for background renewal; it clears mIsEnablePostApiToken so that no
        // second request starts before a success.
        NetworkAPI_UserCreateToken uct = new NetworkAPI_UserCreateToken();
        uct.Run(this.OnSuccessGetUserCreateToken, this.OnErrorGetUserCreateToken);
        mIsEnablePostApiToken = false;
    }

    private void OnSuccessGetUserCreateToken(NetworkAPI_Base api)
    {
        mIsEnablePostApiToken = true;
    }

    private void OnErrorGetUserCreateToken(NetworkAPI_Base api)
    {
        // トークンの取得を失敗した場合は、再度リトライしていく
        ((NetworkAPI_UserCreateToken)api).Run(this.OnSuccessGetUserCreateToken, this.OnErrorGetUserCreateToken);
    }
    #endregion

    #region APIGameStartInitialize
    /// <summary>
    /// ゲーム開始時に必要な初期化API
    /// </summary>
    public void GameStartInitialize(Action _callback, bool _isFirst = false)
    {
        // Order: tap guard, token from the title, then UserLogin; the stored callback runs only
        // after login succeeds while TermsFlag is false.
        MenuManager.OpenTapGuard(0.5f);

        mGameStartInitializeCallback = _callback;
        UserCreateTokenFromTitle(() =>
        {
            UserLogin();
        }, _isFirst);
    }

    private void UserLogin()
    {
        UserLogin(this.OnSuccessUserLogin, this.OnErrorUserLogin);
    }

    private void OnSuccessUserLogin(NetworkAPI_Base api)
    {
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("ログインAPI 成功", Color.white);
		// TermsFlag is checked as it is currently held. When it is true, the tap guard closes, the
		// terms popup follows the alert and the start-up callback is not called.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.TermsFlag)
		{
			MenuManager.CloseTapGuard();
			SingletonMonoBehaviour<MenuManager>.Instance.OpenSystemAlert(
				TextGetter.Get("Popup_Head_TermsOfService"),
				TextGetter.Get("Popup_Message_TermsOfService"),
				TextGetter.Get("Popup_Ok"),
				(alert,which) =>
				{
					//閉じる
					alert.Dismiss();
					MenuManager.OpenPopup<TermsOfChatPopup>((view) =>
					{
						view.Initialize(((NetworkAPI_UserLogin)api).m_TermsTitle, ((NetworkAPI_UserLogin)api).m_TermsMsg);
					}, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
				});
		}
		else
		{
			// The start-up callback runs inside the fade completion, after the tap guard closes,
			// and is invoked without a null check.
			MenuManager.OpenFadeView(() =>
            {
				MenuManager.CloseTapGuard();
				mGameStartInitializeCallback();
			}, 0.5f);
		}
    }

    private void OnErrorUserLogin(NetworkAPI_Base api)
    {
        // Shows the server error and ends the start-up chain without calling the stored callback.
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("ログインAPI 失敗", Color.white);
        MenuManager.CloseTapGuard();
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(
            TextGetter.Get("Popup_Head_Error"),
            api.GetResCodeMsg(),
            TextGetter.Get("Popup_Ok"),
            null);
    }

    // ゲーム開始時の初期化(ローディング表示時などで利用、通常はGameStartInitializeを利用すること)
    public void UserLogin(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("ログインAPI実行", Color.white);
        // Each call replaces mUserFirstApi, so HaltUserFistData stops only the latest request.
        mUserFirstApi = new NetworkAPI_UserLogin();
        mUserFirstApi.Run(onSuccess, onError);
    }

    public void HaltUserFistData()
    {
        // Skips the halt when no login has started, but closes the tap guard in either case.
        if (mUserFirstApi != null) {
            mUserFirstApi.Halt();
        }
        MenuManager.CloseTapGuard();
    }
    #endregion

    #region MasterDataLoad

    public static void DefaultLoadOffset()
    {
        // Releases the common masters, starts asset bundle initialisation, then loads the common
        // masters with the non-async flag.
        CommonMasterRelease();
        AssetBundleLoad();

        CommonMasterLoad(false);
    }

    public static void AssetBundleLoad()
    {
        AssetBundleManager.StartInitialize();
    }

    public static string currentLanguage
    {
        get
        {
            // Display name for m_Language; any value other than en or cn falls back to the jp
            // name.
            switch (m_Language)
            {
                case eLanguage.en: return "英語";
                case eLanguage.cn: return "中国語";
                default: return "日本語";
            }
        }
    }

    public static string languageCode
    {
        get
        {
            return m_Language.ToString();
        }
    }

    /// <summary>
    /// Static, so it survives SwitchSaveData and is shared by every caller; it starts at jp (0).
    /// </summary>
    private static eLanguage m_Language;

    /// <summary>
    /// Cycles jp, en, cn and back to jp: after cn the index reaches Max (3) and wraps to 0. Only
    /// the field changes, and later TextLoad calls read the new value.
    /// </summary>
    public void SwitchLanguage() {
        int lang = (int)m_Language;
        lang++;
        if (lang >= (int)eLanguage.Max) {
            lang = 0;
        }
        m_Language = (eLanguage)lang;
    }

    public static void TextLoad(Action<bool> onInitComplete)
    {
        //最初から言語をセットしておく
        string targetFile = PathConst.MST_DATA_PATH + "lang/" + m_Language.ToString() + ".txt";
        // Example: with en selected, the file is MST_DATA_PATH + "lang/en.txt", and the code "en"
        // is passed along as well.
        TextGetter.Initialize(targetFile, onInitComplete, m_Language.ToString());
    }

	/// <summary>
	/// ロビー起動時に1回呼び出す。ローディング表示から遷移した時は呼ばれない
	/// 通信取得のマスターで、サイズが大きく数が多く、依存がないものは必ず呼ぶ必要がある、それ以外は、別途ロードメソッドを作る
	/// AssetBundleLoadとは違い、メモリ上に展開する処理、AssetBundleはファイルを先読みするのイメージ？
	/// </summary>
	/// <param name="isAsync">マスターの作成で重い物はload処理を非同期にするか</param>
    public static void CommonMasterLoad(bool isAsync = false) 
    {
        // The icon masters are created here, and five icon sets are released again at the end of
        // this method.
        MasterUnitIcons.Create("icontext/UnitIcons.txt", isAsync);
        MasterEnemyIcons.Create("icontext/EnemyIcons.txt", isAsync);
        MasterUnitPieceIcons.Create("icontext/UnitPartsIcons.txt", isAsync);
        MasterUnitPictures.Create("icontext/UnitPictureIcons.txt", isAsync);
        MasterItemIcons.Create("icontext/ItemIcons.txt", isAsync);
        MasterVehicleAvatarIcon.Create("icontext/VehicleAvatarIcons.txt", isAsync);
        MasterUnitAvatarIcon.Create("icontext/UnitAvatarIcons.txt", isAsync);
        MasterUserIcons.Create("icontext/UserIconIcons.txt", isAsync);
        MasterGuildIcons.Create("icontext/GuildIcons.txt", isAsync);

        MasterBattleStamp.Create("stamp/stampText/BattleStamp.txt", isAsync);
        MasterChatStamp.Create("stamp/stampText/ChatStamp.txt", isAsync);

        MasterAbility.Create("mst_ability.txt",isAsync);
        MasterCommand.Create("mst_command.txt",isAsync);
        MasterItem.Create("mst_item.txt",isAsync);
		MasterMap.Create("mst_map.txt",isAsync);
		MasterUnit.Create("mst_unit.txt",isAsync);
		MasterVehicle.Create("mst_vehicle.txt",isAsync);
		MasterDungeonSymbol.Create("mst_dungeon_symbol.txt",isAsync);
		MasterMission.Create("mst_mission.txt",isAsync);

        MasterTips.Create("mst_tips.txt", isAsync);
        MasterUnitAvatar.Create("mst_unit_avatar.txt",isAsync);

        MasterHelpTitle.Create("mst_help_title.txt", isAsync);
        MasterHelpContents.Create("mst_help_contents.txt", isAsync);

        MasterLevel.Create("mst_level.txt",isAsync);
		// The menu effect JSON is always read with async false, whatever isAsync is.
		AppealEffectJSONData.Create(Path.Combine(Util.GetDownloadDataPath(), "Text/menu_unit_effect.json"), false);

        // 容量削減するために、必要なユニット、装備、マップアイコンだけを取得してそれ以外は、このタイミングで解放して問題ない
        MasterUnitIcons.Release();
        MasterUnitPieceIcons.Release();
        MasterMapIcons.Release();
        MasterVehicleAvatarIcon.Release();
        MasterUnitAvatarIcon.Release();
    }

	/// <summary>
	/// 代アレイののタイミングに呼び出す、チームメニューなどのタイトルから呼び出したマスター待ちで、常駐する必要のあるマスターを必ず呼ぶ。それ以外はゲージ対象に合わせて、必要なところから呼び出す
	/// </summary>
	/// <returns></returns>
    public static bool IsCommonMasterLoadCompleate() 
    {
        // Checks only these twelve masters; icon, stamp, tips and unit avatar masters are not
        // waited on.
        if(
            MasterAbility.IsReadComplete() &&
            MasterCommand.IsReadComplete() &&
            MasterItem.IsReadComplete() &&
            MasterMap.IsReadComplete() &&
            MasterUnit.IsReadComplete() &&
            MasterVehicle.IsReadComplete() &&
            MasterDungeonSymbol.IsReadComplete() &&
            MasterMission.IsReadComplete() &&
			AppealEffectJSONData.IsReadComplete() &&
            MasterHelpTitle.IsReadComplete() &&
            MasterHelpContents.IsReadComplete() &&
            MasterLevel.IsReadComplete()
        ) {
            return true;
        }

        return false;
    }

    public static void TextRelease() 
    {
        TextGetter.Release();
    }

    //ロビー終了時に呼ばれる。必要なければ呼ばなくても良い
    public static void CommonMasterRelease() {
        // Releases the master tables and icon sets; DefaultLoadOffset calls this before loading
        // again.
        MasterAbility.Release();
        MasterCommand.Release();
        MasterItem.Release();
        MasterMap.Release();
        MasterUnit.Release();
        MasterVehicle.Release();
        MasterDungeonSymbol.Release();
        MasterMission.Release();

        MasterUserIcons.Release();
        MasterGuildIcons.Release();

        MasterEnemyIcons.Release();
        MasterUnitAvatar.Release();
        MasterBattleStamp.Release();
        MasterChatStamp.Release();
        MasterItemIcons.Release();
		AppealEffectJSONData.Release();

        MasterHelpTitle.Release();
        MasterHelpContents.Release();
        MasterLevel.Release();

        MasterUnitPictures.Release();
        MasterUnitIcons.Release();
        MasterUnitPieceIcons.Release();
        MasterMapIcons.Release();
        MasterVehicleAvatarIcon.Release();
        MasterUnitAvatarIcon.Release();
    }

    public static void AllRelease()
    {
        // Releases the text first, then the common masters.
        TextRelease();
        CommonMasterRelease();
    }
    #endregion

    public void SetSortParam(UserConfigData.eSortScene _scene, int _param) {
        // Sort choices are stored per scene in the config.
        mConfigData.SetSortParam(_scene, _param);
    }

    public int GetSortParam(UserConfigData.eSortScene _scene) {
        return mConfigData.GetSortParam(_scene);
    }

    public void SetUserExtentionBoxCount(PlayerManager.eBoxKind _kind, uint _count) {
          // Goes to myData without a null check.
          myData.UpdateMaxCount(_kind, _count);
    }

    public UserDeckData GetCurrentDeck() {
        // Throws KeyNotFoundException when myData.userDeckId is not in the deck list, for example
        // before any decks have been loaded.
        return userDeckList[myData.userDeckId];
    }

    // Config
    /// <summary>
    /// BGMのマスターボリュームを設定する
    /// </summary>
    /// <param name="_volume">Volume.</param>
    public void SetMasterVolumeBGM(float _volume)
    {
        mConfigData.SetMasterVolumeBGM(_volume);
    }

    /// <summary>
    /// BGMのマスターボリュームの値を取得する
    /// </summary>
    /// <returns>_volume</returns>
    public float GetMasterVolumeBGM()
    {
        return mConfigData.GetMasterVolumeBGM();
    }

    /// <summary>
    /// SEのマスターボリュームを設定する
    /// </summary>
    /// <param name="_volume">Volume.</param>
    public void SetMasterVolumeSE(float _volume)
    {
        mConfigData.SetMasterVolumeSE(_volume);
    }

    /// <summary>
    /// SEのマスターボリュームの値を取得する
    /// </summary>
    /// <returns>_volume</returns>
    public float GetMasterVolumeSE()
    {
        return mConfigData.GetMasterVolumeSE();
    }

    /// <summary>
    /// ローカルプッシュの有効無効の設定
    /// </summary>
    /// <param name="_flag">trueで有効</param>
    public void SetLocalPushValidity(bool _flag)
    {
        mConfigData.SetLocalPushValidity(_flag);
    }

    /// <summary>
    /// ローカルプッシュの状態を取得
    /// </summary>
    public bool GetLocalPushValidity()
    {
        return mConfigData.GetLocalPushValidity();
    }

    /// <summary>
    /// ゲーム内チャットのバルーン表示設定(全体)を設定
    /// </summary>
    /// <param name="_flag"></param>
    public void SetChatBalloonAllValidity(bool _flag)
    {
        mConfigData.SetChatBalloonAllValidity(_flag);
    }

    /// <summary>
    /// ゲーム内チャットのバルーン表示設定(全体)を取得
    /// </summary>
    public bool GetChatBalloonAllValidity()
    {
        return mConfigData.GetChatBalloonAllValidity();
    }

    /// <summary>
    /// ゲーム内チャットのバルーン表示設定(ギルド)を設定
    /// </summary>
    /// <param name="_flag"></param>
    public void SetChatBalloonGuildValidity(bool _flag)
    {
        mConfigData.SetChatBalloonGuildValidity(_flag);
    }

    /// <summary>
    /// ゲーム内チャットのバルーン表示設定(ギルド)を取得
    /// </summary>
    public bool GetChatBalloonGuildValidity()
    {
        return mConfigData.GetChatBalloonGuildValidity();
    }

    /// <summary>
    /// 名前を変更
    /// </summary>
    /// <param name="_name">New name.</param>
    public void SetUserNameMyData(string _name)
    {
        // The profile, icon, badge, arena and gold setters below go straight to mMyData and need
        // the user data to exist.
        mMyData.SetName(_name);
    }

    /// <summary>
    /// プロファイルを変更
    /// </summary>
    /// <param name="_profile">New profile.</param>
    public void SetProfileMyData(string _profile)
    {
        mMyData.SetProfile(_profile);
    }

    /// <summary>
    /// iconIdを変更
    /// </summary>
    /// <param name="_iconId">New icon id.</param>
    public void SetUserIconMyData(uint _iconId)
    {
        mMyData.SetIconId(_iconId);
    }

    /// <summary>
    /// バッチのクラス値をセット
    /// </summary>
    /// <param name="_badgeClass">badgeClass</param>
    /// <param name="_badgeRanking">badgeClass内での順位</param>
    public void SetBadgeClass(uint _badgeClass, uint _badgeRanking)
    {
        mMyData.SetBadgeClass(_badgeClass, _badgeRanking);
    }

    /// <summary>
    /// 闘技場のクラス値をセット
    /// </summary>
    /// <param name="_class">クラス</param>
    /// <param name="no">クラス内での値</param>
    public void SetArenaClass(ArenaRankBadgeComponent.eClass _class, uint no)
    {
        mMyData.SetArenaClass(_class, no);
    }

    public void UpdateGold(int _paid, int _free)
    {
        mMyData.UpdateGold(_paid, _free);
    }

    public void SetUserPhraseData(int _index, string _data)
    {
        // Throws NullReferenceException while no payload has supplied userPhraseData.
        userPhraseData.UserPharaseDataUpData(_index, _data);
    }
        
    public void SetStartDungeonKind(uint dungeonKind)
    {
        // The start dungeon kind is kept in the config.
        mConfigData.SetStartDungeonKind(dungeonKind);
    }

    public uint GetStartDungeonKind()
    {
        return mConfigData.GetStartDungeonKind();
    }

    /// <summary>
    /// ニックネーム変更時間を更新する
    /// </summary>
    /// <param name="_changeNameTime">Change name time.</param>
    public void SetNameChangeTime(DateTime _changeNameTime)
    {
        // Goes to myData without a null check.
        myData.UpdateChangeNameTime(_changeNameTime);
    }

    public int GetAvatarNo(uint unitId) {
        // Returns the avatarNo of the first owned unit with this unitId and rentalFlag 0, or 0
        // when there is none, so a return of 0 does not tell an unowned unit apart from avatar 0.
        foreach (KeyValuePair<ulong, UserUnitData> pair in userUnitList) {
            if (unitId == pair.Value.unitId && pair.Value.rentalFlag == 0) {
                return pair.Value.avatarNo;
            }
        }
        return 0;
    }

    public bool HaveCheck(uint rewardKind, uint rewardId)
    {
        bool isHave = false;
        // Only the AVATAR and VEHICLE kinds are checked, and any other kind returns false. For an
        // avatar, the reward id is looked up in MasterUnitAvatar and its unit in MasterUnit; then
        // the haveAvatarNoList of the first owned non-rental unit of that unit decides the result.
        switch (rewardKind)
        {
            // Avatar
            case (int)TorokkoConst.eRewardType.AVATAR:
			{
				UserUnitData userUnitData = null;
				MasterUnitAvatar.MasterUnitAvatarData mData = MasterUnitAvatar.Get(rewardId.ToString());
				MasterUnit.MasterUnitData uData = MasterUnit.Get(mData.unitId.ToString());
				foreach (KeyValuePair<ulong, UserUnitData> pair in userUnitList) {
					if (uData.unitId == pair.Value.unitId && pair.Value.rentalFlag == 0) {
						userUnitData = pair.Value;
						break;
					}
				}
				if (userUnitData != null)
				{
                    for (int i = 0; i < userUnitData.haveAvatarNoList.Count; i++)
					{
						if (mData.avatarNo == userUnitData.haveAvatarNoList[i])
						{
							isHave = true;
							break;
						}
					}
				}
			}
			break;
            // Vehicle
            case (int)TorokkoConst.eRewardType.VEHICLE:
			{
				MasterVehicle.MasterVehicleData mData = MasterVehicle.Get(rewardId.ToString());
				// A vehicle counts as owned when any vehicle in the list has the same vehicleId.
				foreach (KeyValuePair<ulong, UserVehicleData> pair in userVehicleList)
				{
					if (mData.vehicleId == pair.Value.vehicleId)
					{
						isHave = true;
						break;
					}
				}
			}
			break;
		}

        return isHave;
    }

    public bool EquipUnitAvatar(uint _unitId, int _avatarNo) 
	{
        bool isEquip = false;
		UserUnitData userUnitData = null;
		// True only when the first owned non-rental unit with _unitId currently has _avatarNo set;
		// false when no such unit exists.
		foreach (KeyValuePair<ulong, UserUnitData> pair in userUnitList) 
		{
			if (_unitId == pair.Value.unitId && pair.Value.rentalFlag == 0) 
			{
				userUnitData = pair.Value;
				break;
			}
		}
		if (userUnitData != null)
        {
            if (userUnitData.avatarNo == _avatarNo)
            {
                isEquip = true;
            }
        }

        return isEquip;
    }

    public bool EquipVehicle(uint _vehicleId)
    {
        bool isEquip = false;
		// True only when a vehicle with this id is the one that myData.userVehicleId points at;
		// owning the vehicle is not enough.
		foreach (KeyValuePair<ulong, UserVehicleData> pair in userVehicleList)
		{
			if (_vehicleId == pair.Value.vehicleId && pair.Value.userVehicleId == PlayerManager.Instance.myData.userVehicleId)
			{
                isEquip = true;
				break;
			}
		}
		return isEquip;
    }

    public int GetLocalHunterCount() {
        // The hunter and item badge counts and fix flags, and the weekly campaign id, are kept in
        // the config; these methods only forward to it.
        return mConfigData.GetLocalHunterCount();
    }

    public void SetLocalHunterCount(int _count) {
        mConfigData.SetLocalHunterCount(_count);
    }

    public bool GetHunterBadgeFix() {
        return mConfigData.GetHunterBadgeFixFlag();
    }

    public void SetHunterBadgeFix(bool _isFix) {
        mConfigData.SetHunterBadgeFixFlag(_isFix);
    }

    public int GetLocalItemKindCount() {
        return mConfigData.GetLocalItemKindCount();
    }

    public void SetLocalItemKindCount(int _count) {
        mConfigData.SetLocalItemKindCount(_count);
    }

    public bool GetItemBadgeFix() {
        return mConfigData.GetItemBadgeFixFlag();
    }

    public void SetItemBadgeFix(bool _isFix) {
        mConfigData.SetItemBadgeFixFlag(_isFix);
    }

    public uint GetCheckWeeklyCampaignId() {
        return mConfigData.GetCheckWeeklyCampaignId();
    }

    public void SetCheckWeeklyCampaignId(uint _id) {
        mConfigData.SetCheckWeeklyCampaignId(_id);
    }
}
