/*
 * Shows the player's own battle history inside BattleFront. Initialize reads the transfer data: if
 * it holds a cached list, the list is built at once; otherwise the history API is called. On
 * success the fetched list has every entry marked as played, is handed to the caller's callback,
 * and is then built. The show button stores the list under a scene-transfer key and opens a detail
 * popup. The share button first checks the replay version, then opens a share popup aimed at the
 * current chat group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BattleFront内の自分の対戦履歴画面のメニュー
/// </summary>
public class BattleLogMyBattleLogMenu : BaseBattleFrontSubMenu
{
    /// <summary>
    /// Carries the battle id given to the list component, a cached list where null means fetch from
    /// the server, a callback that receives a fetched list, and the action run when leaving for the
    /// battle screen.
    /// </summary>
    public class MyBattleLogTransferData
    {
        public ulong m_battleId { get; private set; }
        public List<BattleLogData> m_LogList { get; private set; }
        public System.Action<List<BattleLogData>> m_CallbackSetLogList { get; private set; }
        public System.Action m_onGoToBattleScreen { get; private set; }

        public MyBattleLogTransferData(ulong _battleId, List<BattleLogData> _list,
            System.Action<List<BattleLogData>> _listSet, System.Action _onGoToBattleScreen)
        {
            m_battleId = _battleId;
            m_LogList = _list;
            m_CallbackSetLogList = _listSet;
            m_onGoToBattleScreen = _onGoToBattleScreen;
        }
    }

    [SerializeField] private BattleLogComponent m_BattleLogComponent = null;    // 対戦履歴リストのコンポーネント
    [SerializeField] private GameObject m_ScrollObj = null;

    private List<BattleLogData> m_BattleLogList = null;

    private MyBattleLogTransferData m_TransferData = null;
    
    private bool                  m_isDownloadSuccess   = false;
    private byte[]                m_ReplayByteData      = null;
    /// <summary>
    /// Only this coroutine handle is cleaned up in OnDestroy.
    /// </summary>
    private UnityEngine.Coroutine m_CorLoad             = null;

    private void OnEnable()
    {
        // Shown every time the menu is enabled, before any list data is known.
        m_BattleLogComponent.ShowIndicator();
    }

    private void OnDestroy()
    {
        if (m_CorLoad != null)
        {
            StopCoroutine(m_CorLoad);
            m_CorLoad = null;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(BattleFrontTopMenu _navi, bool _barHidden, object _obj)
    {
        // Initialize expects _obj to be a MyBattleLogTransferData; every later callback reads
        // m_TransferData, so it must be set here first.
        m_TransferData = _obj as MyBattleLogTransferData;
        if (m_TransferData.m_LogList != null)
        {
            m_BattleLogList = m_TransferData.m_LogList;
            CreaetList();
        }
        else
        {
            BattleHistoryAPI();
        }

        // The scroll object is shown only when the bar is not hidden.
        m_ScrollObj.SetActive(!_barHidden);
    }

    /// <summary>
    /// 戦歴リスト作成
    /// </summary>
    private void CreaetList()
    {
        // The first call wires up both tap handlers and the battle id; later calls only swap in
        // the new list, with the same empty-list text.
        if (!m_BattleLogComponent.IsInit)
        {
            m_BattleLogComponent.Initialize(m_BattleLogList, OnTapBattleLogShow, OnTapBattleLogShare, TextGetter.Get("BattleHistory_NoList"), m_TransferData.m_battleId);
        }
        else
        {
            m_BattleLogComponent.ListUpdate(m_BattleLogList, TextGetter.Get("BattleHistory_NoList"));
        }
    }

    private void ShowOldVersionErrorPopup()
    {
        MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;

        menuManager.OpenAlert(
            TextGetter.Get("BattleHistory_SelectReplay_Title"),
            TextGetter.Get("BattleHistory_SelectReplay_Version_Share_Error"),
            TextGetter.Get("Popup_Yes"),
            (alert, which) => { alert.Dismiss(); });
    }

    private void BattleHistoryAPI()
    {
        NetworkAPI_BattlelogBattleHistory api = new NetworkAPI_BattlelogBattleHistory();
        api.Run(OnBattleHistorySuccessCallback, OnBattleHistoryErrorCallback);
    }

    /// <summary>
    /// リプレイ詳細ボタンを押した
    /// </summary>
    private void OnTapBattleLogShow(object param)
    {
        var item = param as BattleLogListItem;

        // シーンの移動だと参照が遷移出来ないのでこっちの直リンク
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLELOG_MYLIST, m_BattleLogList);

        // The caller's go-to-battle action is passed through unchanged, so nothing here marks the
        // log as played.
        MenuManager.OpenPopup<BattleLogShowPopup>(v => v.Initialize(item.BattleLogData,
            BattleLogPopup.eMenuType.MyBattleLog, m_TransferData.m_onGoToBattleScreen, eScreenId.BattleFrontTopMenu, item.BattleKind));
    }

    /// <summary>
    /// リプレイ共有ボタンを押した
    /// </summary>
    private void OnTapBattleLogShare(object param)
    {
        var item = param as BattleLogListItem;

        // Replays whose version is not enabled are never shared; the user gets an alert instead.
        if (!BattleReplayManager.IsVersionEnable(item.BattleLogData.ReplayVersion))
        {
            ShowOldVersionErrorPopup();
            return;
        }

        MenuManager.OpenPopup<BattleLogSharePopup>(v => v.Initialize(
            item.BattleLogData, SingletonMonoBehaviour<MenuManager>.Instance.GetChatMenu().CurrentChatGroupId));
    }
    
    private void OnBattleHistorySuccessCallback(NetworkAPI_BaseType<BattleHistoryDataArray> _baseApi)
    {
        // 非アクティブだったらAPIアラートを出さない
        if (!this.gameObject.activeInHierarchy)
        {
            // Returning here leaves the list unbuilt and skips the caller's callback.
            return;
        }

        m_BattleLogList = _baseApi.Response.BattleLogList;

        // 自分が投稿したログは「再生済み」扱いにしておく
        m_BattleLogList.ForEach(log => log.SetPlayStatus(true));

        // The caller receives the list after every entry is marked, before the UI is built from
        // it.
        m_TransferData.m_CallbackSetLogList(m_BattleLogList);

        CreaetList();
    }

    private void OnBattleHistoryErrorCallback(NetworkAPI_BaseType<BattleHistoryDataArray> _baseApi)
    {
        MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
        PopupData popupData = _baseApi.GetPopupData();

        // The tap guard is closed before the error alert opens, and no list is built on this path.
        MenuManager.CloseTapGuard();

        // Apiのアラートを表示
        menuManager.OpenAPIErrorAlert(_baseApi, (alert, which) => { alert.Dismiss(); });

    }
}
