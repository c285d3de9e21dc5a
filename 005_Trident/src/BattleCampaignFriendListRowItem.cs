/*
 * Renders one friend's ranking entry: name, guild, either points or rank-up progress, the ranking
 * number with a medal, frame or lantern, member-colour borders, and the user icon. Initialize
 * stores the tap callback, and UpdateData binds a BattleCampaignFriendListItemData and calls
 * SetParam. SetParam sets visibility from the ranking and StartClass, then SetRankingIcon and
 * SetFontSize can switch parts off or on again, so reordering these calls changes what is shown.
 * The user-icon loader is created on the first bind, reused for later binds, and released in
 * OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class BattleCampaignFriendListRowItem : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Ranking text colours: gold, silver and bronze tones for ranks 1 to 3, and the last colour
    /// for unranked (0) and ranks 4 and up.
    /// </summary>
    private static readonly Color CONST_RANKING_COLOR_FIRST = new Color(0.98f, 0.89f, 0.37f);
    private static readonly Color CONST_RANKING_COLOR_SECOND = new Color(0.87f, 0.83f, 0.83f);
    private static readonly Color CONST_RANKING_COLOR_THIRD = new Color(0.88f, 0.52f, 0.27f);
    private static readonly Color CONST_RANKING_COLOR_OTHER = new Color(1, 0.9f, 0.78f);
    private const int CONST_TEXT_SIZE = 28;
    private const int CONST_POINT_TEXT_LENGTH = 5;
    private const int CONST_TEXT_SIZE_ADJUST = 4;
    /// <summary>
    /// Ranking font sizes by digit count: L for one digit, M for two, S for three to five, and
    /// NO_RANKING for unranked or six or more digits.
    /// </summary>
    private const int CONST_TEXT_SIZE_L = 30;
    private const int CONST_TEXT_SIZE_M = 22;
    private const int CONST_TEXT_SIZE_S = 18;
    private const int CONST_TEXT_SIZE_NO_RANKING = 20;
    /// <summary>
    /// Sprites for ranks 1 to 3, a stretchable frame for rank 4 and up, and a lantern for unranked
    /// friends whose StartClass is not 1.
    /// </summary>
    private const string CONST_RANKING_ICON_FIRST = "rankingIcon_1st_single";
    private const string CONST_RANKING_ICON_SECOND = "rankingIcon_2nd_single";
    private const string CONST_RANKING_ICON_THIRD = "rankingIcon_3rd_single";
    private const string CONST_RANKING_ICON_OTHER = "rankingIcon_frame_single";
    private const string CONST_RANKING_ICON_NORANKING = "icon_lantern";
    #endregion Constants

    #region Params

    #endregion Params
    #region Type Declarations
    #endregion Type Declarations

    #region ReferenceParams

    /// <summary>
    /// プレイヤーネーム用テキスト
    /// </summary>
    [SerializeField]
    Text m_txtName;

    /// <summary>
    /// ギルドネーム用テキスト
    /// </summary>
    [SerializeField]
    Text m_txtGuildName;

    /// <summary>
    /// バトルポイント用オブジェクト
    /// </summary>
    [SerializeField]
    GameObject m_ObjBattlePoint;

    /// <summary>
    /// バトルポイント用テキスト
    /// </summary>
    [SerializeField]
    Text m_txtBattlePoint;

    /// <summary>
    /// バトルポイント無し用テキスト
    /// </summary>
    [SerializeField]
    Text m_txtNoBattlePoint;

    /// <summary>
    /// ランキング１位から３位までのアイコン用画像
    /// </summary>
    [SerializeField]
    AlphaSplitImage m_RankingIcon;

    /// <summary>
    /// ランキング
    /// </summary>
    [SerializeField]
    Text m_Ranking;

    /// <summary>
    /// ランキング外アイコン用画像
    /// </summary>
    [SerializeField]
    GameObject m_NoRankingIcon;

    /// <summary>
    /// ランキング外テキスト用部品
    /// </summary>
    [SerializeField]
    GameObject m_NoRanking;

    /// <summary>
    /// ユーザーアイコン 
    /// </summary>
    [SerializeField]
    IconComponent m_Icon;

    /// <summary>
    /// ユーザー用外枠上部カラー
    /// </summary>
    [SerializeField]
    AlphaSplitImage m_BorderTop;

    /// <summary>
    /// ユーザー用外枠下部カラー
    /// </summary>
    [SerializeField]
    AlphaSplitImage m_BorderUnder;

    #endregion ReferenceParams

    #region Params
    /// <summary>
    /// 詳細情報
    /// </summary>
    BattleCampaignFriendListItemData m_FriendCampaignData;

    /// <summary>
    /// ボタン押下時に実行するコールバック
    /// </summary>
    Action<BattleCampaignFriendListRowItem> m_TapCallback;

    /// <summary>
    /// Atlas loader for the user icon, owned by this row and released in OnDestroy.
    /// </summary>
    IconResource m_UserIconResource;
    #endregion

    #region Accessor
    /// <summary>
    /// Throws NullReferenceException if read before UpdateData.
    /// </summary>
    public UInt64 UserId { get { return m_FriendCampaignData.BattleCampaignFriendListData.UserId; } }
    public BattleCampaignFriendListItemData FriendCampaignData { get { return m_FriendCampaignData; } }
    #endregion

    #region PublicMethod

    /// <summary>
    /// Frees the icon resource together with the row object.
    /// </summary>
    private void OnDestroy()
    {
        if (m_UserIconResource != null)
        {
            m_UserIconResource.Release();
        }
    }

    public void Initialize(Action<BattleCampaignFriendListRowItem> _callBack)
    {
        m_TapCallback = _callBack;
    }


    /// <summary>
    /// アイテムの更新処理
    /// </summary>
    /// <param name="data"></param>
    public void UpdateData(BattleCampaignFriendListItemData data)
    {
        m_FriendCampaignData = data;
        // Reset on every bind because SetRankingIcon and SetFontSize only ever turn this on;
        // without the reset a recycled row would keep showing it.
        m_NoRanking.SetActive(false);
        SetParam();
    }
    #endregion

    #region PrivateMethod
    /// <summary>
    /// ステータスをセットします。
    /// </summary>
    void SetParam()
    {
        var data = m_FriendCampaignData.BattleCampaignFriendListData;

        m_txtName.text = data.Name;
        m_txtGuildName.text = data.GuildName;
        m_txtBattlePoint.text = data.Point.ToString();
        m_Ranking.text = data.Ranking.ToString();
        // Ranking 0 means unranked: the number is hidden and the no-ranking icon is shown instead
        // of the medal or frame.
        m_Ranking.gameObject.SetActive(data.Ranking != 0);
        // StartClass 1 shows the point total; any other class shows the rank-up progress text set
        // in SetCountText.
        m_ObjBattlePoint.SetActive(data.StartClass == 1);
        m_txtNoBattlePoint.gameObject.SetActive(data.StartClass != 1);
        m_NoRankingIcon.SetActive(data.Ranking == 0);
        m_RankingIcon.gameObject.SetActive(data.Ranking != 0);
        m_BorderTop.SetSprite(TorokkoUtil.GetUserTopColorImage((eMemberKind)data.MemberKind, true), false);
        m_BorderUnder.SetSprite(TorokkoUtil.GetUserBottomColorImage((eMemberKind)data.MemberKind, true), false);

        SetRankingIcon();
        SetCountText(data.BattleWinBit);

        // Created once per row object, with this gameObject passed as owner, and reused when the
        // row is rebound to another friend.
        if (m_UserIconResource == null)
        {
            m_UserIconResource = new IconResource(eAssetType.UserIcon, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
            {
                // The row's current data is read here, so the icon matches the friend bound when the
                // atlas finishes loading.
                m_Icon.Initialize(MasterUserIcons.GetIconName(m_FriendCampaignData.BattleCampaignFriendListData.IconId), MasterUserIcons.GetAtlasName(), false, m_UserIconResource.LoadAtlas);
            }, null, gameObject);
        }

        // Initializes the icon at once for the current friend using the loader's LoadAtlas; the
        // loader's own completion callback initializes it again from the data bound at that time.
        m_Icon.Initialize(MasterUserIcons.GetIconName(data.IconId), MasterUserIcons.GetAtlasName(), false, m_UserIconResource.LoadAtlas);

        SetFontSize(data);

    }

    /// <summary>
    /// ランキングによってフォントサイズを変更する処理
    /// </summary>
    /// <param name="_data">ランキングデータ</param>
    private void SetFontSize(FriendBattleCampaignData _data)
    {
        var textLength = 0;
        // The digit count of the ranking picks the font size: 7 gives 30, 42 gives 22, 123 gives
        // 18, and 123456 hides the number and shows the out-of-rank marker.
        m_Ranking.text = _data.Ranking.ToString();
        textLength = _data.Ranking.ToString().Length;

        switch (textLength)
        {
            case 1:  //※1桁は小さすぎるので20ptのため個別対応
                // Ranking 0 also has one digit, so this branch separates unranked friends: they
                // get the out-of-rank marker and the localized out-of-rank text in place of the
                // number.
                if(_data.Ranking != 0)
                {
                    m_Ranking.fontSize = CONST_TEXT_SIZE_L;
                }
                else if (_data.Ranking == 0)
                {
                    m_NoRanking.SetActive(true);
                    m_Ranking.gameObject.SetActive(false);

                    m_Ranking.fontSize = CONST_TEXT_SIZE_NO_RANKING;
                    m_Ranking.text = TextGetter.Get("BattleCampaign_Ranking_Outside_Rank");
                }
                break;

            case 2:
                m_Ranking.fontSize = CONST_TEXT_SIZE_M;
                break;

            case 3:
            case 4:
            case 5:
                m_Ranking.fontSize = CONST_TEXT_SIZE_S;
                break;

            // Six or more digits are treated as out of rank, but the frame icon set by
            // SetRankingIcon stays active.
            default: //※6桁以上はランキング外として個別対応
                m_NoRanking.SetActive(true);
                m_Ranking.gameObject.SetActive(false);

                    m_Ranking.fontSize = CONST_TEXT_SIZE_NO_RANKING;
                break;

        }
    }

    /// <summary>
    /// ランキングアイコンをセットします。
    /// </summary>
    void SetRankingIcon()
    {
        // Runs before SetFontSize, which may still hide the number or show the out-of-rank marker
        // afterwards.
        switch (m_FriendCampaignData.BattleCampaignFriendListData.Ranking)
        {
            case 0:
                // An unranked friend with StartClass other than 1 gets the lantern at native size;
                // with StartClass 1 the icon is hidden and the out-of-rank marker is shown
                // instead.
                if (m_FriendCampaignData.BattleCampaignFriendListData.StartClass != 1)
                {                    
                    m_RankingIcon.SetSprite(CONST_RANKING_ICON_NORANKING, false);
                    m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                    m_RankingIcon.ShowingImage.SetNativeSize();
                }
                else
                {
                    m_NoRanking.SetActive(true);
                    m_RankingIcon.gameObject.SetActive(false);
                }
                
                m_Ranking.color = CONST_RANKING_COLOR_OTHER;
                break;

            case 1:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_FIRST, false);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_FIRST;
                break;

            case 2:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_SECOND, false);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_SECOND;
                break;

            case 3:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_THIRD, false);
                m_RankingIcon.ShowingImage.type = Image.Type.Simple;
                m_RankingIcon.ShowingImage.SetNativeSize();
                m_Ranking.color = CONST_RANKING_COLOR_THIRD;
                break;

            default:
                m_RankingIcon.SetSprite(CONST_RANKING_ICON_OTHER, false);
                // The frame is Sliced and not resized to its native size, so it keeps its current
                // rect size and stretches behind the number.
                m_RankingIcon.ShowingImage.type = Image.Type.Sliced;
                m_Ranking.color = CONST_RANKING_COLOR_OTHER;
                break;
        }
    }

    /// <summary>
    /// 数のテキストをセットします。
    /// </summary>
    void SetCountText(uint _battleWinBit)
    {
        // A nonzero NextClassPoint fills the localized format with that count; zero shows a fixed
        // two-line message saying that finishing three battles brings a rank-up.
        if (m_FriendCampaignData.BattleCampaignFriendListData.NextClassPoint != 0)
        {
            m_txtNoBattlePoint.text = String.Format(TextGetter.Get("BattleCampaign_FriendStatus_FriendRankUpCount"),
                m_FriendCampaignData.BattleCampaignFriendListData.NextClassPoint);
        }
        else
        {
            m_txtNoBattlePoint.text = String.Format("３戦完了で\nランクアップ");
        }
    }
    #endregion

    #region InputMethod(TapOrButton)
    /// <summary>
    /// A tap before Initialize, or with a null callback, does nothing.
    /// </summary>
    public void OnTapItem()
    {
        if (m_TapCallback != null)
        {
            m_TapCallback(this);
        }
    }

    #endregion
}
