/*
 * Draws one user row that holds either a guild member or a join-request entry. Initialize decides
 * which by casting the UserData: a GuildMemberData selects the member branch, and anything else is
 * stored as a GuildRequestUserListData. SetParam fills the icon, name, level, colours, frame,
 * master marker and badge from whichever record applies; the member branch also sets the row
 * height. UpdateDisplay replays SetParam from the cached disable flag and atlas getter. The tap
 * handlers pass this item to the stored callbacks, so callers read the data back through the
 * getters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildMemberDetailListItem : MonoBehaviour, ListView.IListItem {

    /// <summary>
    /// All three heights are 95, so every case in CalculateHeight and SetParam gives a 95-unit row.
    /// </summary>
    const int CONST_HEIGHT_MASTER = 95;
    const int CONST_HEIGHT_REMOVE = 95;
    const int CONST_HEIGHT_NOERMAL = 95;
    const string CONST_GM_AND_MINE = "icon_GM_line02_P";

    [SerializeField]
    private IconComponent m_UserIcon;
    [SerializeField]
    private ClassBadgeComponent m_ClassBadge;
    [SerializeField]
    private Text m_UserName;
    [SerializeField]
    private Text m_UserLv;
    [SerializeField]
    private Button m_ListItemBtn;

    [SerializeField]
    private AlphaSplitImage m_ImgUserKindBgTop;
    [SerializeField]
    private AlphaSplitImage m_ImgUserKindBgBottom;

    [SerializeField]
    private AlphaSplitImage m_UserFrame;             // ユーザーの枠

    [SerializeField]
    private GameObject m_ObjGMIcon;
    [SerializeField]
    private AlphaSplitImage m_GMIconOutLine;

    [SerializeField]
    private GameObject m_ObjApplovalPatent;

    private GuildMemberData m_GuildMemberData;

    private GuildRequestUserListData m_GuildRequestUserData;

    private System.Action<object> m_OnTapCallback;
    private System.Action<object> m_OnLongTapCallback;
    private System.Action<object> m_TapKickCallback;
    private System.Action<object> m_TapApplovalCallback;
    private System.Action<object> m_TapDisApplovalCallback;

    /// <summary>
    /// True when the bound data is a GuildMemberData; this chooses the branch in SetParam.
    /// </summary>
    bool m_IsGuildMemberItem = true;
    bool m_IsMyGuild = false;
    UserData m_UserData;

    Func<string, AlphaSplitAtlas> m_GetAtlas;
    bool m_IsDisable;

    public void Initialize(int _index, UserData _userData, bool _isDisable, Func<string, AlphaSplitAtlas> _getAtlas,
        System.Action<object> _onCallback , 
        System.Action<object> _onLongCallback, 
            System.Action<object> _onTapKickCallback = null, bool _isMyGuild = false,
            System.Action<object> _onTapApploval = null, System.Action<object> _onTapDisApploval = null)
    {

        m_GuildMemberData = _userData as GuildMemberData;
        m_IsGuildMemberItem = m_GuildMemberData != null;

        if (m_GuildMemberData == null)
        {
            // A request entry takes the request branch.
            m_IsGuildMemberItem = false;
            m_GuildRequestUserData = _userData as GuildRequestUserListData;
        }

        m_OnTapCallback = _onCallback;
        m_OnLongTapCallback = _onLongCallback;
        m_TapKickCallback = _onTapKickCallback;
        m_IsMyGuild = _isMyGuild;

        m_TapApplovalCallback = _onTapApploval;
        m_TapDisApplovalCallback = _onTapDisApploval;

        // The atlas getter and disable flag are cached so UpdateDisplay can redraw without the
        // original arguments.
        m_GetAtlas = _getAtlas;
        m_IsDisable = _isDisable;
        SetParam(_isDisable , _getAtlas);
    }

    public void UpdateDisplay()
    {
        SetParam(m_IsDisable, m_GetAtlas);
    }

    private void SetParam(bool _isDisable, Func<string, AlphaSplitAtlas> _getAtlas)
    {

        // In both branches, a disabled row loses its button and has its user icon hidden.
        m_ListItemBtn.enabled = !_isDisable;
        m_UserIcon.SetIconActive(!_isDisable);

        if (m_IsGuildMemberItem)
        {

            //! UserIcon
            m_UserIcon.Initialize(MasterUserIcons.GetIconName(m_GuildMemberData.IconId), MasterUserIcons.GetAtlasName(), false, _getAtlas);

            m_UserName.text = m_GuildMemberData.userName;

            m_UserLv.text = m_GuildMemberData.Level.ToString();

            //! BG
            m_ImgUserKindBgTop.SetSprite(m_GuildMemberData.MemberKind.GetUserTopColorImage(true));
            m_ImgUserKindBgBottom.SetSprite(m_GuildMemberData.MemberKind.GetUserBottomColorImage(true));

            //! Frame
            if (m_UserFrame != null)
            {
                m_UserFrame.SetSprite(m_GuildMemberData.MemberKind.GetUserFrameImage());
            }

            //! Master MyIcon
            if (m_ObjGMIcon != null)
            {
                //! GM
                m_ObjGMIcon.SetActive(m_GuildMemberData.GuildMemberKind == eGuildMemberKind.Master);

                //! 自分とgm の場合、枠色を変える
                if (m_GMIconOutLine != null && m_GuildMemberData != null && m_GuildMemberData.MemberKind == eMemberKind.Mine)
                {
                    // Only the viewer's own entry gets this outline sprite. The GM marker above
                    // depends separately on GuildMemberKind being Master.
                    m_GMIconOutLine.SetSprite(CONST_GM_AND_MINE);
                }
            }


            // Itemの高さを決定する
            RectTransform its_Rect = base.GetComponent<RectTransform>();
            // This height follows the same three cases as CalculateHeight: own guild with the
            // viewer's own id, own guild with another user, or another guild.
            if (m_IsMyGuild)
            {
                its_Rect.sizeDelta = new Vector2(its_Rect.sizeDelta.x, m_GuildMemberData.userId == PlayerManager.UserId ? CONST_HEIGHT_MASTER : CONST_HEIGHT_REMOVE);
            }
            else
            {
                its_Rect.sizeDelta = new Vector2(its_Rect.sizeDelta.x, CONST_HEIGHT_NOERMAL);
            }

            m_ClassBadge.Initialize(m_GuildMemberData.BadgeClass, m_GuildMemberData.BadgeRanking, false, ClassBadgeComponent.eOutlineType.None, false);

        }
        else
        {
            //! UserIcon
            m_UserIcon.Initialize(MasterUserIcons.GetIconName(m_GuildRequestUserData.IconId), MasterUserIcons.GetAtlasName(), false, _getAtlas);

            m_UserName.text = m_GuildRequestUserData.userName;

            m_UserLv.text = m_GuildRequestUserData.Level.ToString();

            //! BG
            m_ImgUserKindBgTop.SetSprite(m_GuildRequestUserData.MemberKind.GetUserTopColorImage(true));
            m_ImgUserKindBgBottom.SetSprite(m_GuildRequestUserData.MemberKind.GetUserBottomColorImage(true));

            //! Frame
            if (m_UserFrame != null && m_GuildMemberData != null)
            {
                m_UserFrame.SetSprite(m_GuildMemberData.MemberKind.GetUserFrameImage());
            }

            //! Master MyIcon
            if (m_ObjGMIcon != null)
            {
                // Request entries never show the master marker.
                m_ObjGMIcon.SetActive(false);

                //! 自分とgm の場合、枠色を変える
                if (m_GMIconOutLine != null && m_GuildMemberData != null && m_GuildMemberData.MemberKind == eMemberKind.Mine)
                {
                    m_GMIconOutLine.SetSprite(CONST_GM_AND_MINE);
                }
            }

            m_ClassBadge.Initialize(m_GuildRequestUserData.BadgeClass, m_GuildRequestUserData.BadgeRanking, false, ClassBadgeComponent.eOutlineType.None, false);

        }
    }


    public void OnTapItem()
    {
        if (m_OnTapCallback != null)
        {
            // Each tap handler hands over the item itself; if its callback is null, the tap does
            // nothing.
            m_OnTapCallback(this);
        }
    }

    public void OnTapKickButton()
    {
        if (m_TapKickCallback != null)
        {
            m_TapKickCallback(this);
        }
    }

    public void OnTapApprovalButton()
    {
        if (m_TapApplovalCallback != null)
        {
            m_TapApplovalCallback(this);
        }
    }

    public void OnTapDisApprovalButton()
    {
        if (m_TapDisApplovalCallback != null)
        {
            m_TapDisApplovalCallback(this);
        }
    }

    /// <summary>
    /// Listitemがギルドメンバー情報かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsGuildMemberItem()
    {
        return m_IsGuildMemberItem;
    }

    public UserData GetUserData()
    {
        // Returns the member record when one is bound, otherwise the request record.
        return m_GuildMemberData != null ? m_GuildMemberData : m_GuildRequestUserData;
    }

    public eMemberKind GetUserMemberKind()
    {
        return m_GuildMemberData != null ? m_GuildMemberData.MemberKind : m_GuildRequestUserData.MemberKind;
    }

    public GuildRequestUserListData GetRequestUserData()
    {
        return m_GuildRequestUserData;
    }

    /// <summary>
    /// Itemの高さを求める
    /// </summary>
    /// <returns></returns>
    public static float CalculateHeight(bool _isMyGuild  , UserData _userData)
    {
        // Another guild's list uses the normal height whoever the user is.
        if (!_isMyGuild)
        {
            // 非追放のギルドメンバー情報
            return CONST_HEIGHT_NOERMAL;
        }

        // In the own guild, a row is matched to the viewer by comparing its userId with
        // PlayerManager.UserId; every other row gets the remove height.
        if (_userData.userId == PlayerManager.UserId)
        {
            // 自分なら追放ボタンはない
            return CONST_HEIGHT_MASTER;
        }

        return CONST_HEIGHT_REMOVE;

    }
}
