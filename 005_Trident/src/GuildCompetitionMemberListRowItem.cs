/*
 * Fills one row of the guild competition member list from a MemberGuildCompetitionData and
 * forwards taps on it. Initialize stores the data and callback, then SetParam writes name, level,
 * points and rank, picks which ranking widgets show, sets borders and background by member kind,
 * and loads the user icon. SetRankingIcon then chooses the rank badge and number color. The icon
 * resource is created once per row and released in OnDestroy, so a row reused by the list keeps
 * the same resource. The two small data classes only wrap a member record and a list of such
 * wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildCompetitionMemberListItemData{
    /// <summary>
    /// GuildCompetitionMemberListItemData
    /// </summary>
    public MemberGuildCompetitionData GuildCompetitionMemberListData { get; private set; }
    /// <summary>
    /// The property has no public setter, so SetData is the only way to replace the wrapped record.
    /// </summary>
    public void SetData(MemberGuildCompetitionData data){
        this.GuildCompetitionMemberListData =  data;
    }
}

public class GuildCompetitionMemberListRowData{
    private List<GuildCompetitionMemberListItemData> m_ListData = new List<GuildCompetitionMemberListItemData>();
    // 文字列の上部中央ぞろえ設定
    private TextAnchor m_Anchor = TextAnchor.UpperCenter;
    public GuildCompetitionMemberListRowData(List<GuildCompetitionMemberListItemData> data){
        // The passed list replaces the initial empty one, and ItemList returns that same list
        // object.
        m_ListData = data;
    }
    /// <summary>
    /// ItemList
    /// </summary>
    public List<GuildCompetitionMemberListItemData> ItemList{
        get { return m_ListData; }
    }
}

public class GuildCompetitionMemberListRowItem : MonoBehaviour, ListView.IListItem
{
    [SerializeField]
    Text m_txtName;
    [SerializeField]
    Text m_txtLevel;
    [SerializeField]
    Text m_txtBattlePoint;
    [SerializeField]
    Text m_txtNoBattlePoint;
    [SerializeField]
    AlphaSplitImage m_RankingIcon;
    [SerializeField]
    Text m_Ranking;
    [SerializeField]
    GameObject m_NoRankingIcon;
    [SerializeField]
    GameObject m_NoRanking;
    [SerializeField]
    IconComponent m_Icon;
    [SerializeField]
    AlphaSplitImage m_BackGround;
    [SerializeField]
    AlphaSplitImage m_BorderTop;
    [SerializeField]
    AlphaSplitImage m_BorderUnder;
    private MemberGuildCompetitionData m_GuildCompetitionData;
    private Action<object> m_TapCallback;

    private const int CONST_TEXT_SIZE = 28;
    private const int CONST_POINT_TEXT_LENGTH = 5;
    private const int CONST_TEXT_SIZE_ADJUST = 4;
    private const int CONST_TEXT_SIZE_L = 30;
    private const int CONST_TEXT_SIZE_M = 22;
    private const int CONST_TEXT_SIZE_S = 18;
    private const int CONST_TEXT_SIZE_NO_RANKING = 20;
    private const string CONST_RANKING_ICON_FIRST = "rankingIcon_1st_guild";
    private const string CONST_RANKING_ICON_SECOND = "rankingIcon_2nd_guild";
    private const string CONST_RANKING_ICON_THIRD = "rankingIcon_3rd_guild";
    private const string CONST_RANKING_ICON_OTHER = "rankingIcon_frame_guild";

    private const string CONST_OTHER_BACKGROUND_SPRITE = "ranking_listFrame";
    private const string CONST_MINE_BACKGROUND_SPRITE = "ranking_listFrame_player";
    /// <summary>
    /// Colors are written as 0–255 channel values divided by 255 to fit Unity's 0–1 range.
    /// </summary>
    private static readonly Color CONST_RANKING_COLOR_FIRST = new Color(250.0f / 255.0f, 227.0f / 255.0f, 95.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_SECOND = new Color(222.0f / 255.0f, 211.0f / 255.0f, 211.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_THIRD = new Color(225.0f / 255.0f, 132.0f / 255.0f, 70.0f / 255.0f);
    private static readonly Color CONST_RANKING_COLOR_OTHER = new Color(255.0f / 255.0f, 230.0f / 255.0f, 200.0f / 255.0f);
    /// <summary>
    /// ユーザーID
    /// </summary>
    public ulong UserId{
        get { return m_GuildCompetitionData.UserId; }
    }
    /// <summary>
    /// GuildCompetitionData
    /// </summary>
    public MemberGuildCompetitionData GuildCompetitionData{
        get { return m_GuildCompetitionData; }
    }
    private IconResource m_UserIconResource;

    void OnDestroy()
    {
        // The resource exists only after SetParam has run once, so a row destroyed before its
        // first Initialize has nothing to release.
        if (m_UserIconResource != null)
        {
            m_UserIconResource.Release();
        }
    }
    public void Initialize(int _index, MemberGuildCompetitionData _data, Action<object> _callback)
    {
        m_GuildCompetitionData = _data;
        m_TapCallback = _callback;
        // Hidden on every Initialize because a reused row may still show it from an earlier
        // member. SetRankingIcon hides it again in every case.
        m_NoRanking.SetActive(false);
        SetParam();
    }

    private void SetParam(){
        var memberGuildCompetitionData = m_GuildCompetitionData;
        m_txtName.text = memberGuildCompetitionData.Name;
        m_txtLevel.text = memberGuildCompetitionData.Level.ToString();
        m_txtBattlePoint.text = memberGuildCompetitionData.Point.ToString();
        m_Ranking.text = memberGuildCompetitionData.Ranking.ToString();
        // Rank 0 marks a member with no ranking: the rank number and badge are hidden, and the
        // no-point text and no-ranking icon are shown instead. Any other rank shows the reverse.
        m_Ranking.gameObject.SetActive(memberGuildCompetitionData.Ranking != 0);
        m_txtNoBattlePoint.gameObject.SetActive(memberGuildCompetitionData.Ranking == 0);
        m_NoRankingIcon.SetActive(memberGuildCompetitionData.Ranking == 0);
        m_RankingIcon.gameObject.SetActive(memberGuildCompetitionData.Ranking != 0);
        // ユーザーによって背景を帰る
        m_BorderTop.SetSprite(TorokkoUtil.GetUserTopColorImage(
            (eMemberKind)memberGuildCompetitionData.MemberKind, true));
        // MemberKind is stored as an unsigned number and cast to eMemberKind for both border
        // lookups.
        m_BorderUnder.SetSprite(TorokkoUtil.GetUserBottomColorImage(
            (eMemberKind)memberGuildCompetitionData.MemberKind, true));
        
        SetRankingIcon();
        
        // The resource is built only on the first call for this row. Later calls reuse it and just
        // run m_Icon.Initialize again with the new icon ID.
        if (m_UserIconResource == null)
        {
            m_UserIconResource = new IconResource(eAssetType.UserIcon, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
            {
                // This callback reads the row's current member data, so later reuse of the row
                // redraws the current member's icon when it runs.
                m_Icon.Initialize( MasterUserIcons.GetIconName(m_GuildCompetitionData.IconId), MasterUserIcons.GetAtlasName(), false, m_UserIconResource.LoadAtlas );
            },null,gameObject);
        }
        // This runs on every call, so a reused row switches to the current member's icon at once,
        // with the resource's LoadAtlas as the atlas source.
        m_Icon.Initialize( MasterUserIcons.GetIconName(memberGuildCompetitionData.IconId), MasterUserIcons.GetAtlasName(), false, m_UserIconResource.LoadAtlas );

        // Only the player's own entry (MINE) gets the highlighted frame; every other kind gets the
        // plain one.
        if (memberGuildCompetitionData.MemberKind == (uint)eMemberKind.MINE)
        {
            m_BackGround.SetSprite(CONST_MINE_BACKGROUND_SPRITE);
        }
        else
        {
            m_BackGround.SetSprite(CONST_OTHER_BACKGROUND_SPRITE);
        }
    }
    private void SetRankingIcon()
    {
        // Ranks 1 to 3 get their own badge at native size and a matching number color. Any other
        // value, 0 included, gets the frame badge as a Filled image, though for 0 the badge is
        // already hidden by SetParam.
        switch (m_GuildCompetitionData.Ranking)
        {
            case 1:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_FIRST);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_FIRST;
                m_NoRanking.SetActive(false);
                break;
            case 2:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_SECOND);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_SECOND;
                m_NoRanking.SetActive(false);
                break;
            case 3:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_THIRD);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_THIRD;
                m_NoRanking.SetActive(false);
                break;
            default:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_OTHER);
                // Filled is set explicitly so that a reused row that last showed a top-three badge
                // as Simple switches back.
                m_RankingIcon.ShowingImage.type = Image.Type.Filled;
                m_Ranking.color = CONST_RANKING_COLOR_OTHER;
                m_NoRanking.SetActive(false);
                break;
        }
    }

        /// <summary>
    /// ユーザーボタンが押された時の動作
    /// </summary>
    public void OnTapItem() {
        // The row itself is passed, so the receiver can read UserId or GuildCompetitionData from
        // it.
        if (m_TapCallback != null) {
            m_TapCallback(this);
        }
    }
}
