/*
 * Renders one guild entry from a GuildListData: icon, name, ranking, member count, rank badge,
 * background pair and frame. Initialize stores the data and callbacks, then calls SetParam to
 * draw. Tapping the icon, and the cancel action, pass this item to the caller's callbacks, which
 * can read the entry back through GetGuildListData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

public class GuildInfoListItem : MonoBehaviour, ListView.IListItem {

    [SerializeField]
    private IconComponent m_GuildIcon;
    [SerializeField]
    private GuildRankIconComponent m_GuildRankIcon;
    [SerializeField]
    private Text m_GuildName;
    [SerializeField]
    private GameObject m_RankRoot;
    [SerializeField]
    private Text m_Rank;
    [SerializeField]
    private Text m_MemberCount;

    [SerializeField]
    private AlphaSplitImage m_GuildFrame;

    [SerializeField]
    private AlphaSplitImage[] m_BackgroundArray = new AlphaSplitImage[0];

    private GuildListData m_GuildListData;

    private System.Action<object> m_OnTapCallback;
    private System.Action<object> m_OnLongTapCallback;
    private System.Action<object> m_OnUesrRequestCancel;

    public void Initialize(int _index, GuildListData _guildListData, Func<string, AlphaSplitAtlas> _getAtlas, System.Action<object> _onCallback, System.Action<object> _onLongCallback, System.Action<object> _onUesrRequestCancel = null)
    {
        m_GuildListData = _guildListData;

        m_OnTapCallback = _onCallback;
        m_OnUesrRequestCancel = _onUesrRequestCancel;
        m_OnLongTapCallback = _onLongCallback;

        SetParam(_getAtlas);
    }

    private void SetParam(Func<string, AlphaSplitAtlas> _getAtlas)
    {

        //! GuildIcon
        m_GuildIcon.Initialize(MasterGuildIcons.GetIconName(m_GuildListData.IconId), MasterGuildIcons.GetAtlasName(), false, _getAtlas, OnTapItem);

        m_GuildName.text = m_GuildListData.GuildName;

        m_Rank.text = m_GuildListData.Ranking.ToString();
        if (m_RankRoot != null)
        {
            // The rank text is always set, but its container shows only for a Ranking above zero.
            // A guild with Ranking 0 therefore shows no rank.
            m_RankRoot.SetActive(m_GuildListData.Ranking > 0);
        }
        m_MemberCount.text = m_GuildListData.MemberCount.ToString();


        m_GuildRankIcon.Initialize((Byte)m_GuildListData.ClassKind, m_GuildListData.Ranking, false, false, false, true);


        // Both background sprite names are derived from the guild id.
        SetExclusive(m_GuildListData.GuildId.GetGuildTopColorImage(), m_GuildListData.GuildId.GetGuildBottomColorImage());

        if (m_GuildFrame != null)
        {
            m_GuildFrame.SetSprite(m_GuildListData.GuildId.GetGuildFrameImage());
        }
    }

    private void SetExclusive(string topBgSpriteName, string bottomBgSpriteName)
    {
        for (int i = 0; i < m_BackgroundArray.Length; i++)
        {
            // Images alternate by index. With three backgrounds, indices 0 and 2 get the top
            // sprite and index 1 gets the bottom sprite.
            string sprName = (i % 2 == 0) ? topBgSpriteName : bottomBgSpriteName;

            m_BackgroundArray[i].SetSprite(sprName);
        }
    }

    public void OnTapItem()
    {
        if (m_OnTapCallback != null)
        {
            // The item itself is passed, not its GuildListData.
            m_OnTapCallback(this);
        }
    }

    public void OnClickCancel()
    {
        if (m_OnUesrRequestCancel != null)
        {
            m_OnUesrRequestCancel(this);
        }
    }

    public GuildListData GetGuildListData()
    {
        return m_GuildListData;
    }

}
