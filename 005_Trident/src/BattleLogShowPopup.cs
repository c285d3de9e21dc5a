/*
 * Shows a single battle log entry in a popup and starts its replay. Initialize creates three icon
 * resources (unit, enemy and dungeon), each with a load callback that redraws the entry. It lays
 * the entry out taller, with a lower look button, when the log is marked as already played.
 * Choosing a team downloads the replay in a coroutine that polls a flag set by the download
 * callback. On success, the replay data and return targets are written to SceneControlManager's
 * transfer store and the caller's callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityUI;

public class BattleLogShowPopup : BasePopupView
{ 

    [SerializeField]
    BattleLogListItem m_Item;

    IconResource m_UnitIconRes;
    IconResource m_EnemyIconRes;

    BattleLogData m_Logdata;

    /// <summary>
    /// Set by OnDownloadSuccess and polled once per frame by DownloadReplayData.
    /// </summary>
    bool m_isDownloadSuccess = false;
    byte[] m_ReplayByteData = null;

    Coroutine m_CorLoad = null;
    System.Action m_Callback;
    eScreenId m_BackScreenId;

    BattleLogPopup.eMenuType m_MenuType;

    eBattleKind m_BattleKind;

    /// <summary>
    /// Entry height and look-button Y for logs already played versus not played; the played layout
    /// is 70 units taller with the button 65 units lower.
    /// </summary>
    private const float ALREADY_PLAYED_HEIGHT = 430;
    private const float NOT_PLAYED_HEIGHT = 360;

    private const float ALREADY_PLAYED_LOOK_BUTTON_POSITION_Y = -210;
    private const float NOT_PLAYED_LOOK_BUTTON_POSITION_Y = -145;

    

    IconResource m_DungeonRes;

    public BattleLogShowPopup() { }


    public override void OnPreShow() { }
    public override void OnPostShow() { }

    public override void OnPreClose() { }
    /// <summary>
    /// The unit and enemy icon resources and any running download coroutine are released here; the
    /// dungeon icons are kept until OnDestroy.
    /// </summary>
    public override void OnPostClose()
    {
        if (m_UnitIconRes != null)
        {
            m_UnitIconRes.Release();
        }

        if (m_EnemyIconRes != null)
        {
            m_EnemyIconRes.Release();
        }

        if (m_CorLoad != null)
        {
            StopCoroutine(m_CorLoad);
            m_CorLoad = null;
        }
    }

    void OnDestroy()
    {
        if (m_DungeonRes != null)
        {
            m_DungeonRes.Release();
        }
    }

    public void Initialize(BattleLogData _data, BattleLogPopup.eMenuType _type, System.Action _callback, eScreenId _backScreen, eBattleKind kind)
    {
        m_Logdata = _data;
        m_MenuType = _type;
        m_Callback = _callback;
        m_BackScreenId = _backScreen;
        
        // Each resource calls OnLoaded when it finishes loading, so the entry is drawn now and
        // drawn again from OnLoaded.
        m_UnitIconRes = new IconResource(1, this, OnLoaded, gameObject);
        m_EnemyIconRes = new IconResource(20, this, OnLoaded, gameObject);
        
        m_BattleKind = kind;

        m_DungeonRes = new IconResource(19, this, OnLoaded, gameObject);
        m_Item.Initialize(0, m_Logdata, null, null, GetDungeonAtlas, GetUnitIconAtlas, GetEnemyIconAtlas);
        if (m_Logdata.AleadyPlayed)
        {
            m_Item.SetHeightForce(ALREADY_PLAYED_HEIGHT);
            m_Item.SetLookButtonPosition(ALREADY_PLAYED_LOOK_BUTTON_POSITION_Y);
        }
        else
        {
            m_Item.SetHeightForce(NOT_PLAYED_HEIGHT);
            m_Item.SetLookButtonPosition(NOT_PLAYED_LOOK_BUTTON_POSITION_Y);
        }
    }

    public override void OnClickClose()
    {
        base.OnClickClose();
        // Looks up the cached log list for the tab this popup was opened from; the returned value
        // is not kept.
        if (m_MenuType == BattleLogPopup.eMenuType.MyBattleLog)
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_MYLIST);
        }
        else if (m_MenuType == BattleLogPopup.eMenuType.TopPlayerBattleLog)
        {
            SingletonMonoBehaviour<SceneControlManager>.Instance.GetTransferData(KeyConst.KEY_BATTLELOG_TOPLIST);
        }
    }

    /// <summary>
    /// _index selects the team, and that team's first member's id becomes the viewing user, so the
    /// team needs at least one member.
    /// </summary>
    public void OnClickShowBattleLog(int _index)
    {
        EntryTeamData team = m_Logdata.EntryData.EntryTeamList[_index];
        
        //User and team are a pair
        MoveBattleReplay(m_Logdata, m_Logdata.EntryData.EntryTeamList[_index], m_Logdata.EntryData.EntryTeamList[_index].MemberList[0].UserId);
    }

    void OnDownloadSuccess(byte[] _bytes)
    {
        m_ReplayByteData = _bytes;

        m_isDownloadSuccess = true;
    }

    /// <summary>
    /// Stops the polling coroutine so it never reaches the replay transition, and drops the tap
    /// guard opened by DownloadReplayData.
    /// </summary>
    void OnDownloadError()
    {
        MenuManager.CloseTapGuard();
        if (m_CorLoad != null)
        {
            StopCoroutine(m_CorLoad);
        }

        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(string.Empty, TextGetter.Get("Popup_ApiError"), TextGetter.Get("Popup_Ok")
        , (alert, which) =>
        {
            alert.Dismiss();
        }, null);
    }

    protected UnityUI.AlphaSplitAtlas GetUnitIconAtlas(string _atlasName)
    {
        return m_UnitIconRes.LoadAtlas(_atlasName, eAssetType.CharaIcon);
    }

    protected UnityUI.AlphaSplitAtlas GetEnemyIconAtlas(string _atlasName)
    {
        return m_EnemyIconRes.LoadAtlas(_atlasName, eAssetType.EnemyIcon);
    }

    protected UnityUI.AlphaSplitAtlas GetDungeonAtlas(string _atlasName)
    {
        return m_DungeonRes.LoadAtlas(_atlasName, eAssetType.DungeonAtlas);
    }

    /// <summary>
    /// Called by each icon resource when it loads; the null check covers a callback that arrives
    /// while a resource field is still unassigned.
    /// </summary>
    void OnLoaded()
    {
        if (m_UnitIconRes != null && m_EnemyIconRes != null)
        {
            m_Item.Initialize(0, m_Logdata, null, null, GetDungeonAtlas, GetUnitIconAtlas, GetEnemyIconAtlas);
            if (m_Logdata.AleadyPlayed)
            {
                m_Item.SetHeightForce(ALREADY_PLAYED_HEIGHT);
                m_Item.SetLookButtonPosition(ALREADY_PLAYED_LOOK_BUTTON_POSITION_Y);
            }
            else
            {
                m_Item.SetHeightForce(NOT_PLAYED_HEIGHT);
                m_Item.SetLookButtonPosition(NOT_PLAYED_LOOK_BUTTON_POSITION_Y);
            }
        }
    }

    void MoveBattleReplay(BattleLogData _historyData, EntryTeamData _teamData, ulong _userId)
    {
        List<BattleLogMemberData> user_list = _teamData.MemberList;
        string selectUserName = string.Empty;
        for (int i = 0; i < user_list.Count; i++)
        {
            if (user_list[i].UserId == _userId)
            {
                selectUserName = user_list[i].UserName;
            }
        }
        // Replays recorded with a version that BattleReplayManager does not accept show an alert
        // instead of starting a download.
        if (!BattleReplayManager.IsVersionEnable(_historyData.ReplayVersion))
        {
            ShowOldVersionErrorPopup();
        }
        else
        {
            m_CorLoad = StartCoroutine(DownloadReplayData(_historyData.BattleId, _historyData.JoinId, (eBattleRoomType)_historyData.RoomType, _historyData.ReplayVersion, _teamData.TeamId, _userId));
        }
    }

    private void ShowOldVersionErrorPopup()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.OpenAlert(TextGetter.Get("BattleHistory_SelectReplay_Title"), TextGetter.Get("BattleHistory_SelectReplay_Version_Error"),
                                                    TextGetter.Get("Popup_Yes"),
                                                    (alert, which) =>
                                                    {
                                                        alert.Dismiss();
                                                    }, null);
    }

    /// <summary>
    /// The tap guard opened here is closed on error; on success, this class does not close it.
    /// </summary>
    IEnumerator DownloadReplayData(ulong _battleId, uint _joinid, eBattleRoomType _type, ushort _replayVersion, ulong _teamId, ulong _userId)
    {

        MenuManager.OpenTapGuard(0.5f);

        NetworkAPI_UserReplayDownload api = new NetworkAPI_UserReplayDownload();
        api.Run(
            this,
            _battleId,
            _joinid,
            OnDownloadSuccess,
            OnDownloadError);

        // Waits frame by frame until OnDownloadSuccess sets the flag; on error, OnDownloadError
        // stops this coroutine from outside.
        while (!m_isDownloadSuccess)
        {
            yield return null;
        }

        TransitionBattleReplay(_battleId, _type, _replayVersion, _teamId, _userId);
    }

    void TransitionBattleReplay(ulong _battleId, eBattleRoomType _type, ushort _replayVersion, ulong _teamId, ulong _userId)
    {
        // Without a callback, the downloaded data is not used and no transition happens.
        if (m_Callback != null)
        {
            BaseBattleData battleData = new ReplayBattleData().SetBattleId(_battleId)
                                                              .SetRoomType(_type)
                                                              .SetReplayVersion(_replayVersion)
                                                              .SetReplayData(m_ReplayByteData)
                                                              .SetTeamId(_teamId)
                                                              .SetUserId(_userId)
                                                              .SetBattleKind(m_BattleKind);

            // These transfer entries hand off to the replay scene: the battle data, and the screen
            // to return to when the replay ends.
            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData("KEY_BATTLE_DATA", battleData);

            SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLE_REPLAY_END_BACK, m_BackScreenId);

            // When returning to the battle front top, a log tab stores return data so that
            // BattleLogPopup reopens on the same tab with this battle id, which its ChangeMenu
            // unboxes as a ulong. For Other, if a free battle room popup is open, the free battle
            // show-popup key and a BattleFrontTransferData for FreeBattleTop are stored instead.
            if (m_BackScreenId == eScreenId.BattleFrontTopMenu)
            {
                if (m_MenuType != BattleLogPopup.eMenuType.Other)
                {
                    BattleLogPopup.BattleLogTransferData battlelogData = new BattleLogPopup.BattleLogTransferData(m_MenuType, _battleId);
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLELOG_TRANSFERDATA, battlelogData);
                }
                else if (SingletonMonoBehaviour<MenuManager>.Instance.IsOpenPopup<FreeBattleRoomPopup>())
                {
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_FREEBATTLE_SHOW_POPUP, 1);
                    SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLEFRONT_TRANSFERDATA, new BattleFrontTopMenu.BattleFrontTransferData(eBattleFrontMenu.FreeBattleTop));
                }
            }

            m_Callback();
        }
    }
}
