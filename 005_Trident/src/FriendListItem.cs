/*
 * Shows one friend entry: name, level, user icon, optional class and rank badges, and alternating
 * background images. Initialize can run many times on the same object. The icon resource is
 * created the first time, then reused, and released in OnDestroy. A click passes this item to the
 * stored callback, and its FriendListData property exposes the entry shown. Most subclasses' Init
 * methods call Initialize and add their own fields.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityUI;

//! フレンド一覧の各セル
public class FriendListItem : MonoBehaviour {

    private FriendListData m_FriendListData;
    public FriendListData FriendListData {
        get {
            return m_FriendListData;
        }
    }

    [SerializeField]
    private IconComponent m_UserIcon;

    [SerializeField]
    private ClassBadgeComponent m_ClassBadge;

    [SerializeField]
    private ArenaRankBadgeComponent m_RankBadge;

    [SerializeField]
    private Text m_UserName;

    [SerializeField]
    private Text m_UserLevel;

    [SerializeField]
    AlphaSplitImage[] m_BackgroundArray = new AlphaSplitImage[0];  //!< 背景

    Action<object> m_Callback;

    IconResource m_UserIconResource;
    
    UserInfoData m_UserInfoData;

    private void OnDestroy() {
        ItemDestroy();
    }
    
    /// <summary>
    /// Virtual so subclasses can extend cleanup; the resource is released only if Initialize ever
    /// created it.
    /// </summary>
    protected virtual void ItemDestroy() {
        if( m_UserIconResource != null )
        {
            m_UserIconResource.Release();
        }
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(int _index, FriendListData _data, Action<object> _callback) {
        m_FriendListData = _data;

        m_UserName.text = m_FriendListData.FriendName;

        m_UserLevel.text = m_FriendListData.Level.ToString();
                
        // ユーザーアイコンを設定
        if (m_UserIconResource == null)
        {
            // Created once per object. Its load callback re-runs the icon setup using
            // m_FriendListData at that moment, so it shows the entry held when loading finishes,
            // not the one it was created for.
            m_UserIconResource = new IconResource(
                eAssetType.UserIcon, 
                SingletonMonoBehaviour<TorokkoManager>.Instance,
                () =>
                {
                    m_UserIcon.Initialize(
                        MasterUserIcons.GetIconName(m_FriendListData.IconId),
                        MasterUserIcons.GetAtlasName(),
                        false,
                        m_UserIconResource.LoadAtlas,
                        null );
                },
                null,
                gameObject
            );
        }

        // Also set up immediately on every Initialize, so a reused item switches to the new
        // entry's icon.
        m_UserIcon.Initialize(
            MasterUserIcons.GetIconName(m_FriendListData.IconId),
            MasterUserIcons.GetAtlasName(),
            false,
            m_UserIconResource.LoadAtlas,
            null );
            
        // Both badges are optional in the prefab and are skipped when unassigned.
        if (m_ClassBadge != null)
        {
            m_ClassBadge.Initialize(m_FriendListData.BadgeClass, m_FriendListData.BadgeRanking, false,ClassBadgeComponent.eOutlineType.None,false);
        }

        if (m_RankBadge != null)
        {
            m_RankBadge.Initialize(m_FriendListData.firstClass, m_FriendListData.secondClass);
        }

        // 背景カラー
        SetExclusive(
            TorokkoUtil.GetUserTopColorImage(m_FriendListData.MemberKind, true),
            TorokkoUtil.GetUserBottomColorImage(m_FriendListData.MemberKind, true));
        
        // Stored after the visuals are set; OnClickItem does nothing while it is null.
        m_Callback = _callback;
    }

    /// <summary>
    /// Even indices get the first sprite and odd indices the second, so four images become top,
    /// bottom, top, bottom. An empty array does nothing.
    /// </summary>
    private void SetExclusive(string evenBgSpriteName, string oddBgSpriteName) {
        for (int i = 0; i < m_BackgroundArray.Length; i++) {
            var nextName = (i % 2 == 0) ? evenBgSpriteName : oddBgSpriteName;
            m_BackgroundArray[i].SetSprite(nextName);
        }
    }

    //! 項目クリック時
    public void OnClickItem() {
        if(m_Callback != null) {
            m_Callback(this);
        }
    }
}
