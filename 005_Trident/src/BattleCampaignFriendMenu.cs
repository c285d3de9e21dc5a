/*
 * Fetches the friends taking part in a battle campaign and shows them as a scrolling list grouped
 * by starting class, S through D. Initialize resets the view, scales the row parent to the window
 * width and sends a single network request. The success callback sorts the reply into five rank
 * buckets, and RemakeFriendListRowData flattens those buckets into title, spacer and one-friend
 * rows for the list component. A tap guard opened before the request is closed through
 * WaitAnimation once both animation flags clear. Tapping a row opens a user detail popup, and a
 * friend action there removes that friend and rebuilds the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 挑戦者一覧メニュー
/// </summary>
public class BattleCampaignFriendMenu : BaseBattleFrontSubMenu {
    // ----- パラメータ ----------------

    /// <summary>
    /// ランクの種類数
    /// </summary>
    private const int CONST_RANK_KIND = 5;

    /// <summary>
    /// 一行あたりの間隔を保つデルタサイズのX
    /// </summary>
    private const float CONST_DELTASIZE_X = 886f;

    /// <summary>
    /// ランクアイコン名 : S
    /// </summary>
    private const string CONST_RANK_ICON_NAME_S = "classS_mini";

    /// <summary>
    /// ランクアイコン名 : A
    /// </summary>
    private const string CONST_RANK_ICON_NAME_A = "classA_mini";

    /// <summary>
    /// ランクアイコン名 : B
    /// </summary>
    private const string CONST_RANK_ICON_NAME_B = "classB_mini";

    /// <summary>
    /// ランクアイコン名 : C
    /// </summary>
    private const string CONST_RANK_ICON_NAME_C = "classC_mini";

    /// <summary>
    /// ランクアイコン名 : D
    /// </summary>
    private const string CONST_RANK_ICON_NAME_D = "classD_mini";

    /// <summary>
    /// ランクテキスト名 : S
    /// </summary>
    private const string CONST_RANK_TEXT_NAME_S = "classS_text";

    /// <summary>
    /// ランクテキスト名 : A
    /// </summary>
    private const string CONST_RANK_TEXT_NAME_A = "classA_text";

    /// <summary>
    /// ランクテキスト名 : B
    /// </summary>
    private const string CONST_RANK_TEXT_NAME_B = "classB_text";

    /// <summary>
    /// ランクテキスト名 : C
    /// </summary>
    private const string CONST_RANK_TEXT_NAME_C = "classC_text";

    /// <summary>
    /// ランクテキスト名 : D
    /// </summary>
    private const string CONST_RANK_TEXT_NAME_D = "classD_text";

    // ---------------------------------

    // ----- コンポーネント ------------
    [SerializeField]
    private RectTransform m_ScrollPrefab;           // スクロールコンテナ

    /// <summary>
    /// [m_txtListNone]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private Text m_txtListNone;                      // リストが無い場合のテキスト

    /// <summary>
    /// [m_ObjListObject]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objListObject;             // リスト存在時に非表示にするオブジェクト

    /// <summary>
    /// [m_ObjNoneObject]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objNoneObject;             // リストが無い場合に非表示にするオブジェクト

    /// <summary>
    /// [m_ObjIndicator]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objIndicator;              // Indicator

    /// <summary>
    /// [m_ObjRankingParent]mecroに依存されているため、名前変更NG
    /// </summary>
    [SerializeField]
    private GameObject m_objRankingParent;              // ランキング表示の親オブジェクト

    /// <summary>
    /// 挑戦者表示リストコンポーネント
    /// </summary>
    [SerializeField]
    private BattleCampaignFriendListComponent m_ListComponent = null;

    /// <summary>
    /// 行のItemサイズ
    /// </summary>
    [SerializeField]
    private float m_RowItemWidth = 753.0f;

    /// <summary>
    /// アイテムのサイズに適用する矩形サイズ
    /// </summary>
    [SerializeField]
    private RectTransform m_ItemRect;

    // ---------------------------------

    /// <summary>
    /// BattleCampaignの情報
    /// </summary>
    private BattleCampaignData m_BattleCampaignData = null;

    /// <summary>
    /// ユーザーアイコン
    /// </summary>
    private ResourceObj m_UserIconLoadObj = null;

    /// <summary>
    /// 表示時列数
    /// </summary>
    private int m_ColumnCount = 0;

    /// <summary>
    /// API接続フラグ
    /// </summary>
    private bool m_isConnect = false;

    /// <summary>
    /// フレンドの挑戦者リスト
    /// </summary>
    private List<FriendBattleCampaignData> m_friendBattleCampaignList = new List<FriendBattleCampaignData>();

    /// <summary>
    /// ListのRowのデータ格納
    /// </summary>
    private List<BattleCampaignFriendListRowData> m_List = new List<BattleCampaignFriendListRowData>();

    /// <summary>
    /// ランクS格納場所
    /// </summary>
    private List<BattleCampaignFriendListItemData> m_RankS = new List<BattleCampaignFriendListItemData>();

    /// <summary>
    /// ランクA格納場所
    /// </summary>
    private List<BattleCampaignFriendListItemData> m_RankA = new List<BattleCampaignFriendListItemData>();

    /// <summary>
    /// ランクB格納場所
    /// </summary>
    private List<BattleCampaignFriendListItemData> m_RankB = new List<BattleCampaignFriendListItemData>();

    /// <summary>
    /// ランクC格納場所
    /// </summary>
    private List<BattleCampaignFriendListItemData> m_RankC = new List<BattleCampaignFriendListItemData>();

    /// <summary>
    /// ランクD格納場所
    /// </summary>
    private List<BattleCampaignFriendListItemData> m_RankD = new List<BattleCampaignFriendListItemData>();

    /// <summary>
    /// リスト作成済みフラグ
    /// </summary>
    private bool m_isCreateList = false;

    /// <summary>
    /// ウィンドウのサイズ比率
    /// </summary>
    private float m_Size;

    /// <summary>
    /// Unity calls this when the menu object is destroyed; the field is set to null after release
    /// so the guard above skips it if this path is reached again.
    /// </summary>
    private void OnDestroy()
    {
        if (m_UserIconLoadObj != null)
        {
            // ユーザーアイコンの解放
            m_UserIconLoadObj.Release();
            m_UserIconLoadObj = null;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        // Until the reply arrives only the loading indicator is visible; the success callback
        // decides whether the list or the empty-state object is shown.
        m_objIndicator.SetActive(true);
        m_objListObject.SetActive(false);
        m_objNoneObject.SetActive(false);
        // An argument of any other type yields null here, and BattleCampaignFriendInfoAPI then
        // throws when it reads BattleCampaignId.
        m_BattleCampaignData = _obj as BattleCampaignData;

        // The buckets are emptied so that reopening the menu and fetching again does not append to
        // friends sorted on an earlier visit.
        m_RankS.Clear();
        m_RankA.Clear();
        m_RankB.Clear();
        m_RankC.Clear();
        m_RankD.Clear();

        // Resets the scroll container's horizontal anchored position to 0, so a reopened menu
        // starts at the left edge.
        m_ScrollPrefab.SetAnchoredPositionX(0);

        // Sets the scale and item height before the request, so both are ready when the reply
        // builds rows.
        ResolutionChange();

        // Only starts the request; the list itself is filled later by
        // OnCampaignFriendInfoSuccessCallback.
        BattleCampaignFriendInfoAPI();
    }

    /// <summary>
    /// [フレンド]挑戦者プレイヤー一覧作成
    /// </summary>
    private void CreateFriendList()
    {
        // Each friend is wrapped in a new item and added to the bucket for its StartClass; a class
        // value outside S to D is logged and left out of the display.
        for (int i = 0; i < m_friendBattleCampaignList.Count; ++i)
        {
            switch (m_friendBattleCampaignList[i].StartClass)
            {
                case (int)BattleCampaignData.eClass.CLASS_S:
                    BattleCampaignFriendListItemData rankSItemData = new BattleCampaignFriendListItemData();
                    FriendBattleCampaignData friendBattleCampaignDataS = m_friendBattleCampaignList[i];
                    rankSItemData.SetData(friendBattleCampaignDataS);
                    m_RankS.Add(rankSItemData);
                    break;
                case (int)BattleCampaignData.eClass.CLASS_A:
                    FriendBattleCampaignData friendBattleCampaignDataA = m_friendBattleCampaignList[i];

                    BattleCampaignFriendListItemData rankAItemData = new BattleCampaignFriendListItemData();
                    rankAItemData.SetData(friendBattleCampaignDataA);
                    m_RankA.Add(rankAItemData);
                    break;
                case (int)BattleCampaignData.eClass.CLASS_B:
                    BattleCampaignFriendListItemData rankBItemData = new BattleCampaignFriendListItemData();
                    FriendBattleCampaignData friendBattleCampaignDataB = m_friendBattleCampaignList[i];
                    rankBItemData.SetData(friendBattleCampaignDataB);
                    m_RankB.Add(rankBItemData);
                    break;
                case (int)BattleCampaignData.eClass.CLASS_C:
                    BattleCampaignFriendListItemData rankCItemData = new BattleCampaignFriendListItemData();
                    FriendBattleCampaignData friendBattleCampaignDataC = m_friendBattleCampaignList[i];
                    rankCItemData.SetData(friendBattleCampaignDataC);
                    m_RankC.Add(rankCItemData);
                    break;
                case (int)BattleCampaignData.eClass.CLASS_D:
                    BattleCampaignFriendListItemData rankDItemData = new BattleCampaignFriendListItemData();
                    FriendBattleCampaignData friendBattleCampaignDataD = m_friendBattleCampaignList[i];
                    rankDItemData.SetData(friendBattleCampaignDataD);
                    m_RankD.Add(rankDItemData);
                    break;
                default:
                    Debug.Log("Class Kind is not found!");
                    break;
            }
        }

        // Only the S bucket is ordered, by ascending Ranking, for example rankings 3, 1, 2 become
        // 1, 2, 3; buckets A to D keep the order the server sent.
        m_RankS.Sort((a, b) => (int)a.BattleCampaignFriendListData.Ranking - (int)b.BattleCampaignFriendListData.Ranking);

        //// RowDataの作成
        RemakeFriendListRowData();

        // 作成通知
        m_isCreateList = true;
    }

    /// <summary>
    /// 挑戦者表示リストの作成
    /// </summary>
    private void RemakeFriendListRowData()
    {
        // Reads the width of the list component's current display rect.
        float parentWidth = m_ListComponent.GetCurrentDisplayRect().width;

        // Rowの再作成
        m_List.Clear();

        // 挑戦者の作成
        System.Action<List<BattleCampaignFriendListItemData>> CreateFriendListRowData = (list) =>
        {
            // CeilToInt of an integer count returns the same number, so one row is made per
            // friend; the minimum of 1 means an empty list would still produce one row with no
            // items.
            var count = Mathf.CeilToInt(list.Count);
            if (count <= 0)
            {
                count = 1;
            }

            // カウント行分作成
            for (int index = 0; index < count; index++)
            {
                // Each row holds at most one item, so a bucket of three friends becomes three rows
                // of one friend each.
                var backupList = new List<BattleCampaignFriendListItemData>();
                if(index < list.Count)
                {
                    backupList.Add(list[index]);

                }

                m_List.Add(new BattleCampaignFriendListRowData(backupList));
            }            
        };

        // Rankランク別にRowの作成
        if (0 < m_RankS.Count)
        {
            // A blank row is inserted only when some group is already above, so the first group
            // shown starts directly with its title. For example, two S friends and one B friend
            // give six rows: S title, friend, friend, blank, B title, friend.
            if (m_List.Count > 0)
            {
                m_List.Add(new BattleCampaignFriendListRowData());
            }
            m_List.Add(new BattleCampaignFriendListRowData(new BattleCampaignFriendListTitleData(CONST_RANK_ICON_NAME_S, CONST_RANK_TEXT_NAME_S)));       // タイトル
            CreateFriendListRowData(m_RankS);
        }
        if (0 < m_RankA.Count)
        {
            if (m_List.Count > 0)
            {
                m_List.Add(new BattleCampaignFriendListRowData());
            }
            m_List.Add(new BattleCampaignFriendListRowData(new BattleCampaignFriendListTitleData(CONST_RANK_ICON_NAME_A, CONST_RANK_TEXT_NAME_A)));       // タイトル
            CreateFriendListRowData(m_RankA);
        }
        if (0 < m_RankB.Count)
        {
            if (m_List.Count > 0)
            {
                m_List.Add(new BattleCampaignFriendListRowData());
            }
            m_List.Add(new BattleCampaignFriendListRowData(new BattleCampaignFriendListTitleData(CONST_RANK_ICON_NAME_B, CONST_RANK_TEXT_NAME_B)));       // タイトル
            CreateFriendListRowData(m_RankB);
        }
        if (0 < m_RankC.Count)
        {
            if (m_List.Count > 0)
            {
                m_List.Add(new BattleCampaignFriendListRowData());
            }
            m_List.Add(new BattleCampaignFriendListRowData(new BattleCampaignFriendListTitleData(CONST_RANK_ICON_NAME_C, CONST_RANK_TEXT_NAME_C)));       // タイトル
            CreateFriendListRowData(m_RankC);
        }
        if (0 < m_RankD.Count)
        {
            if (m_List.Count > 0)
            {
                m_List.Add(new BattleCampaignFriendListRowData());
            }
            m_List.Add(new BattleCampaignFriendListRowData(new BattleCampaignFriendListTitleData(CONST_RANK_ICON_NAME_D, CONST_RANK_TEXT_NAME_D)));       // タイトル
            CreateFriendListRowData(m_RankD);
        }

        // m_isCreateList is set only after CreateFriendList's first call to this method returns,
        // so the first build initializes the component. That initialization registers
        // OnInitializeRowBaseItem for row items and this method as the remake callback. Later
        // builds refresh the rows in place, saving and restoring NormalizedPosition so the view
        // does not jump back to the top.
        if (m_isCreateList)
        {
            float normalize = m_ListComponent.View.NormalizedPosition;
            // 表示更新
            m_ListComponent.Refresh(m_List);
            m_ListComponent.View.NormalizedPosition = normalize;
        }
        else
        {
            // 挑戦可能者リストコンポーネントの初期化
            m_ListComponent.Initialize(m_List, OnInitializeRowBaseItem, RemakeFriendListRowData);
        }
    }

    /// <summary>
    /// [挑戦可能者]メニュー
    /// リストBaseの作成
    /// </summary>
    private void OnInitializeRowBaseItem(BattleCampaignFriendBaseItem itemBase)
    {
        // Gives every row item the shared tap handler, so a tap on any friend reaches
        // OnTapListItemCallback.
        itemBase.Initialize(OnTapListItemCallback);
    }

    /// <summary>
    /// 画面サイズ解像度切り替え
    /// </summary>
    private void ResolutionChange()
    {
        // The scale is the menu width divided by 886, capped at 1. A 443-wide menu gives 0.5, so
        // the ranking parent is halved and items are 89 high. A menu 886 wide or wider keeps scale
        // 1 and items 178 high.
        RectTransform scaleObj = m_objRankingParent.GetRectTransform();
        RectTransform rt = this.GetRectTransform();
        m_Size = rt.rect.size.x / CONST_DELTASIZE_X;
        if (m_Size > 1f)
        {
            m_Size = 1f;
        }

        //// 行のスケール
        scaleObj.localScale = new Vector3(m_Size, m_Size, 1);

        //// 行のサイズ
        m_ItemRect.SetHeight(178f * m_Size);
    }

    /// <summary>
    /// 挑戦者一覧情報
    /// </summary>
    private void BattleCampaignFriendInfoAPI()
    {
        // While a request is in flight this returns at once, so a second Initialize during loading
        // neither sends twice nor opens a second tap guard.
        if (m_isConnect)
        {
            return;
        }

        // The tap guard opened here is closed by WaitAnimation, which both the success and
        // error callbacks start, or directly by them when the menu is inactive.
        MenuManager.OpenTapGuard();

        m_isConnect = true;
        var api = new NetworkAPI_BattleCampaignFriendInfo();
        api.Run(m_BattleCampaignData.BattleCampaignId, OnCampaignFriendInfoSuccessCallback, OnCampaignFriendInfoErrorCallback);
    }

    // 挑戦可能者一覧取得通信成功
    private void OnCampaignFriendInfoSuccessCallback(NetworkAPI_BaseType<FriendBattleCampaignDataArray> api)
    {
        // Cleared before the activity check, so a later Initialize can send again even if this
        // reply arrived while the menu was hidden.
        m_isConnect = false;

        // Unity cannot start a coroutine on an inactive object, so the guard is closed directly
        // and the reply is not displayed.
        if (!this.gameObject.activeInHierarchy)
        {
            MenuManager.CloseTapGuard();
            return;
        }

        // The guard stays open until both animation flags are false, which may be after the list
        // below has already been built.
        StartCoroutine(WaitAnimation());

        FriendBattleCampaignDataArray friendBattleCampaignDataArray = api.Response;
        // The reply's list replaces any earlier one; it is also the list that the tap handler
        // later removes friends from.
        m_friendBattleCampaignList = friendBattleCampaignDataArray.FriendBattleCampaignList;

        if (m_friendBattleCampaignList.Count > 0)
        {
            m_objNoneObject.SetActive(false);
            m_objListObject.SetActive(true);
            // At least one friend exists here, so at least one title row is built.
            CreateFriendList();
        }
        else
        {
            m_objNoneObject.SetActive(true);
            m_objListObject.SetActive(false);
            // The empty-state text is taken from the localized text table by key.
            m_txtListNone.text = TextGetter.Get("BattleCampaign_FriendStatus_NoneList");
        }

        // Hidden after either the list or the empty message is in place.
        m_objIndicator.SetActive(false);
    }

    // 挑戦可能者一覧取得通信失敗
    private void OnCampaignFriendInfoErrorCallback(NetworkAPI_BaseType<FriendBattleCampaignDataArray> api)
    {
        // Uses the same activity check as the success path: the guard is closed through
        // WaitAnimation when the menu is active and directly when it is not.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAnimation());
        }
        else
        {
            MenuManager.CloseTapGuard();
        }

        m_isConnect = false;

        // The alert's button only dismisses it and nothing is retried here; because m_isConnect is
        // already cleared, reopening the menu can send the request again.
        MenuManager.Instance.OpenAPIErrorAlert(api, (AlertDialog alert, AlertDialog.eButton which) =>
        {
            alert.Dismiss();
        }, (Dialog d) =>
        {
        });
    }

    /// <summary>
    /// 挑戦者プレイヤリストのクリック
    /// </summary>
    private void OnTapListItemCallback(object param)
    {
        // 処理受取
        BattleCampaignFriendListRowItem item = param as BattleCampaignFriendListRowItem;
        // The friend's data is taken before the popup opens, so the popup's callback can remove
        // that same entry from m_friendBattleCampaignList.
        FriendBattleCampaignData listData = item.FriendCampaignData.BattleCampaignFriendListData;
        MenuManager.OpenPopup<UserDetailView>((view) => 
        {
            view.Initialize(item.UserId, false, UserDetailView.eUserDetailType.Information, (responseObject) => 
            {
                var unitData = responseObject as UserDetailView;
                // The list is rebuilt only when IsFriendAction returns true; any other result
                // leaves the rows as they were.
                if (unitData.IsFriendAction())
                {
                    // When the user takes a friend action in the detail popup, the friend is
                    // removed from the source list and the rank buckets and rows are rebuilt.
                    m_friendBattleCampaignList.Remove(listData);
                    // CreateFriendList only appends to the buckets, so without clearing them every
                    // remaining friend would appear twice. Because m_isCreateList is already true,
                    // the rebuild refreshes the list and keeps its scroll position.
                    m_RankS.Clear();
                    m_RankA.Clear();
                    m_RankB.Clear();
                    m_RankC.Clear();
                    m_RankD.Clear();
                    CreateFriendList();
                }
            }, null);
        }, Vector3.zero, 0.85f, MenuManager.eAnimType.FadeOnly);
    }

    /// <summary>
    /// BCAnimation待ち
    /// </summary>	
    private IEnumerator WaitAnimation()
    {
        // ↓実処理が終わっていても、Inアニメーションが終わっていない場合があるので、アニメーションが終わるまで待つ
        while (m_IsBCInAnimation || m_IsBCOutAnimation)
        {
            // Yields one frame per loop; the two flags are public and are changed outside this
            // class.
            yield return null;
        }

        // Closes the tap guard opened by BattleCampaignFriendInfoAPI.
        MenuManager.CloseTapGuard();
    }
}
