/*
 * Fills a battle campaign info panel from the InfoBattleCampaignData inside the
 * BattleCampaignResultData passed to Initialize. A campaign id of zero shows only the title and a
 * placeholder message. Any other id rebuilds the campaign texts, the description entries and the
 * class and ranking reward entries by cloning template components under their roots. After filling
 * either view, it scales the info root to the panel width and, one frame later, decides whether
 * vertical scrolling is needed. The dungeon icon comes from an atlas loaded through an
 * IconResource that is kept across calls and released in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityUI;

public class BattleCampaignInfoMenu : BaseBattleFrontSubMenu
{
    private const int CONST_TITLE_TEXT_SIZE = 30;
    private const int CONST_TEXT_SIZE = 24;

	[SerializeField]
    private GameObject m_objInfoRoot;
    [SerializeField]
	private UnityEngine.UI.Text m_TitleText;
	[SerializeField]
	private GameObject				m_NoCampaingRoot;
	[SerializeField]
	private UnityEngine.UI.Text		m_NoCampaingText;
	[SerializeField]
	private GameObject			m_CampaingRoot;
	[SerializeField]
	private UnityEngine.UI.Text		m_CampainNameText;
	[SerializeField]
	private UnityEngine.UI.Text		m_InfoText;
	[SerializeField]
    private AlphaSplitImage         m_DungeonIcon;
	[SerializeField]
	private UnityEngine.UI.Text		m_OpenDateText;
	[SerializeField]
	private UnityEngine.UI.Text		m_DungeonNameText;
	[SerializeField]
	private UnityEngine.UI.Text		m_BattleKindText;
	[SerializeField]
	private Transform		m_DescriptionRoot;
	[SerializeField]
	private InfoDescriptionGroup m_Description;
	[SerializeField]
	private UnityEngine.UI.Text		m_ClassRewardTitleText;
	[SerializeField]
	private Transform		m_ClassRewardRoot;
	[SerializeField]
	private InfoRewardGroup m_ClassReward;
	[SerializeField]
	private UnityEngine.UI.Text		m_RankingRewardTitleText;
	[SerializeField]
	private Transform		m_RankingRewardRoot;
	[SerializeField]
	private InfoRewardGroup m_RankingReward;
    [SerializeField]
    private UnityEngine.UI.ScrollRect              m_scrollRect;

    private InfoBattleCampaignData  m_InfoCampaignData;
    /// <summary>
    /// Clones made from the description and reward templates. Initialize destroys and clears them
    /// before building new ones, so calling it again does not stack entries.
    /// </summary>
    private List<InfoDescriptionGroup>  m_DescriptionList = new List<InfoDescriptionGroup>();
    private List<InfoRewardGroup>  m_ClassRewardList = new List<InfoRewardGroup>();
    private List<InfoRewardGroup>  m_RankingRewardList = new List<InfoRewardGroup>();
    protected IconResource  m_DungeonIconResource;
    /// <summary>
    /// The latest names passed to SetDungeonIcon, kept so the IconResource callback can repeat that
    /// call with them.
    /// </summary>
    private string m_DungeonIconName;
    private string m_DungeonSymbolName;
    private string m_DungeonAtlasName;
    /// <summary>
    /// Unscaled size of the info root, captured by the first ResolutionChange while both are zero.
    /// Later calls then divide the original size rather than an already enlarged one.
    /// </summary>
    private float m_BaseWidth;
    private float m_BaseHeight;

    void OnDestroy()
    {
        // Releases the atlas resource only if SetDungeonIcon ever created one.
        if (m_DungeonIconResource != null)
        {
            m_DungeonIconResource.Release();
            m_DungeonIconResource = null;
        }
    }
    #region implement


    public override void Initialize(BattleFrontTopMenu _navi, object _obj)
    {
        BattleCampaignResultData data = _obj as BattleCampaignResultData;
        m_InfoCampaignData = data.InfoBattleCampaignData;

        // Resets the campaign root's vertical position to 0 before any refill, undoing an earlier
        // offset.
        m_CampaingRoot.GetRectTransform().SetPosY(0.0f);

        // An id of 0 takes the no-campaign view. Earlier clones are not destroyed on this path;
        // they stay under the hidden campaign root.
        if(m_InfoCampaignData.BattleCampaignId == 0)
        {
			m_NoCampaingRoot.SetActive(true);
			m_CampaingRoot.SetActive(false);
			m_TitleText.text = m_InfoCampaignData.InfoBtnName;
			m_NoCampaingText.text = "バトルキャンペーンは準備中です";
		}
		else
		{
			m_NoCampaingRoot.SetActive(false);
			m_CampaingRoot.SetActive(true);

			for(int i = 0; i < m_DescriptionList.Count; ++i)
			{
				Destroy(m_DescriptionList[i].gameObject);
			}
			m_DescriptionList.Clear();

			for(int i = 0; i < m_ClassRewardList.Count; ++i)
			{
				Destroy(m_ClassRewardList[i].gameObject);
			}
			m_ClassRewardList.Clear();

			for(int i = 0; i < m_RankingRewardList.Count; ++i)
			{
				Destroy(m_RankingRewardList[i].gameObject);
			}
			m_RankingRewardList.Clear();

			m_CampainNameText.text = m_InfoCampaignData.Name;
			m_InfoText.text = m_InfoCampaignData.Info;

            // The map master is looked up by the campaign's MapId as a string. Its dungeonKind
            // then keys the dungeon symbol master, which supplies the dungeon name and atlas name
            // used below.
            MasterMap.MasterMapData mapMaster = MasterMap.Get( data.InfoBattleCampaignData.MapId.ToString());
			MasterDungeonSymbol.MasterDungeonSymbolData dungeonData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(mapMaster.dungeonKind.ToString());

			m_TitleText.text = m_InfoCampaignData.InfoBtnName;
			// The start and end times are each formatted as month/day hour:minute, placed into a
			// localized format string and appended to a localized label.
			m_OpenDateText.text = TextGetter.Get("BattleCampaign_Info_Duration") + string.Format(TextGetter.Get("BattleCampaign_Info_Duration_Format"),m_InfoCampaignData.StartTime.ToString("MM/dd HH:mm"), m_InfoCampaignData.EndTime.ToString("MM/dd HH:mm"));
			m_DungeonNameText.text = TextGetter.Get("BattleCampaign_Info_Dungeon") + dungeonData.name;
			m_BattleKindText.text = TextGetter.Get("BattleCampaign_Info_BattleMode") + m_InfoCampaignData.MapName;

			for(int i = 0; i < m_InfoCampaignData.DescriptionList.Count; ++i)
			{
				// Each clone is activated explicitly and parented with worldPositionStays false,
				// so it takes the root's local layout instead of keeping its world position.
				InfoDescriptionGroup description = GameObject.Instantiate(m_Description);
				description.gameObject.SetActive(true);
				description.gameObject.transform.SetParent(m_DescriptionRoot,false);
				description.Initialize(m_InfoCampaignData.DescriptionList[i]);
				m_DescriptionList.Add(description);
			}

			// Icon and symbol names are built by inserting the map's dungeonKind into constant
			// format strings.
			SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, mapMaster.dungeonKind), string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, mapMaster.dungeonKind), dungeonData.atlasName);

			// A null reward list hides the whole class reward root. An empty list keeps the root
			// visible and sets its title, but adds no entries.
			if(m_InfoCampaignData.ClassRewardList != null)
			{
				m_ClassRewardTitleText.text = TextGetter.Get("BattleCampaign_Info_ClassReward");

				m_ClassRewardRoot.gameObject.SetActive(true);
				for(int i = 0; i < m_InfoCampaignData.ClassRewardList.Count; ++i)
				{
					InfoRewardGroup reward = GameObject.Instantiate(m_ClassReward);
					reward.gameObject.SetActive(true);
					reward.gameObject.transform.SetParent(m_ClassRewardRoot,false);
					reward.Initialize(m_InfoCampaignData.ClassRewardList[i]);
					m_ClassRewardList.Add(reward);
				}
			}
			else
			{
				m_ClassRewardRoot.gameObject.SetActive(false);
			}

			// Ranking rewards follow the same null and empty rules as class rewards.
			if(m_InfoCampaignData.RankingRewardList != null)
			{
				m_RankingRewardTitleText.text = TextGetter.Get("BattleCampaign_Info_RankingReward");

				m_RankingRewardRoot.gameObject.SetActive(true);
				for(int i = 0; i < m_InfoCampaignData.RankingRewardList.Count; ++i)
				{
					InfoRewardGroup reward = GameObject.Instantiate(m_RankingReward);
					reward.gameObject.SetActive(true);
					reward.gameObject.transform.SetParent(m_RankingRewardRoot,false);
					reward.Initialize(m_InfoCampaignData.RankingRewardList[i]);
					m_RankingRewardList.Add(reward);
				}
			}
			else
			{
				m_RankingRewardRoot.gameObject.SetActive(false);
			}			
		}
		
		// Runs on both branches, so the no-campaign view is scaled the same way.
		ResolutionChange();


        StartCoroutine(CheckScrollEnable());
	}

	private IEnumerator CheckScrollEnable()
	{
		yield return null;
		// Runs one frame later so layout has computed the rect sizes. Scrolling is turned off only
		// when the viewport is strictly taller than the content; equal heights leave it on.
		m_scrollRect.vertical = m_scrollRect.GetRectTransform().rect.height > m_scrollRect.content.GetRectTransform().rect.height ? false : true;
	}


    private void ResolutionChange()
    {
        RectTransform objRect = m_objInfoRoot.GetRectTransform();

        if (m_BaseWidth == 0 && m_BaseHeight == 0)
        {
            m_BaseWidth = objRect.GetWidth();
            m_BaseHeight = objRect.GetHeight();
        }

        const float CONST_DELTASIZE_X = 886f;

        RectTransform content = this.GetRectTransform();
        float scale = content.rect.size.x / CONST_DELTASIZE_X;
        if (scale > 1.0f) scale = 1.0f;

        objRect.localScale = new Vector3(scale, scale, 1f);

        // With both anchors at the centre, sizeDelta is the rect's full size, so the divided base
        // size becomes the width and height directly.
        objRect.anchorMin = new Vector2(0.5f, 0.5f);
        objRect.anchorMax = new Vector2(0.5f, 0.5f);
        objRect.sizeDelta = new Vector2(m_BaseWidth / scale, m_BaseHeight / scale);
        
    }
    //------------------------------------------------------------------
    private void SetDungeonIcon( string dungeonIconName, string dungeonSymbolName,string dungeonAtlasName)
    {
        // The resource is created once and its callback calls this method again with the latest
        // names, which retries after the atlas has loaded.
        m_DungeonIconName = dungeonIconName;
        m_DungeonSymbolName = dungeonSymbolName;
        m_DungeonAtlasName = dungeonAtlasName;
        if( m_DungeonIconResource == null)
        {
            m_DungeonIconResource = new IconResource( eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () => {
                SetDungeonIcon( m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName);
            },null, gameObject );
        }
        UnityUI.AlphaSplitAtlas atlas = m_DungeonIconResource.LoadAtlas( dungeonAtlasName);
        // A null atlas hides the icon and stops here; a later successful call shows it again.
        if( atlas == null)
        {
            m_DungeonIcon.gameObject.SetActive( false);
            return;
        }
        m_DungeonIcon.Atlas = atlas;
        m_DungeonIcon.SetSprite( dungeonIconName);
        m_DungeonIcon.gameObject.SetActive( true);
    }

    #endregion
}
