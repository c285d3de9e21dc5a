/*
 * Holds two types for rank displays. BattleCampaignFriendListTitleData is an immutable pair of
 * sprite and rank names that BattleCampaignFriendBaseItem reads for title rows.
 * BattleCampaignFriendRankTitleItem shows a class rank: Initialize passes the class number to
 * SetParam, which first writes the enum name into the text and initializes the badge, then chooses
 * per class between text and image and sets colours. S, A and B show an image; None, C and D show
 * text; any other value only logs an error.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>フレンドリストの各ランク情報</summary>
public class BattleCampaignFriendListTitleData
{
    /// <summary>
    /// Both names are set only here and are read-only afterwards.
    /// </summary>
    public BattleCampaignFriendListTitleData(string spriteName, string rankName)
    {
        SpriteName = spriteName;
        RankName = rankName;
    }

    public string SpriteName
    {
        get;
        private set;
    }

    public string RankName
    {
        get;
        private set;
    }
}

/// <summary>
/// ランク情報詳細表示用
/// </summary>
public class BattleCampaignFriendRankTitleItem : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Only S, A and B have rank images; the other classes are shown as text.
    /// </summary>
    private const string CONST_S_IMAGE = "rankText_S";		//!< 表示画像(Sランク)
    private const string CONST_A_IMAGE = "rankText_A";		//!< 表示画像(Aランク)
    private const string CONST_B_IMAGE = "rankText_B";		//!< 表示画像(Bランク)
    #endregion Constants

    #region Params
    private FriendBattleCampaignData m_FriendCampaignData;			//!< フレンドランキング情報
    private System.Action<object> m_TapCallback;					//!< タップ時のコールバック
    #endregion

    #region ReferenceParams
    [SerializeField]
    private Text m_txtRanking;				//!< 表示テキスト
    [SerializeField]
    private AlphaSplitImage m_imgRanking;		//!< 表示画像
    [SerializeField]
    private Text m_txtRank;					//!< 表示用ランク
    [SerializeField]
    private ClassBadgeComponent m_RankBadgeIcon;   //!< 表示するランク勲章
    #endregion

    #region Accessor
    public System.UInt64 UserId { get { return m_FriendCampaignData.UserId; } }
    #endregion

    #region PublicMethod

    /// <summary>ランク表示の初期化</summary>
    /// <param name="classKind">表示するランク</param>
    public void Initialize(int classKind)
    {
        SetParam(classKind);
    }
    #endregion

    #region PrivateMethod
    /// <summary>パラメータ設定</summary>
    /// <param name="classKind">表示するランク</param>
    void SetParam(int classKind)
    {

        // The enum name is the default text, for example "S"; None replaces it with "-", and a
        // value outside the enum prints as its number, for example 9 gives "9".
        m_txtRanking.text = string.Format("{0}", (eClassKind)classKind);
        m_RankBadgeIcon.Initialize((uint)classKind);

        switch ((eClassKind)classKind)
        {
            case eClassKind.None:
                {
                    // None shows a dash in the muted colour used for both texts.
                    m_txtRanking.gameObject.SetActive(true);
                    m_imgRanking.gameObject.SetActive(false);
                    m_txtRanking.text = "-";
                    m_txtRanking.color = READONLY_RANK_NONE_COLOR;
                    m_txtRank.color = READONLY_RANK_NONE_COLOR;
                    break;
                }
            case eClassKind.S:
                {
                    // S, A and B hide the text and show only the image, colouring just m_txtRank.
                    m_txtRanking.gameObject.SetActive(false);
                    m_imgRanking.gameObject.SetActive(true);
                    m_imgRanking.SetSprite(CONST_S_IMAGE, false);
                    m_txtRank.color = READONLY_RANK_S_COLOR;
                    break;
                }
            case eClassKind.A:
                {
                    m_txtRanking.gameObject.SetActive(false);
                    m_imgRanking.gameObject.SetActive(true);
                    m_imgRanking.SetSprite(CONST_A_IMAGE, false);
                    m_txtRank.color = READONLY_RANK_A_COLOR;
                    break;
                }
            case eClassKind.B:
                {
                    m_txtRanking.gameObject.SetActive(false);
                    m_imgRanking.gameObject.SetActive(true);
                    m_imgRanking.SetSprite(CONST_B_IMAGE, false);
                    m_txtRank.color = READONLY_RANK_B_COLOR;
                    break;
                }
            case eClassKind.C:
                {
                    m_txtRanking.gameObject.SetActive(true);
                    m_imgRanking.gameObject.SetActive(false);
                    m_txtRanking.text = eClassKind.C.ToString();
                    m_txtRanking.color = READONLY_RANK_C_COLOR;
                    m_txtRank.color = READONLY_RANK_C_COLOR;
                    break;
                }

            case eClassKind.D:
                {
                    m_txtRanking.gameObject.SetActive(true);
                    m_imgRanking.gameObject.SetActive(false);
                    m_txtRanking.text = eClassKind.D.ToString();
                    m_txtRanking.color = READONLY_RANK_D_COLOR;
                    m_txtRank.color = READONLY_RANK_D_COLOR;
                    break;
                }
            // An unknown class logs an error and keeps whatever visibility and colours the object
            // had before.
            default:
                Debug.LogError("ClassError");
                break;
        }
    }
    #endregion

    #region ColorData
    /// <summary>
    /// Colours by class, applied in SetParam to m_txtRank and, for the text-shown classes None, C
    /// and D, to m_txtRanking as well.
    /// </summary>
    private static readonly Color32 READONLY_RANK_NONE_COLOR			= new Color32(224, 207, 201, 255);
    private static readonly Color32 READONLY_RANK_S_COLOR				= new Color32( 251, 228, 90, 255);
    private static readonly Color32 READONLY_RANK_A_COLOR				= new Color32( 14, 202, 240, 255);
    private static readonly Color32 READONLY_RANK_B_COLOR				= new Color32( 251, 184, 46, 255);
    private static readonly Color32 READONLY_RANK_C_COLOR				= new Color32( 166, 221, 80, 255);
    private static readonly Color32 READONLY_RANK_D_COLOR				= new Color32( 142, 125, 92, 255);
    #endregion
}
