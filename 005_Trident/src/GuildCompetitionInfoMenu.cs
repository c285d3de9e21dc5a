/*
 * Builds the guild competition info panel from the GuildCompetitionResultData passed to
 * Initialize. A campaign id of 0 shows only a preparation message. Otherwise it destroys the rows
 * it cloned last time and fills texts from the data and map/dungeon master entries. It then clones
 * template rows for each description and reward, and loads the dungeon icon through an
 * IconResource. Both branches then scale the panel to the canvas width. One frame later, vertical
 * scrolling is enabled only when the content is not shorter than the viewport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

// ギルド対抗戦[情報]
public class GuildCompetitionInfoMenu : BaseBattleFrontSubMenu
{
	private const int CONST_TITLE_TEXT_SIZE = 30;
	private const int CONST_TEXT_SIZE = 24;
	/// <summary>
	/// Reference canvas width: narrower canvases shrink the panel by width/886, and wider ones keep
	/// scale 1.
	/// </summary>
	private const float CONST_DELTASIZE_X = 886.0f;

	[SerializeField]
	private GameObject m_objInfoRoot;
	[SerializeField]
	private Text m_TitleText;				// タイトルのテキスト

	[SerializeField]
	private GameObject m_NoCampaingRoot;	// キャンペーンが無い場合のRootオブジェクト
	[SerializeField]
	private Text m_NoCampaingText;			// キャンペーンが無い場合のテキスト

	[SerializeField]
	private GameObject m_CampaingRoot;		// キャンペーンが有る場合のRootオブジェクト
	[SerializeField]
	private Text m_CampainNameText;			// キャンペーン名のテキスト
	[SerializeField]
	private Text m_InfoText;					// 説明文のテキスト
	[SerializeField]
	private AlphaSplitImage m_DungeonIcon;
	[SerializeField]
	private Text m_OpenDateText;			//開催日付
	[SerializeField]
	private Text m_DungeonNameText;			// ダンジョン名
	[SerializeField]
	private Text m_BattleKindText;			// バトル内容


	[SerializeField]
	private Transform m_DescriptionRoot;
	[SerializeField]
	private InfoDescriptionGroup m_Description;

	[SerializeField]
	private Text m_ClassRewardTitleText;					// クラス報酬のタイトル
	[SerializeField]
	private Transform m_ClassRewardRoot;					// クラス報酬の生成先
	[SerializeField]
	private InfoRewardGroup m_ClassReward;				// クラス報酬の生成元
	[SerializeField]
	private Text m_RankingRewardTitleText;				// ランキング報酬のタイトル
	[SerializeField]
	private Transform m_RankingRewardRoot;				// ランキング報酬の生成先
	[SerializeField]
	private InfoRewardGroup m_RankingReward;			// ランキング報酬の生成元

	[SerializeField]
	private ScrollRect m_scrollRect;

	private InfoGuildCompetitionData m_InfoCompetitionData;
	/// <summary>
	/// Rows cloned by the last Initialize; they are destroyed and cleared before rebuilding so
	/// repeated calls don't stack rows.
	/// </summary>
	List<InfoDescriptionGroup> m_DescriptionList = new List<InfoDescriptionGroup>();
	List<InfoRewardGroup> m_ClassRewardList = new List<InfoRewardGroup>();
	List<InfoRewardGroup> m_RankingRewardList = new List<InfoRewardGroup>();

	/// <summary>
	/// Created on the first SetDungeonIcon call, reused afterwards, and released in OnDestroy.
	/// </summary>
	protected IconResource m_DungeonIconResource;
	/// <summary>
	/// The latest requested names, read by the resource callback when it calls SetDungeonIcon
	/// again.
	/// </summary>
	private string m_DungeonIconName;
	private string m_DungeonSymbolName;
	private string m_DungeonAtlasName;

	/// <summary>
	/// The original size of m_objInfoRoot, captured on the first ResolutionChange; both being 0
	/// means not yet captured.
	/// </summary>
	private float m_BaseWidth;
	private float m_BaseHeight;

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		if (m_DungeonIconResource != null)
		{
			m_DungeonIconResource.Release();
			m_DungeonIconResource = null;
		}
	}

	public override void Initialize(BattleFrontTopMenu _navi, object _obj)
	{
		// _obj is expected to be a GuildCompetitionResultData; any other type leaves data null.
		GuildCompetitionResultData data = (_obj as GuildCompetitionResultData);
		m_InfoCompetitionData = data.InfoGuildCompetitionData;

		// Each show resets the campaign block's vertical position to 0.
		m_CampaingRoot.GetRectTransform().SetPosY(0f);

		// Id 0 means no campaign yet: only the title and preparation text are set, and the lists
		// cloned earlier are left untouched.
		if (m_InfoCompetitionData.BattleCampaignId == 0)
		{
			m_NoCampaingRoot.SetActive(true);
			m_CampaingRoot.SetActive(false);
			m_TitleText.text = m_InfoCompetitionData.InfoBtnName;
			m_NoCampaingText.text = TextGetter.Get("GuildCompetition_Info_Preparations");
		}
		else
		{
			m_NoCampaingRoot.SetActive(false);
			m_CampaingRoot.SetActive(true);

			// The old clones go before new ones are made, so the lists hold only the current
			// campaign's rows.
			for (int i = 0; i < m_DescriptionList.Count; i++)
			{
				GameObject.Destroy(m_DescriptionList[i].gameObject);
			}
			m_DescriptionList.Clear();

			for (int i = 0; i < m_ClassRewardList.Count; i++)
			{
				GameObject.Destroy(m_ClassRewardList[i].gameObject);
			}
			m_ClassRewardList.Clear();

			for (int i = 0; i < m_RankingRewardList.Count; i++)
			{
				GameObject.Destroy(m_RankingRewardList[i].gameObject);
			}
			m_RankingRewardList.Clear();

			m_CampainNameText.text = m_InfoCompetitionData.Name;
			m_InfoText.text = m_InfoCompetitionData.Info;

			// The dungeon name is looked up through the map's dungeonKind, which also names the
			// icon sprites below.
			MasterMap.MasterMapData masterMap = MasterMap.Get(data.InfoGuildCompetitionData.MapId.ToString());
			MasterDungeonSymbol.MasterDungeonSymbolData masterDungeonSymbol = MasterDungeonSymbol.Get(masterMap.dungeonKind.ToString());

			m_TitleText.text = m_InfoCompetitionData.InfoBtnName;
			// The label is followed by a period format filled with start and end times as
			// month/day hour:minute.
			m_OpenDateText.text = TextGetter.Get("BattleCampaign_Info_Duration") + string.Format(TextGetter.Get("BattleCampaign_Info_Duration_Format"), m_InfoCompetitionData.StartTime.ToString("MM/dd HH:mm"), m_InfoCompetitionData.EndTime.ToString("MM/dd HH:mm"));
			m_DungeonNameText.text = TextGetter.Get("BattleCampaign_Info_Dungeon") + masterDungeonSymbol.name;
			m_BattleKindText.text = TextGetter.Get("BattleCampaign_Info_BattleMode") + m_InfoCompetitionData.MapName;

			// 説明の生成
			for (int i = 0; i < m_InfoCompetitionData.DescriptionList.Count; i++)
			{
				// The template is cloned and activated, then parented with false so it takes its
				// layout from the root instead of keeping its world position.
				InfoDescriptionGroup descriptionGroup = GameObject.Instantiate<InfoDescriptionGroup>(m_Description);
				descriptionGroup.gameObject.SetActive(true);
				descriptionGroup.gameObject.transform.SetParent(m_DescriptionRoot, false);
				descriptionGroup.Initialize(m_InfoCompetitionData.DescriptionList[i]);
				m_DescriptionList.Add(descriptionGroup);
			}

			// ダンジョンアイコンの生成
			SetDungeonIcon(string.Format(TorokkoConst.DUNGEON_ICON_NAME, masterMap.dungeonKind),
											string.Format(TorokkoConst.DUNGEON_SYMBOL_NAME, masterMap.dungeonKind),
											masterDungeonSymbol.atlasName);

			// クラス報酬の生成
			if (m_InfoCompetitionData.ClassRewardList != null)
			{
				// A null list hides the whole reward root, while an empty non-null list shows the
				// root and title with no rows.
				m_ClassRewardTitleText.text = TextGetter.Get("BattleCampaign_Info_ClassReward");
				m_ClassRewardRoot.gameObject.SetActive(true);
				for (int i = 0; i < m_InfoCompetitionData.ClassRewardList.Count; i++)
				{
					InfoRewardGroup rewardGroup = GameObject.Instantiate<InfoRewardGroup>(m_ClassReward);
					rewardGroup.gameObject.SetActive(true);
					rewardGroup.gameObject.transform.SetParent(m_ClassRewardRoot, false);
					rewardGroup.Initialize(m_InfoCompetitionData.ClassRewardList[i]);
					m_ClassRewardList.Add(rewardGroup);
				}
			}
			else
			{
				// クラス報酬がない
				m_ClassRewardRoot.gameObject.SetActive(false);
			}

			// ランキング報酬の生成
			if (m_InfoCompetitionData.RankingRewardList != null)
			{
				// Same rule as class rewards: null hides the root, and an empty list shows it
				// without rows.
				m_RankingRewardTitleText.text = TextGetter.Get("BattleCampaign_Info_RankingReward");
				m_RankingRewardRoot.gameObject.SetActive(true);
				for (int i = 0; i < m_InfoCompetitionData.RankingRewardList.Count; i++)
				{
					InfoRewardGroup rewardGroup = GameObject.Instantiate<InfoRewardGroup>(m_RankingReward);
					rewardGroup.gameObject.SetActive(true);
					rewardGroup.gameObject.transform.SetParent(m_RankingRewardRoot, false);
					rewardGroup.Initialize(m_InfoCompetitionData.RankingRewardList[i]);
					m_RankingRewardList.Add(rewardGroup);
				}
			}
			else
			{
				// ランキング報酬がない
				m_RankingRewardRoot.gameObject.SetActive(false);
			}
		}

		// Layout and the scroll check run for both branches.
		ResolutionChange();
		StartCoroutine(CheckScrollEnable());
	}

	IEnumerator CheckScrollEnable()
	{
		// Waits one frame so the content's rect reflects the newly added rows before heights are
		// compared.
		yield return null;
		// Scrolling turns off only when the viewport is taller than the content; equal heights
		// keep it on.
		m_scrollRect.vertical = m_scrollRect.GetRectTransform().rect.height > m_scrollRect.content.GetRectTransform().rect.height ? false : true;
	}

	private void ResolutionChange()
	{
		RectTransform rect = m_objInfoRoot.GetRectTransform();

		// The base size is captured once, so later calls divide the original size rather than an
		// already enlarged one.
		if (m_BaseWidth == 0f && m_BaseHeight == 0f)
		{
			m_BaseWidth = rect.GetWidth();
			m_BaseHeight = rect.GetHeight();
		}

		RectTransform canvas = this.GetRectTransform();

		// 差分割合を出す
		float size = canvas.rect.size.x / CONST_DELTASIZE_X;
		// Example: a canvas 443 wide gives 443/886 = 0.5, so the panel is scaled 0.5 and its
		// sizeDelta doubles (800 becomes 1600), keeping 800 units of layout inside. Widths above
		// 886 clamp to 1.
		if (size > 1.0f)
		{
			size = 1.0f;
		}

		// 表示枠のサイズを変更
		rect.localScale = new Vector3(size, size, 1f);
		// Centered anchors make sizeDelta the full size rather than an offset from stretched
		// anchors.
		rect.anchorMin = new Vector2(0.5f, 0.5f);
		rect.anchorMax = new Vector2(0.5f, 0.5f);
		rect.sizeDelta = new Vector2(m_BaseWidth / size, m_BaseHeight / size);

	}

	private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
	{
		// The resource is created once; its callback calls this method again with the latest names
		// so the icon is set after the atlas finishes loading.
		m_DungeonIconName = dungeonIconName;
		m_DungeonSymbolName = dungeonSymbolName;
		m_DungeonAtlasName = dungeonAtlasName;
		if (m_DungeonIconResource == null)
		{
			m_DungeonIconResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, () =>
			{
				SetDungeonIcon(m_DungeonIconName, m_DungeonSymbolName, m_DungeonAtlasName);
			}, null, this.gameObject);
		}

		// A null atlas hides the icon until a later call returns one.
		var atlas = m_DungeonIconResource.LoadAtlas(dungeonAtlasName);
		if (atlas == null)
		{
			m_DungeonIcon.gameObject.SetActive(false);
			return;
		}

		// The atlas must be set before SetSprite looks the sprite up by name.
		m_DungeonIcon.Atlas = atlas;
		m_DungeonIcon.SetSprite(dungeonIconName, false);
		m_DungeonIcon.gameObject.SetActive(true);
	}
}
