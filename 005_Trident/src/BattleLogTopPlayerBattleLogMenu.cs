/*
 * Shows top players' battle logs inside BattleFront, with the same cached-or-fetch start as the
 * player's own history. After a fetch, a local text file of comma-separated battle ids marks which
 * logs were already played. That file is then rewritten from the current list, so ids no longer in
 * the list drop out. Tapping a log opens a detail popup. Its go-to-battle action marks that log as
 * played and saves the file before running the caller's action.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// BattleFront内の対戦履歴画面のメニュー
/// </summary>
public class BattleLogTopPlayerBattleLogMenu : BaseBattleFrontSubMenu
{
    public class TopPlayerBattleLogTransferData
    {
        public ulong m_battleId { get; private set; }
        public List<BattleLogData> m_LogList { get; private set; }
        public System.Action<List<BattleLogData>> m_CallbackSetLogList { get; private set; }
        public System.Action m_onGoToBattleScreen { get; private set; }

        public TopPlayerBattleLogTransferData(ulong _battleId, List<BattleLogData> _list,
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

    private TopPlayerBattleLogTransferData m_TransferData = null;

    private bool m_isDownloadSuccess = false;
    private byte[] m_ReplayByteData = null;
    private UnityEngine.Coroutine m_CorLoad = null;

    /// <summary>
    /// ローカルに保存されるリプレイログファイル内の区切り文字
    /// </summary>
    private const char REPLAY_LOG_DATA_SEPARATOR = ',';

    private void OnEnable()
    {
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
        m_TransferData = _obj as TopPlayerBattleLogTransferData;
        // As in the other menu, the cached list decides between building now and calling the API;
        // m_TransferData must be set before any callback runs.
        if(m_TransferData.m_LogList != null)
        {
            m_BattleLogList = m_TransferData.m_LogList;
            CreaetList();
        }
        else
        {
            BattleHistoryAPI();
        }

        m_ScrollObj.SetActive(!_barHidden);
    }

    /// <summary>
    /// 戦歴リスト作成
    /// </summary>
    private void CreaetList()
    {
        if (!m_BattleLogComponent.IsInit)
        {
            // No share handler is given here, so only the detail tap is wired.
            m_BattleLogComponent.Initialize(m_BattleLogList, OnTapBattleLogListItem, null, TextGetter.Get("BattleHistory_NoList"), m_TransferData.m_battleId);
        }
        else
        {
            m_BattleLogComponent.ListUpdate(m_BattleLogList, TextGetter.Get("BattleHistory_NoList"));
        }
    }

    private void BattleHistoryAPI()
    {
        NetworkAPI_BattlelogTopPlayerBattleLog api = new NetworkAPI_BattlelogTopPlayerBattleLog();
        api.Run(OnBattleHistorySuccessCallback, OnErrorCallback);
    }

    /// <summary>
    /// リプレイログを読み込み、再生したリプレイかどうかを保持しているフィールドを更新する。
    /// </summary>
    private void LoadReplayLog()
    {        
        FileManager.Read(this.GetReplayLogPath(), reader =>
        {
            string text = reader.ReadToEnd();
            // For example, "101,205" splits into "101" and "205"; an empty file gives one empty
            // token.
            string[] idStrs = text.Split(REPLAY_LOG_DATA_SEPARATOR);

            for (int i = 0; i < idStrs.Length; i++)
            {
                ulong battleId;
                // Tokens that do not parse as a ulong, such as an empty one, are skipped.
                if (!ulong.TryParse(idStrs[i], out battleId))
                {
                    continue;
                }

                BattleLogData logData = UtilList.Find<BattleLogData, ulong>(
                    m_BattleLogList, battleId, (data, id) => (data.BattleId == id));

                // Ids with no matching log in the current list are ignored here and lost at the
                // next save.
                if (logData != null)
                {
                    logData.SetPlayStatus(true);
                }
            }
        });
    }

    /// <summary>
    /// 再生したログのBattleIdニューテキストファイルに書き込む
    /// </summary>
    private void SaveReplayLog()
    {
        // The file is rewritten to hold only ids of played logs in the current list.
        FileManager.Write(this.GetReplayLogPath(), writer =>
        {
            StringBuilder idTextBuilder = new StringBuilder();
            int playedLogIdCount = 0;
            for (int i = 0; i < m_BattleLogList.Count; i++)
            {
                BattleLogData logData = m_BattleLogList[i];
                if (logData.AleadyPlayed)
                {
                    // The separator goes only between ids: played logs 101 and 205 give "101,205",
                    // and no played logs give an empty string.
                    if (playedLogIdCount > 0)
                    {
                        idTextBuilder.Append(REPLAY_LOG_DATA_SEPARATOR);
                    }

                    idTextBuilder.Append(logData.BattleId.ToString());
                    ++playedLogIdCount;
                }
            }
            writer.Write(idTextBuilder.ToString());
        });
    }

    private string GetReplayLogPath()
    {
        // The file name depends on SystemManager.Mode, so each mode keeps its own played-id file.
        return Util.MakeDocumentPath(Configuration.GetReplayLogFileName(SystemManager.Mode));
    }

    /// <summary>
    /// 対戦履歴のリストがタップされた
    /// </summary>
    private void OnTapBattleLogListItem(object param)
    {
        var item = param as BattleLogListItem;

        // シーンの移動だと参照が遷移出来ないのでこっちの直リンク
        SingletonMonoBehaviour<SceneControlManager>.Instance.SetTransferData(KeyConst.KEY_BATTLELOG_TOPLIST, m_BattleLogList);

        MenuManager.OpenPopup<BattleLogShowPopup>(v => v.Initialize(
            item.BattleLogData,
            BattleLogPopup.eMenuType.TopPlayerBattleLog,
            () => OnGoToBattleScreen(item.BattleLogData.BattleId),
            eScreenId.BattleFrontTopMenu, item.BattleKind));
    }

    private void OnGoToBattleScreen(ulong playingLogId)
    {
        // With no caller action, tapping go-to-battle neither marks nor saves anything.
        if (m_TransferData.m_onGoToBattleScreen == null)
        {
            return;
        }
            
        BattleLogData logData = UtilList.Find<BattleLogData, ulong>(
            m_BattleLogList, playingLogId, (data, id) => (data.BattleId == id));
        logData.SetPlayStatus(true);
        // Saving before the caller's action runs means the file records the play before the screen
        // changes.
        SaveReplayLog();
        m_TransferData.m_onGoToBattleScreen();
    }

    private void OnBattleHistorySuccessCallback(NetworkAPI_BaseType<BattleLogDataArray> _baseApi)
    {
        // 非アクティブだったらAPIアラートを出さない
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        m_BattleLogList = _baseApi.Response.BattleLogList;
        // Loading must follow the assignment above, since it marks entries in m_BattleLogList; the
        // save right after trims the file to ids in the fetched list.
        LoadReplayLog();
        SaveReplayLog();

        // Unlike the player's own history, only logs found in the file are marked as played before
        // the caller gets the list.
        m_TransferData.m_CallbackSetLogList(m_BattleLogList);

        CreaetList();
    }

    private void OnErrorCallback(NetworkAPI_BaseType<BattleLogDataArray> _baseApi)
    {
        MenuManager menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
        PopupData popupData = _baseApi.GetPopupData();

        // The tap guard is closed before the API error alert opens, and the list stays unbuilt.
        MenuManager.CloseTapGuard();

        // Apiのアラートを表示
        menuManager.OpenAPIErrorAlert(_baseApi, (alert, which) => { alert.Dismiss(); });

    }
}
