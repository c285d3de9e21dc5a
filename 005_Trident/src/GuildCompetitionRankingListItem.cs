/*
 * Fills one row of the guild competition ranking from a GuildCompetitionRankingData and forwards
 * taps on it. Initialize stores the data and callback and puts the rank number and outside-rank
 * label back to their default visibility. It then runs SetParam for icon, frame, borders and
 * texts, SetRankingIcon for the badge and number color, and SetFontSize for the rank text. The
 * reset comes first because the list reuses rows, and SetFontSize may hide the number for one
 * guild that the next guild on that row needs shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildCompetitionRankingListItem : MonoBehaviour, ListView.IListItem
{
    private const string CONST_FRAME_MYSELF = "ranking_listFrame_guild";
    private const string CONST_FRAME_OTHER = "ranking_listFrame";
    private const string CONST_RANKING_ICON_FIRST = "rankingIcon_1st_single";
    private const string CONST_RANKING_ICON_SECOND = "rankingIcon_2nd_single";
    private const string CONST_RANKING_ICON_THIRD = "rankingIcon_3rd_single";
    private const string CONST_RANKING_ICON_OTHER = "rankingIcon_frame_single";
    private const string CONST_RANKING_ICON_NORANKING = "icon_lantern";
    private const int CONST_TEXT_SIZE_L = 30;
    private const int CONST_TEXT_SIZE_M = 22;
    private const int CONST_TEXT_SIZE_S = 18;
    private const int CONST_TEXT_SIZE_NO_RANKING = 20;


    private static readonly Color CONST_RANKING_COLOR_FIRST = new Color(250.0f / 255.0f, 227.0f / 255.0f, 95.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_SECOND = new Color(222.0f / 255.0f, 211.0f / 255.0f, 211.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_THIRD = new Color(225.0f / 255.0f, 132.0f / 255.0f, 70.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_OTHER = new Color(255.0f / 255.0f, 230.0f / 255.0f, 200.0f / 255.0f);


    [Header("----- GuildCompetitionRankingListItem -----------------")]
    [SerializeField]
    private RectTransform m_ItemRoot = null; 

    [SerializeField]
    private AlphaSplitImage m_BG = null;

    [SerializeField]
    private AlphaSplitImage m_BorderTop = null;

    [SerializeField]
    private AlphaSplitImage m_BorderUnder = null;

    [SerializeField]
    private AlphaSplitImage m_RankingIcon = null;

    [SerializeField]
    private Text m_RankingValue = null;

    [SerializeField]
    private Text m_NoRankingText = null;

    [SerializeField]
    private IconComponent m_Icon = null;

    [SerializeField]
    private Text m_GuildNameValue = null;

    [SerializeField]
    private Text m_GuildMemberValue = null;

    [SerializeField]
    private Text m_GuildPointValue = null;

    /// <summary>
    /// データ
    /// </summary>
    protected GuildCompetitionRankingData m_RankingData;
    /// <summary>
    /// ボタンが押された時のコールバック
    /// </summary>
    private Action<object> m_TapCallback;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_index">インデックス</param>
    /// <param name="_data">ランキングデータ</param>
    /// <param name="_callback">ボタンを押した時のコールバック</param>
    public void Initialize(int _index, GuildCompetitionRankingData _data, Action<object> _callback, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        m_RankingData = _data;
        m_TapCallback = _callback;
        m_NoRankingText.gameObject.SetActive(false);
        m_RankingValue.gameObject.SetActive(true);
        SetParam(_getAtlas);
        SetRankingIcon();
        // SetFontSize runs last because it also writes the rank text and may hide the number.
        SetFontSize();
    }
    /// <summary>
    /// パラメーターぜっと
    /// </summary>
    private void SetParam(Func<string, AlphaSplitAtlas> _getAtlas)
    {
        // アイコン設定
        m_Icon.Initialize(MasterGuildIcons.GetIconName(m_RankingData.IconId), MasterGuildIcons.GetAtlasName(),false,_getAtlas,null);

        // A row is the player's own guild when its GuildId equals PlayerManager's GuildId. That
        // choice drives the frame sprite and both borders (GUILD_MINE or GUILD_OTHER).
        bool isMyGuild = m_RankingData.GuildId == SingletonMonoBehaviour<PlayerManager>.Instance.GuildId ? true : false;
        // 背景
        m_BG.SetSprite( isMyGuild ? CONST_FRAME_MYSELF: CONST_FRAME_OTHER);
        m_BorderTop.SetSprite(TorokkoUtil.GetUserTopColorImage(isMyGuild ? eMemberKind.GUILD_MINE : eMemberKind.GUILD_OTHER, true));
        m_BorderUnder.SetSprite(TorokkoUtil.GetUserBottomColorImage(isMyGuild ? eMemberKind.GUILD_MINE : eMemberKind.GUILD_OTHER, true));

        m_GuildNameValue.text = m_RankingData.GuildName;
        // Member count and points are shown as plain ToString output, with no digit grouping.
        m_GuildMemberValue.text = m_RankingData.MemberCount.ToString();
        m_GuildPointValue.text = m_RankingData.Point.ToString();
    }
    private void SetRankingIcon()
    {
        // Ranks 1 to 3 get their own badge at native size plus a matching number color. Anything
        // else, 0 included, gets the frame badge as a Filled image.
        switch (m_RankingData.Ranking)
        {
            case 1:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_FIRST);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_RankingValue.color = CONST_RANKING_COLOR_FIRST;
                break;
            case 2:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_SECOND);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_RankingValue.color = CONST_RANKING_COLOR_SECOND;
                break;
            case 3:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_THIRD);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_RankingValue.color = CONST_RANKING_COLOR_THIRD;
                break;
            default:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_OTHER);
                // Filled is set explicitly so that a reused row that last showed a top-three badge
                // as Simple switches back.
                m_RankingIcon.ShowingImage.type = Image.Type.Filled;
                m_RankingValue.color = CONST_RANKING_COLOR_OTHER;
                break;
        }
    }

    private void SetFontSize()
    {
        int length = 0;
        m_RankingValue.text = m_RankingData.Ranking.ToString();

        // The font size follows the number of characters in the rank: 7 gives size 30, 42 gives
        // size 22, and 1234 gives size 18.
        length = m_RankingData.Ranking.ToString().Length;
        switch (length) 
        {
            case 1:
                // A single-digit rank of 0 means no rank, so the number is hidden and the
                // localized outside-rank text is shown at size 20 instead.
                if (m_RankingData.Ranking != 0)
                {
                    m_RankingValue.fontSize = CONST_TEXT_SIZE_L;
                }
                else
                {
                    m_NoRankingText.gameObject.SetActive(true);
                    m_NoRankingText.fontSize = CONST_TEXT_SIZE_NO_RANKING;
                    m_NoRankingText.text = TextGetter.Get("BattleCampaign_Ranking_Outside_Rank");
                    m_RankingValue.gameObject.SetActive(false);
                }
                break;
            case 2:
                m_RankingValue.fontSize = CONST_TEXT_SIZE_M;
                break;
            case 3:
            case 4:
            case 5:
                m_RankingValue.fontSize = CONST_TEXT_SIZE_S;
                break;
            default:
                // For six or more characters, the outside-rank label is shown in place of the
                // number.
                m_NoRankingText.gameObject.SetActive(true);
                // The number is hidden here; Initialize turns it back on when the row is reused.
                m_RankingValue.gameObject.SetActive(false);
                m_RankingValue.fontSize = CONST_TEXT_SIZE_NO_RANKING;
                break;
        }
    }
    
    /// <summary>
    /// ギルド選択ポタンが押された時の動作
    /// </summary>
    public void OnTapItem() {
        if (m_TapCallback != null) {
            // The row itself is passed, so the receiver can read its data through
            // GetGuildCompetitionRankingData.
            m_TapCallback(this);
        }
    }

    /// <summary>
    /// データ
    /// </summary>
    /// <returns></returns>
    public GuildCompetitionRankingData GetGuildCompetitionRankingData()
    {
        // Returns the record passed to the latest Initialize.
        return m_RankingData;
    }

    /// <summary>
    /// Scale変更
    /// </summary>
    /// <param name="_scale"></param>
    public void SetScale(float _scale)
    {
        // Scales x and y by the same factor and keeps z at 1.
        m_ItemRoot.SetScale(_scale, _scale, 1f);
    }
}
