/*
 * Shows the team list for a quest map. Initialize stores the map and the create and join handlers,
 * and OnPostShow then fetches the list from the server behind a tap guard. The response gets a
 * new-team entry at the top and empty entries up to a minimum count. It then initializes the list
 * component on the first success and refreshes it on later ones. UpdateTeamList repeats the same
 * fetch.
 */
using UnityEngine;

/// <summary> 個別用 View </summary>
public class GuildCompetitionTeamSelectView : BasePopupView
{
    //----------------------------------------------------------------------
    // SerializeField 変数

    /// <summary> リストコンポーネント </summary>
    [SerializeField]
    OfferTeamListComponent m_ListComponent = null;

    //----------------------------------------------------------------------
    // 変数
    
    /// <summary> 新規スレッドを作る処理 </summary>
    System.Action m_OnMakeNewTeam = null;
    
    /// <summary> スレッドに参加する処理 </summary>
    System.Action<OfferTeamListData, System.Action> m_OnEntryTeam = null;

    /// <summary> クエストマスタ情報 </summary>
    MasterMap.MasterMapData m_MapData = null;

    /// <summary> スレッド一覧取得API </summary>
    NetworkAPI_TeamOfferTeamList m_GetOfferTeamList = new NetworkAPI_TeamOfferTeamList();

    /// <summary> 初回フラグ </summary>
    bool m_FirstFlag = true;

    //----------------------------------------------------------------------
    // BasePopupViewメソッド

    /// <summary> 初期化処理 </summary>
    public void Initialize(MasterMap.MasterMapData mapData, System.Action onMakeNewTeam, System.Action<OfferTeamListData, System.Action> onEntryTeam)
    {
        // This must run before the popup is shown, because OnPostShow fetches using
        // m_MapData.mapId.
        m_MapData = mapData;
        m_OnMakeNewTeam = onMakeNewTeam;
        m_OnEntryTeam = onEntryTeam;
    }

    //----------------------------------------------------------------------

    /// <summary> OnShow 後に呼ばれる </summary>
    public override void OnPostShow()
    {
        base.OnPostShow();

        GetOfferTeamList();
    }

    //----------------------------------------------------------------------
    // サーバーから情報取得

    /// <summary> スレッド情報取得開始 </summary>
    private void GetOfferTeamList()
    {
        // The tap guard stays up until the success or error callback closes it.
        MenuManager.OpenTapGuard(0, false);

        // スレッド取得通信
        m_GetOfferTeamList.Run(m_MapData.mapId,
            (data) => OnSuccessGetOfferTeamList(data),
            (data) => OnErrorGetOfferTeamList(data));
    }

    /// <summary> スレッド情報取得成功 </summary>
    private void OnSuccessGetOfferTeamList(NetworkAPI_BaseType<OfferTeamListDataArray> data)
    {
        MenuManager.CloseTapGuard();
        // The guard is closed first; the check then stops further work if this view was destroyed
        // while the request was in flight, because a destroyed Unity object compares equal to
        // null.
        if (this == null) { return; }

        // データ変換
        var response = data.Response;
        // A missing team list is treated as empty. Below, the new-team row is inserted at index 0,
        // and Empty rows are appended until the minimum count is reached; for example, with a
        // minimum of 6 and 2 teams, 1 + 2 = 3 rows get 3 empty rows added, while 6 or more rows
        // get none.
        var list = response.TeamList ?? new System.Collections.Generic.List<OfferTeamListData>();

        // 新規スレッド登録ボタン
        list.Insert(0, new OfferTeamListData(OfferTeamListData.eDisplayKind.NewTeam, response.TeamCreateFlag));

        // 最低表示件数まで空で埋める
        while (list.Count < TorokkoConst.GUILD_COMPETITION_TEAM_SELECT_FIRST_VIEWING_COUNT)
        {
            // 空リスト情報
            list.Add(new OfferTeamListData(OfferTeamListData.eDisplayKind.Empty, false));
        }

        // m_FirstFlag is cleared only on a successful load, so the first success initializes the
        // component and every later one refreshes it.
        if (m_FirstFlag)
        {
            m_FirstFlag = false;
            m_ListComponent.Initialize(list, m_OnMakeNewTeam, m_OnEntryTeam, m_MapData.mapId, TorokkoConst.GUILD_COMPETITION_TEAM_SELECT_FIRST_VIEWING_COUNT);
        }
        else
        {
            m_ListComponent.Refresh(list);
        }
    }

    /// <summary> スレッド情報取得失敗 </summary>
    private void OnErrorGetOfferTeamList(NetworkAPI_BaseType<OfferTeamListDataArray> data)
    {
        MenuManager.CloseTapGuard();
        // The same destroyed-object check as on success, done after the guard is closed.
        if (this == null) { return; }

        // エラーポップアップ
        var instance = SingletonMonoBehaviour<MenuManager>.Instance;
        instance.OpenAPIErrorAlert(data,
            // OKが押された場合
            (alert, button) =>
            {
                // ダイアログ閉じる
                alert.Dismiss();
            },
            // 閉じ終わった時のコールバック
            (dialog) =>
            {
                // 遷移失敗なら画面を閉じる
                if (!GoPopupUrl(data.GetPopupData()))
                {
                    // ダイアログ閉じ切ったらリスト画面のView消すときはこれ
                    if (m_FirstFlag)
                    {
                        // The view closes only when no link transition took place and no load has
                        // succeeded yet; once the list has appeared, an error just closes the
                        // alert.
                        Dismiss();
                    }
                }
            }
        );
    }

    /// <summary> エラー時の画面遷移する処理 </summary>
    bool GoPopupUrl(PopupData popupData)
    {
        // Returns false for missing popup data or an empty link, telling the caller that no
        // transition took place.
        if (popupData == null)
        {
            return false;
        }
        string url = popupData.leftBtnUrl;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        // Returns true only after the transition to the link has been started.
        SingletonMonoBehaviour<SceneControlManager>.Instance.ScreenTransitionAppLayer(url);
        return true;
    }

    //----------------------------------------------------------------------
    // スレッド作成後の処理

    /// <summary> 新規スレッドの作成をやめて参加スレッド選択に戻った後で呼ばれる </summary>
    public void UpdateTeamList()
    {
        // サーバーからスレッド情報取得
        GetOfferTeamList();
    }
}
