/*
 * Shows the guild competition ranking in a ListView, one guild per row, and can scroll smoothly to
 * the player's own guild. Initialize stores the list, type and tap callback and subscribes
 * OnListInitialized. For a RANKING list with entries, that handler hides the view and starts
 * InitStartPosChange. The coroutine finds the player's guild, computes a target offset, shows the
 * view again and sets m_IsAutoScroll, after which Update eases the content to the target over one
 * second. ListUpdate swaps in a new list and runs the same scroll for RANKING lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static ListView;
using UnityEngine;
using UnityEngine.UI;

public class GuildCompetitionRankingListComponent : BaseListComponent, IListController
{
    /// <summary>
    /// Every row is taken to be this many units tall; InitStartPosChange uses it to compute the
    /// scroll offset.
    /// </summary>
    private const int CONST_MAX_CELL_SIZE = 110;                // CELLサイズ どちらも110固定
    private const float READONLY_AUTO_SCROLL_TIME = 1.0f;       // オートスクロールの移動時間
    private const int MAX_CELL = 1;

    [Header("----- GuildCompetitionRankingListComponent -----------------")]
    [SerializeField]
    private GameObject m_objIndicator;

    /// <summary>
    /// オートスクロール開始ボタン
    /// ランキングでなければnull
    /// </summary>
    [SerializeField]
    private Image m_AutoScrollMask = null;
    /// <summary>
    /// オートスクロールのアニメCurve
    /// ランキングでなければnull
    /// </summary>
    [SerializeField]
    private AnimationCurve m_AnimCurve = null;

    /// <summary>
    /// リストデータ
    /// </summary>
    private List<GuildCompetitionRankingData> m_List;

    /// <summary>
    /// ボタンが押された時のコールバック
    /// </summary>
    private Action<object> m_tapCallback;

    /// <summary>
    /// 初期化完了のフラグ
    /// Indexで開くときにListViewの初期化処理が終わっていないことがある
    /// </summary>
    public bool IsInit { get; private set; } = false;

    /// <summary>
    /// ランキング種別
    /// </summary>
    GuildCompetitionRankingMenu.eGuildCompetitionRankingListType m_Type;

    /// <summary>
    /// Auto-scroll state: elapsed time, whether scrolling runs, the target offset, and the content
    /// RectTransform fetched in OnListInitialized.
    /// </summary>
    float m_ScrollTimer;
    bool m_IsAutoScroll;
    float m_AutoScrollPos;
    RectTransform m_ScrollTrans;

    void Awake()
    {
        IsInit = false;
    }

    void Update()
    {
        // オートスクロール
        if (m_IsAutoScroll && m_Type == GuildCompetitionRankingMenu.eGuildCompetitionRankingListType.RANKING)
        {
            // スクロール実行
            m_ScrollTimer += Time.deltaTime;
            // Clamping the timer means the final frame evaluates the curve at exactly 1 before
            // scrolling stops.
            if (m_ScrollTimer >= READONLY_AUTO_SCROLL_TIME)
            {
                m_ScrollTimer = READONLY_AUTO_SCROLL_TIME;
                m_IsAutoScroll = false;
            }
            float progressTime = m_AnimCurve.Evaluate(m_ScrollTimer / READONLY_AUTO_SCROLL_TIME);
            // The offset is the target scaled by the curve value. For example, a target of 375 and
            // a curve value of 0.5 place the content at y = 187.5.
            Vector2 movePos = new Vector2(0.0f, m_AutoScrollPos * progressTime);
            m_ScrollTrans.anchoredPosition = movePos;
        }
    }



    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_list">ListViewに表示する内容リスト</param>
    /// <param name="_callback">ボタンを押した時のコールバック</param>
    public void Initialize(List<GuildCompetitionRankingData> _list, GuildCompetitionRankingMenu.eGuildCompetitionRankingListType _type, Action<object> _callback)
    {
        Initialize();
        m_List = _list;
        m_Type = _type;
        m_tapCallback = _callback;
        // Removing before adding keeps exactly one subscription of this handler, even when
        // Initialize runs again on the same component.
        m_ListView.OnInitialized -= OnListInitialized;
        m_ListView.OnInitialized += OnListInitialized;
        
        // ListViewの初期化が遅延する問題に対応するため、ここに置いている(restart)
        string noneItemText = TextGetter.Get("BattleCampaign_Ranking_NoneList");
        DispSwitch(true, noneItemText);
        
        // The row count is the item count divided by cells per row, rounded up. With one cell per
        // row, 7 guilds give 7 rows.
        m_ListView.Initialize(this, Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()), 8, 30f);
        m_objIndicator.gameObject.SetActive(false);
        DispSwitch((ListItemCount() > 0), noneItemText);
        
        IsInit = true;
    }

    private void OnListInitialized(ListView listView)
    {
        // The content transform is fetched only once the view reports it is initialized; Update
        // moves it and InitStartPosChange measures it.
        m_ScrollTrans = m_ListView.GetRectTransform();

        // [自分のギルドの位置までスクロール] (3位以内または、ギルド所属でない場合は、スクロールしない)
        if (ListItemCount() > 0 && m_Type == GuildCompetitionRankingMenu.eGuildCompetitionRankingListType.RANKING)
        {
            // The view stays hidden until InitStartPosChange has worked out the target, and each
            // exit of that coroutine reactivates it.
            m_ListView.gameObject.SetActive(false);
            StartCoroutine(InitStartPosChange());
        }

        IsInit = true;
    }

    /// <summary>
    /// インジケーターを表示する
    /// </summary>
    public void ShowIndicator()
    {
        m_objIndicator.SetActive(true);
        DispSwitch(false, string.Empty);
    }

    /// <summary>
    /// リストを更新
    /// </summary>
    /// <param name="_list">リスト</param>
    public void ListUpdate(List<GuildCompetitionRankingData> _list, GuildCompetitionRankingMenu.eGuildCompetitionRankingListType _type)
    {
        m_Type = _type;
        m_List = _list;

        string noneResultText = TextGetter.Get("BattleCampaign_Ranking_NoneList");
        DispSwitch(true, noneResultText);
        
        // The view is refreshed in place here, and the RANKING scroll below starts without hiding
        // the view first.
        m_ListView.Refresh(Mathf.CeilToInt((float)ListItemCount() / ListItemCellCount()), true);
        DispSwitch((ListItemCount() > 0), noneResultText);
        
        m_objIndicator.gameObject.SetActive(false);
        
        if (m_Type == GuildCompetitionRankingMenu.eGuildCompetitionRankingListType.RANKING)
        {
            StartCoroutine(InitStartPosChange());
        }
    }
    // アニメーション開始 => 使用していない処理
    public void OnAnimationStart(ListView.IListItem item, bool enable, bool isRefresh) { }

    /// <summary>
    /// アイテム生成時のコールバック関数 => 使用していない処理
    /// </summary>
    /// <param name="listItem">参照アイテム</param>
    public void OnInitItem(ListView.IListItem _listItem) {}

    /// <summary>
    /// アイテム初期化時のコールバック関数
    /// </summary>
    /// <param name="_idx">インデックス</param>
    /// <param name="_listItem">参照アイテム</param>
    public void OnUpdateItem(int _idx, ListView.IListItem _listItem)
    {
        // リストのインデックス番号チェック
        if (_idx < 0 || _idx >= m_List.Count)
        {
            return;
        }

        GuildCompetitionRankingListItem item = (GuildCompetitionRankingListItem)_listItem;
        item.Initialize(_idx, m_List[_idx], m_tapCallback, GetAtlas);
    }

    /// <summary>
    /// 要素数を取得
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCount()
    {
        return m_List.Count;
    }

    /// <summary>
    /// リストの要素数上限を取得(無効化)
    /// </summary>
    /// <returns></returns>
    protected override int ListItemMaxCount()
    {
        return 0;
    }

    /// <summary>
    /// Cell件数を取得
    /// </summary>
    /// <returns></returns>
    protected override int ListItemCellCount()
    {
        return MAX_CELL;
    }

    /// <summary>
    /// 自分の位置までスクロールさせる
    /// </summary>
    /// <returns></returns>
    IEnumerator InitStartPosChange()
    {
        // A list of zero or one guilds never scrolls.
        if (m_List.Count <= 1)
        {
            // 自分のギルドが無い
            m_ListView.gameObject.SetActive(true);
            yield break;
        }

        int index = 0;
        float positionY = 0;
        float cellSize = 0.0f;
        // positionY sums the heights of the rows above the player's guild. If no row matches,
        // index stays 0 and the check below skips the scroll.
        for (int i = 0; i < m_List.Count; i++)
        {
            GuildCompetitionRankingData data = m_List[i];
            cellSize = CONST_MAX_CELL_SIZE;
            if (data.GuildId == SingletonMonoBehaviour<PlayerManager>.Instance.GuildId)
            {
                index = i;
                break;
            }
            positionY += cellSize;
        }

        // Indices 0 to 2 are the top three rows, which stay at the unscrolled position.
        if (index <= 2)
        {
            // 3番目の時はそのまま
            m_ListView.gameObject.SetActive(true);
            yield break;
        }

        // 位置を計算
        m_AutoScrollPos = positionY - (m_ScrollRect.rect.height - 40) / 2 + cellSize / 2;
        m_ScrollTimer = 0.0f;

        // If the target plus half the view would pass the end of the content, it is clamped so the
        // last row sits at the bottom. For example, a 600-high content with a 500-high view turns
        // 375 into 100.
        if (m_AutoScrollPos + m_ScrollRect.rect.height / 2 > m_ScrollTrans.GetHeight())
        {
            m_AutoScrollPos = m_ScrollTrans.GetHeight() - m_ScrollRect.rect.height;
        }

        m_ListView.gameObject.SetActive(true);

        yield return null;
        // Auto-scroll starts one frame after the view is reactivated.
        m_IsAutoScroll = true;
    }


    protected override uint GetResSubGroupId()
    {
        return 15;
    }

}
