/*
 * Displays one slot of a free battle room, showing either an empty-entry placeholder or a member's
 * icon, name, level, class badge and a background styled by member kind. The owning code drives it
 * through UserInfoUpdate, which keeps the previous user data so later calls rebuild the icon,
 * texts and badge only when they differ. One of two private styling helpers is picked by member
 * kind. A tap is forwarded through OnItemTapCallback to the callback from the most recent update,
 * with the item itself as the argument.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUI;


/// <summary>
/// 自由BPの部屋情報
/// </summary>
public class FreeBattleRoomBtnItem : MonoBehaviour
{
    //========================================
    //デフォルト
    //========================================

    #region serialize

    [Header("----- FreeBattleRoomBtnItem -----------------")]
    [SerializeField] GameObject m_ObjUserEntry = null;
    /// <summary>
    /// Shown when the slot holds a user, while m_ObjUserEntry is shown when it is empty;
    /// UserInfoUpdate always turns exactly one of the two on.
    /// </summary>
    [SerializeField] GameObject m_ObjUserInfo = null;
    [SerializeField] AlphaSplitImage m_ItemKindBg = null;
    [SerializeField] AlphaSplitImage m_ItemKindBgOutline = null;
    [SerializeField] AlphaSplitImage m_ItemKindIcon = null;
    [SerializeField] Text m_ItemKindText = null;
    [SerializeField] AlphaSplitImage m_ItemKindOutline1 = null;
    [SerializeField] AlphaSplitImage m_ItemKindOutline2 = null;
    /// <summary>
    /// Alternating background pieces: even indices get the first sprite passed to a styling helper
    /// and odd indices the second.
    /// </summary>
    [SerializeField] AlphaSplitImage[] m_BackgroundArray = new AlphaSplitImage[0];
    [SerializeField] IconComponent m_UserIcon = null;
    [SerializeField] Text m_TxtUserName = null;
    [SerializeField] Text m_TxtUserLevel = null;
    [SerializeField] ClassBadgeComponent m_ClassBadge = null;

    #endregion

    #region private属性
    private StandardUserData m_UserData = null;
    /// <summary>
    /// User data from the call before the latest UserInfoUpdate. Null means the slot was empty or
    /// never filled, which forces every user-dependent widget to be rebuilt.
    /// </summary>
    private StandardUserData m_PreUserData = null;
    private System.Action<object> m_OnTapCallback;
    #endregion

    #region プロパティ

    public bool isEntry
    {
        get
        {
            return m_UserData != null;
        }
    }
    public ulong UserId
    {
        get
        {
            // An empty slot reports 0 rather than throwing, so callers can read this on any item.
            return isEntry ? m_UserData.UserId : 0;
        }
    }
    public ulong TeamId
    {
        get;
        private set;
    }
    #endregion
    #region メソッド
    ///// @brief 情報を更新
    /// @param _teamId チームID
    /// @param _userData ユーザデータ
    /// @param _onTapCallback タップされたときに呼ばれる処理.引数は(FreeBattleRoomBtnItem)が飛ぶ.
    /// @param _getAtlas アトラス取得処理
    public void UserInfoUpdate(ulong _teamId, StandardUserData _userData, Action<System.Object> _onTapCallback, Func<string, AlphaSplitAtlas> _getAtlas)
    {
        // The callback, previous data and team id are stored before the null check, so an empty
        // slot still gets a tap target and a team id.
        this.m_OnTapCallback = _onTapCallback;
        this.m_PreUserData = m_UserData;
        this.m_UserData = _userData;
        TeamId = _teamId;

        if (_userData == null)
        {
            this.m_ObjUserEntry.SetActive(true);
            this.m_ObjUserInfo.SetActive(false);
        }
        else
        {
            this.m_ObjUserEntry.SetActive(false);
            this.m_ObjUserInfo.SetActive(true);

            // MemberKind is a uint compared against enum casts. An unlisted kind hits default and
            // leaves the kind decoration and backgrounds as an earlier call set them.
            switch (m_UserData.MemberKind)
            {
                case (uint)eMemberKind.Friend:
                    SetExclusiveFriendsOrGuild(
                        TorokkoUtil.GetUserTopColorImage(eMemberKind.Friend, true),
                        TorokkoUtil.GetUserBottomColorImage(eMemberKind.Friend, true),
                        "icon_friend_FFDC48",
                        "icon_friend_line_1",
                        "icon_friend_line_2",
                        "TeamSelect_Friend_Item_Title",
                        TorokkoConst.FRIENDS_TITLE_COLOR
                        );
                    break;
                case (uint)eMemberKind.Guild:
                    SetExclusiveFriendsOrGuild(
                        TorokkoUtil.GetUserTopColorImage(eMemberKind.Guild, true),
                        TorokkoUtil.GetUserBottomColorImage(eMemberKind.Guild, true),
                        "icon_guild_3EDBFF",
                        "icon_guild_line_1",
                        "icon_guild_line_2",
                        "TeamSelect_Guild_Item_Title",
                        TorokkoConst.GUILD_TITLE_COLOR
                        );
                    break;
                case (uint)eMemberKind.LineFriend:
                    SetExclusiveFriendsOrGuild(
                        TorokkoUtil.GetUserTopColorImage(eMemberKind.LineFriend, true),
                        TorokkoUtil.GetUserBottomColorImage(eMemberKind.LineFriend, true),
                        "icon_LINE",
                        "icon_LINE_line_1",
                        "icon_LINE_line_2",
                        "TeamSelect_LineFriend_Item_Title",
                        TorokkoConst.LINE_FRIENDS_TITLE_COLOR
                        );
                    break;
                // Random and Coop share one path, and the kind itself is cast back to the enum to
                // pick the background sprites.
                case (uint)eMemberKind.Random:
                case (uint)eMemberKind.Coop:
                    SetExclusiveOther(
                        TorokkoUtil.GetUserTopColorImage((eMemberKind)m_UserData.MemberKind, true),
                        TorokkoUtil.GetUserBottomColorImage((eMemberKind)m_UserData.MemberKind, true)
                        );
                    break;
                default:
                    break;
            }

            // ユーザアイコン
            string spriteName = MasterUserIcons.GetIconName(m_UserData.IconId);
            // Reinitialising the icon is skipped when the slot was already filled and the current
            // sprite has the same name. For example, a refresh with the same IconId keeps the
            // loaded sprite, while a refresh after an empty slot always loads it.
            if ((m_PreUserData == null || m_UserIcon.Icon.sprite == null || !spriteName.Equals(m_UserIcon.Icon.sprite.name)))
            {
                m_UserIcon.Initialize(spriteName, MasterUserIcons.GetAtlasName(), false, _getAtlas);
            }
            

            // 名前
            if (m_PreUserData == null || m_PreUserData.UserId != m_UserData.UserId)
            {
                m_TxtUserName.text = m_UserData.UserName;
                m_TxtUserLevel.text = m_UserData.Level.ToString();
            }

            // クラスバッジ
            if (m_PreUserData == null ||
                (m_PreUserData.BadgeClass != m_UserData.BadgeClass
                || m_PreUserData.BadgeRanking != m_UserData.BadgeRanking))
            {
                m_ClassBadge.Initialize(m_UserData.BadgeClass, m_UserData.BadgeRanking, false);
            }
        }
    }

    /// <summary>
    /// フレンド又はギルド用の色付け
    /// </summary>
    /// <param name="_evenBgSpriteName"></param>
    /// <param name="_oddBgSpriteName"></param>
    /// <param name="_iconSpriteName"></param>
    /// <param name="_iconOutline1"></param>
    /// <param name="_iconOutline2"></param>
    /// <param name="titleKey"></param>
    /// <param name="textColor"></param>
    private void SetExclusiveFriendsOrGuild(string _evenBgSpriteName, string _oddBgSpriteName, string _iconSpriteName, string _iconOutline1, string _iconOutline2, string titleKey, Color32 textColor)
    {
        // All six kind-decoration objects are re-enabled here because SetExclusiveOther may have
        // hidden them on an earlier update of this same item.
        this.m_ItemKindBg.gameObject.SetActive(true);
        this.m_ItemKindBgOutline.gameObject.SetActive(true);
        this.m_ItemKindIcon.gameObject.SetActive(true);
        this.m_ItemKindText.gameObject.SetActive(true);
        this.m_ItemKindOutline1.gameObject.SetActive(true);
        this.m_ItemKindOutline2.gameObject.SetActive(true);

        for (int counter = 0; counter < m_BackgroundArray.Length; counter++)
        {
            // With three background pieces, indices 0 and 2 get the even (top) sprite and index 1
            // gets the odd (bottom) sprite.
            string imageName = counter % 2 == 0 ? _evenBgSpriteName : _oddBgSpriteName;
            m_BackgroundArray[counter].SetSprite(imageName);
        }

        // The title text is looked up by key on every call, and the kind colour is applied to it
        // along with the icon and outline sprites.
        this.m_ItemKindText.text = TextGetter.Get(titleKey);
        this.m_ItemKindText.color = textColor;
        this.m_ItemKindIcon.SetSprite(_iconSpriteName);
        this.m_ItemKindOutline1.SetSprite(_iconOutline1);
        this.m_ItemKindOutline2.SetSprite(_iconOutline2);
    }
    
    /// <summary>
    /// フレンド又はギルド 以外用の色付け
    /// </summary>
    /// <param name="_bgSprite"></param>
    /// <param name="_bgSpriteBottom"></param>
    private void SetExclusiveOther(string _bgSprite, string _bgSpriteBottom)
    {
        // Hides the kind decoration so a slot reused from a Friend, Guild or LineFriend member
        // does not keep its icon, title or outlines.
        this.m_ItemKindBg.gameObject.SetActive(false);
        this.m_ItemKindBgOutline.gameObject.SetActive(false);
        this.m_ItemKindIcon.gameObject.SetActive(false);
        this.m_ItemKindText.gameObject.SetActive(false);
        this.m_ItemKindOutline1.gameObject.SetActive(false);
        this.m_ItemKindOutline2.gameObject.SetActive(false);

        // Uses the same even/odd alternation as SetExclusiveFriendsOrGuild, so only the sprites
        // differ between the kinds.
        for (int counter = 0; counter < m_BackgroundArray.Length; counter++)
        {
            string imageName = counter % 2 == 0 ? _bgSprite : _bgSpriteBottom;
            m_BackgroundArray[counter].SetSprite(imageName);
        }
    }

    //========================================
    //内部
    //========================================
    public void OnItemTapCallback()
    {
        // Before any UserInfoUpdate, or after one given a null callback, a tap does nothing.
        // Otherwise the callback receives this item, so it can read UserId, TeamId and isEntry.
        if (m_OnTapCallback != null)
        {
            m_OnTapCallback(this);
        }
    }
    #endregion
}
