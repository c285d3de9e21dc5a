/*
 * Fills a guild detail panel from a GuildData. Init stores the data, and SetParam writes the name,
 * the master name and today's class, rank and points through localized format strings, then sets
 * up the guild icon. An IconResource is created on first use and reused afterwards, and its
 * callback runs the same icon setup again. InitParam releases that resource so the next Init
 * builds a fresh one, and OnDestroy releases it when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildRankingGuildDetailMenu : MonoBehaviour
{
    [SerializeField]
    private IconComponent	m_GuildIcon;

    [SerializeField]
    private Text			m_GuildName;
    [SerializeField]
    private Text			m_GuildMasterName;
    [SerializeField]
    private Text			m_YesterdayClassKind;
    [SerializeField]
    private Text			m_YesterdayRanking;
    [SerializeField]
    private Text			m_YesterdayPoint;
    [SerializeField]
    private Text			m_TodayClassKind;
    [SerializeField]
    private Text			m_TodayRanking;
    [SerializeField]
    private Text			m_TodayPoint;

    private GuildData m_GuildData;

    private IconResource		m_IconResource;

    /// <summary>
    /// 破棄
    /// </summary>
    private void OnDestroy()
    {
        if( m_IconResource != null )
        {
            m_IconResource.Release();
            m_IconResource = null;
        }
    }

    public void InitParam()
    {
        OnDestroy();
    }

    public void Init(GuildData _guildData)
    {
        m_GuildData = _guildData;
        SetParam();
    }

    private void SetParam()
    {
        m_GuildName.text = m_GuildData.GuildName;
        m_GuildMasterName.text = m_GuildData.MasterUserName;
        m_TodayClassKind.text = string.Format(TextGetter.Get("Guild_Rank"), m_GuildData.ClassKind );
        m_TodayRanking.text = string.Format(TextGetter.Get("Guild_Ranking"), m_GuildData.Ranking );
        m_TodayPoint.text = string.Format(TextGetter.Get("Guild_Point"), m_GuildData.Point );

        if (m_IconResource == null)
        {
            m_IconResource = new IconResource(
                eAssetType.GuildIcon,
                SingletonMonoBehaviour<TorokkoManager>.Instance,
                () =>
                {
                    m_GuildIcon.Initialize( MasterGuildIcons.GetIconName ( m_GuildData.IconId ), MasterGuildIcons.GetAtlasName(),false, m_IconResource.LoadAtlas, null);
                }, null, gameObject);
        }
        // Runs on every call, whether or not the resource was just created, so a reused resource
        // still gets the current IconId.
        m_GuildIcon.Initialize( MasterGuildIcons.GetIconName(m_GuildData.IconId), MasterGuildIcons.GetAtlasName(), false, m_IconResource.LoadAtlas, null);
    }

    public void OnClickRankReward()
    {
    }
}
