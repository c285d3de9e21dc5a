/*
 * Fills one row of a user list with name, level, icon, badge and background, and styles it one of
 * two ways depending on the data's kind field. Initialize stores the data and callbacks and asks
 * the supplied check whether this user is selected. SetParam then writes the text, and
 * SelectSetParam picks the look. Rows whose kind is Send stay tappable and are shaded as selected
 * or unselected. Every other kind disables the button, greys the row and shows a message from
 * GetNoneSendMessage. Taps on the row or the icon go back to the owner with this item as the
 * argument, and GetUserId tells the owner which user it is.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 妖精ランタンの受取ユーザーリストに表示する１アイテムのクラス
/// </summary>
public class FairyLanthanumListItem : MonoBehaviour, ListView.IListItem
{
    //----------------------------------
    // SerializeField
    //----------------------------------

    [SerializeField]
    private IconComponent m_UserIcon;

    [SerializeField]
    ClassBadgeComponent m_ClassBadge;

    [SerializeField]
    private Text m_UserName;

    [SerializeField]
    private CircleOutline m_UserNameOutline;

    [SerializeField]
    UnityUI.AlphaSplitImage m_ItemBg;

    [SerializeField]
    UnityUI.AlphaSplitImage m_ItemIconBg;

    [SerializeField]
    private Image m_BtnOn;

    [SerializeField]
    private Button m_ItemBtn;

    [SerializeField]
    private Text m_TxtNoneSend;

    [SerializeField]
    Text m_TxtPlayerLv;

    [SerializeField]
    CircleOutline m_TxtPlayerLvOutline;

    [SerializeField]
    UnityUI.AlphaSplitImage m_ImgPlayerLvIcon;

    [SerializeField]
    Image[] m_ColorChangeObjects;

    [SerializeField]
    Image[] m_ColorNoneSelectObjects;

    /// <summary>
    /// SelectSetParam writes index 0 (top colour image) and index 1 (bottom colour image), so at
    /// least two entries must be assigned in the prefab.
    /// </summary>
    [SerializeField]
    UnityUI.AlphaSplitImage[] m_BackgroundArray = new UnityUI.AlphaSplitImage[0];  //!< 背景

    /// <summary>
    /// Sprite names chosen in SelectSetParam by whether the kind is Send (ON) or not (OFF); the
    /// level-icon and icon-background names below follow the same ON/OFF split.
    /// </summary>
    private static readonly string FRAME_NAME_ON = "teamSelect_friend_frame";
    private static readonly string FRAME_NAME_OFF = "teamSelect_friend_frame_off";

    private static readonly string PLAYER_LEVEL_ICON_ON = "pLevel_line";
    private static readonly string PLAYER_LEVEL_ICON_OFF = "pLevel_line_mono";

    private static readonly string FRAME_COLOR_ON_BG = "dot_441922";
    private static readonly string FRAME_COLOR_OFF_BG = "dot_3A2B29";

    //----------------------------------
    // private
    //----------------------------------
    private FairyLanthanumUserData m_FLUserData;
    private eMemberKind m_MemberKind;
    private Action<object> m_OnItemTapCallback;
    private Action<object> m_OnItemLongTapCallback;
    /// <summary>
    /// Set on every Initialize from the active-check delegate; only the Send branch reads it, to
    /// pick the colours and to decide whether m_BtnOn is shown.
    /// </summary>
    private bool m_isSelectFlag;

    // 使用するAtlas、外部から受け取る
    private Func<string, UnityUI.AlphaSplitAtlas> m_GetAtlas;
    
    //--------------------------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(int _index, eMemberKind _memberKind, FairyLanthanumUserData _flUserData, Action<object> m_onItemTapCallback, Action<object> _onItemLongTapCallback, Func<ulong, bool> _activeCheck, Func<string, UnityUI.AlphaSplitAtlas> _getAtlas)
    {

        // The data must be stored before _activeCheck runs, because the check receives this data's
        // userId. _activeCheck is called without a null test, so it must be supplied.
        m_FLUserData = _flUserData; 
        m_MemberKind = _memberKind;
        m_OnItemTapCallback = m_onItemTapCallback;
        m_OnItemLongTapCallback = _onItemLongTapCallback;
        m_GetAtlas = _getAtlas;
        m_isSelectFlag = _activeCheck(m_FLUserData.userId);
        SetParam();
    }

    /// <summary>
    /// パラメータを設定
    /// </summary>
    private void SetParam()
    {
        m_UserName.text = m_FLUserData.userName;
        m_TxtPlayerLv.text = m_FLUserData.level.ToString();
        SelectSetParam();
    }

    private void SelectSetParam()
    {
        // Only the Send kind gets the interactive look. Any other value, including kinds
        // GetNoneSendMessage has no text for, takes the else branch with the button disabled.
        if (m_FLUserData.kind == (uint)FairyLanthanumUserData.eSendNotKind.Send)
        {
            // ユーザーアイコンを設定 
            m_UserIcon.Initialize(
                MasterUserIcons.GetIconName(m_FLUserData.iconId),
                MasterUserIcons.GetAtlasName(),
                false,
                m_GetAtlas,
                OnItemTapCallback);

            // The badge is optional; every call on it below checks that it is assigned.
            if (m_ClassBadge != null)
            {
                m_ClassBadge.Initialize(m_FLUserData.badgeClass, m_FLUserData.badgeRanking, false, ClassBadgeComponent.eOutlineType.None, false);
            }

            m_ItemBg.SetSprite(FRAME_NAME_ON);
            m_ItemIconBg.SetSprite(FRAME_COLOR_ON_BG);
            m_TxtNoneSend.gameObject.SetActive(false);

            // The on marker appears only for a selected user, but the button stays enabled either
            // way, so an unselected user can still be tapped.
            m_BtnOn.gameObject.SetActive(m_isSelectFlag);
            m_ItemBtn.enabled = true;

            // The else branch tints these grey, so Send rows set them back to white; otherwise a
            // row whose kind changes would keep the grey.
            for (int i = 0; i < m_ColorChangeObjects.Length; i++)
            {
                m_ColorChangeObjects[i].color = UtilColor.White;
            }

            Color strokeColor, strokeOutlineColor, notSelectedColor;
            // Selected users get the default icon colour with white strokes, and unselected ones
            // get the disabled icon colour with grey strokes. The three colours picked here are
            // applied to the name, the level and the none-select images after this block.
            if (m_isSelectFlag == true)
            {
                m_UserIcon.SetIconDefaultColor();

                strokeColor = UtilColor.White;
                strokeOutlineColor = UtilColor.FontTextColor;
                notSelectedColor = UtilColor.FontOutLine;

                if (m_ClassBadge != null) m_ClassBadge.SetIconDefaultColor();
            }
            else
            {
                m_UserIcon.SetIconDisableColor();

                strokeColor = UtilColor.GrayAlpha255;
                strokeOutlineColor = UtilColor.FontGrayTextColor;
                notSelectedColor = UtilColor.FontDisableOutLine;

                if (m_ClassBadge != null) m_ClassBadge.SetIconNoneSelectColor();
            }

            m_UserName.color = strokeOutlineColor;
            m_UserNameOutline.EffectColor = notSelectedColor;

            m_TxtPlayerLv.color = strokeOutlineColor;
            m_TxtPlayerLvOutline.EffectColor = notSelectedColor;

            m_ImgPlayerLvIcon.SetSprite(PLAYER_LEVEL_ICON_ON);

            for (int i = 0; i < m_ColorNoneSelectObjects.Length; i++)
            {
                m_ColorNoneSelectObjects[i].color = strokeColor;
            }

            // The background pair comes from the memberKind stored in the data, not from the
            // m_MemberKind passed to Initialize; this branch passes true and the else branch
            // passes false.
            m_BackgroundArray[0].SetSprite(TorokkoUtil.GetUserTopColorImage((eMemberKind)m_FLUserData.memberKind, true));
            m_BackgroundArray[1].SetSprite(TorokkoUtil.GetUserBottomColorImage((eMemberKind)m_FLUserData.memberKind, true));

        }
        else
        {
            // ユーザーアイコンを設定 
            m_UserIcon.Initialize(
                MasterUserIcons.GetIconName(m_FLUserData.iconId),
                MasterUserIcons.GetAtlasName(),
                false,
                m_GetAtlas,
                null);

            if (m_ClassBadge != null)
            {
                m_ClassBadge.Initialize(m_FLUserData.badgeClass, m_FLUserData.badgeRanking, false, ClassBadgeComponent.eOutlineType.None, false);
            }

            // Non-Send rows are greyed whatever the selection flag says. The level icon switches
            // to its mono sprite and its image colour is reset to white.
            m_UserName.color = UtilColor.FontGray;
            m_UserNameOutline.EffectColor = UtilColor.FontGrayOutLine;

            m_TxtPlayerLv.color = UtilColor.FontGray;
            m_TxtPlayerLvOutline.EffectColor = UtilColor.FontGrayOutLine;
            m_ImgPlayerLvIcon.SetSprite(PLAYER_LEVEL_ICON_OFF);
            m_ImgPlayerLvIcon.ShowingImage.color = UtilColor.White;

            m_ItemBg.SetSprite(FRAME_NAME_OFF);
            m_ItemIconBg.SetSprite(FRAME_COLOR_OFF_BG);
            m_TxtNoneSend.gameObject.SetActive(true);
            m_TxtNoneSend.text = GetNoneSendMessage((FairyLanthanumUserData.eSendNotKind)m_FLUserData.kind);

            m_BtnOn.gameObject.SetActive(false);
            m_ItemBtn.enabled = false;

            for (int i = 0; i < m_ColorChangeObjects.Length; i++)
            {
                m_ColorChangeObjects[i].color = UtilColor.GrayAlpha255;
            }

            m_UserIcon.SetIconDisableColor();
            for (int i = 0; i < m_ColorNoneSelectObjects.Length; i++)
            {
                m_ColorNoneSelectObjects[i].color = UtilColor.White;
            }

            if (m_ClassBadge != null) m_ClassBadge.SetIconDisableColor();

            m_BackgroundArray[0].SetSprite(TorokkoUtil.GetUserTopColorImage((eMemberKind)m_FLUserData.memberKind, false));
            m_BackgroundArray[1].SetSprite(TorokkoUtil.GetUserBottomColorImage((eMemberKind)m_FLUserData.memberKind, false));
        }
    }


    /// <summary>
    /// Maps the four known non-Send kinds to text keys looked up through TextGetter. Any other
    /// value, Send included, gives an empty string, so the message object is active but blank.
    /// </summary>
    private string GetNoneSendMessage(FairyLanthanumUserData.eSendNotKind _flKind)
    {
        switch (_flKind)
        {
            case FairyLanthanumUserData.eSendNotKind.ReceiveUser:
                return TextGetter.Get("FairyLanthanum_ReceiveUser");
            case FairyLanthanumUserData.eSendNotKind.TeamMember:
                return TextGetter.Get("FairyLanthanum_TeamMember");
            case FairyLanthanumUserData.eSendNotKind.ChallengeMax:
                return TextGetter.Get("FairyLanthanum_ChallengeMax");
            case FairyLanthanumUserData.eSendNotKind.NowChallenge:
                return TextGetter.Get("FairyLanthanum_NowChallenge");
            default:
                return string.Empty;
        }

    }

    /// <summary>
    /// 項目クリック処理
    /// </summary>
    public void OnItemTapCallback()
    {
        // The owner receives this item rather than the user data, so it can call GetUserId; with
        // no callback set, the tap is ignored.
        if (m_OnItemTapCallback != null)
        {
            m_OnItemTapCallback(this);
        }
    }

    /// <summary>
    /// 項目長押し処理
    /// </summary>
    public void OnItemLongTapCallback()
    {
        if (m_OnItemLongTapCallback != null)
        {
            m_OnItemLongTapCallback(this);
        }
    }

    public ulong GetUserId()
    {
        return m_FLUserData.userId;
    }
}
