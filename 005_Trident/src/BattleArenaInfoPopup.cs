/*
 * Fills the battle arena info popup from a BattleArenaInfoData. When the arena id is 0, only the
 * title and a not-ready message are shown. Otherwise rows from the previous Init are destroyed,
 * the texts are filled from arena and master data, and description, class reward and ranking
 * reward rows are cloned from template objects under their roots. Helpers scale the info root to
 * the popup width, toggle vertical scrolling after one frame and load the dungeon icon through an
 * IconResource that OnDestroy releases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 闘技場情報表示ポップアップ.
/// </summary>
public class BattleArenaInfoPopup : BasePopupView
{
    private const int CONST_TITLE_TEXT_SIZE = 30;
    private const int CONST_TEXT_SIZE = 24;
    /// <summary>
    /// Reference width: ResolutionChange scales the info root by popup width divided by this value,
    /// capped at 1.
    /// </summary>
    private const float CONST_DELTASIZE_X = 886f;

    [SerializeField, Header("----- BattleArenaInfoPopup -----------------")]
    private GameObject m_objInfoRoot;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private GameObject m_NoCampaingRoot;
    [SerializeField]
    private Text m_NoCampaingText;
    [SerializeField]
    private GameObject m_CampaingRoot;
    [SerializeField]
    private Text m_CampainNameText;
    [SerializeField]
    private Text m_InfoText;
    [SerializeField]
    private AlphaSplitImage m_DungeonIcon;
    [SerializeField]
    private Text m_OpenDateText;
    [SerializeField]
    private Text m_DungeonNameText;
    [SerializeField]
    private Text m_BattleKindText;
    [SerializeField]
    private Transform m_DescriptionRoot;
    [SerializeField]
    private InfoDescriptionGroup m_Description;
    [SerializeField]
    private Text m_ClassRewardTitleText;
    [SerializeField]
    private Transform m_ClassRewardRoot;
    [SerializeField]
    private InfoRewardGroup m_ClassReward;
    [SerializeField]
    private Text m_RankingRewardTitleText;
    [SerializeField]
    private Transform m_RankingRewardRoot;
    [SerializeField]
    private InfoRewardGroup m_RankingReward;
    [SerializeField]
    private ScrollRect m_scrollRect;

    /// <summary>
    /// Info root size captured on the first ResolutionChange; both zero means not yet captured.
    /// </summary>
    private float m_BaseWidth;
    private float m_BaseHeight;

    // ダンジョンアイコン画像
    protected IconResource m_DungeonIconResource;

    // 攻略情報データ
    private BattleArenaData m_data;

    /// <summary>
    /// Rows created by the last Init; destroyed and cleared on the next Init so they do not pile
    /// up.
    /// </summary>
    private List<InfoDescriptionGroup> m_DescriptionList = new List<InfoDescriptionGroup>();
    private List<InfoRewardGroup> m_ClassRewardList = new List<InfoRewardGroup>();
    private List<InfoRewardGroup> m_RankingRewardList = new List<InfoRewardGroup>();

    private void OnDestroy()
    {
        // Releases the icon resource with the popup so the loaded atlas is not kept.
        if (m_DungeonIconResource != null)
        {
            m_DungeonIconResource.Release();
            m_DungeonIconResource = null;
        }
    }
    // 初期化処理
    public void Init(BattleArenaInfoData _data)
    {
        m_data = _data.BattleArenaData;

        // 闘技場が無い時
        if (m_data.BattleArenaId == 0)
        {
            // This early return leaves any rows from an earlier Init in place, hidden under the
            // campaign root.
            m_NoCampaingRoot.SetActive(true);
            m_CampaingRoot.SetActive(false);
            m_TitleText.text = m_data.Title;
            m_NoCampaingText.text = "バトルアリーナは準備中です";
            return;
        }

        m_NoCampaingRoot.SetActive(false);
        m_CampaingRoot.SetActive(true);
        // Destroy is deferred to the end of the frame, but the lists are cleared at once, so new
        // rows can be added in the same call.
        for (int i =0;i < m_DescriptionList.Count;i++)
        {
            Destroy(m_DescriptionList[i].gameObject);
        }
        m_DescriptionList.Clear();

        for (int i = 0; i < m_ClassRewardList.Count; i++)
        {
            Destroy(m_ClassRewardList[i].gameObject);
        }
        m_ClassRewardList.Clear();

        for (int i = 0; i < m_RankingRewardList.Count; i++)
        {
            Destroy(m_RankingRewardList[i].gameObject);
        }
        m_RankingRewardList.Clear();

        m_CampainNameText.text = m_data.Name;

        // インフォメーションテキスト
        m_InfoText.text = m_data.Info;

        // Keyed by the solo map id as a string; the map's dungeonKind then keys the dungeon symbol
        // lookup.
        MasterMap.MasterMapData mapData = MasterBase<MasterMap, MasterMap.MasterMapData>.Get(m_data.MapIdSolo.ToString());

        // Dungeon Symbol MasterData
        MasterDungeonSymbol.MasterDungeonSymbolData dungeonSymbolData = MasterBase<MasterDungeonSymbol, MasterDungeonSymbol.MasterDungeonSymbolData>.Get(mapData.dungeonKind.ToString());

        // タイトル（キャンペーン名）
        m_TitleText.text = m_data.Title;

        // 開催日時情報
        m_OpenDateText.text = TextGetter.Get("BattleCampaign_Info_Duration")
             + string.Format(TextGetter.Get("BattleCampaign_Info_Duration_Format"), System.DateTime.Parse(m_data.StartTime).ToString("MM/dd HH:mm"), System.DateTime.Parse(m_data.EndTime).ToString("MM/dd HH:mm"));

        // ダンジョン情報
        m_DungeonNameText.text = TextGetter.Get("BattleCampaign_Info_Dungeon") + "日替わり";

        // バトル情報
        m_BattleKindText.text = TextGetter.Get("BattleCampaign_Info_BattleMode") + "勝抜きバトル";

        // キャンペーン詳細
        for (int i = 0; i < m_data.DescriptionList.Count; i++)
        {
            // The template is cloned and the clone activated, so the template itself can stay
            // hidden; parenting without world position lets it lay out under the root.
            InfoDescriptionGroup descriptionObj = Instantiate(m_Description);
            descriptionObj.gameObject.SetActive(true);
            descriptionObj.gameObject.transform.SetParent(m_DescriptionRoot, false);
            descriptionObj.Initialize(m_data.DescriptionList[i]);

            m_DescriptionList.Add(descriptionObj);
        }

        // クラス報酬
        if (m_data.ClassRewardList != null)
        {
            m_ClassRewardTitleText.text = "◆クラス報酬◆";
            m_ClassRewardRoot.gameObject.SetActive(true);
            for (int i = 0; i < m_data.ClassRewardList.Count; i++)
            {
                InfoRewardGroup rewardObj = Instantiate(m_ClassReward);
                rewardObj.gameObject.SetActive(true);
                rewardObj.gameObject.transform.SetParent(m_ClassRewardRoot, false);
                // Class rows use Initialize_BattleArena, while ranking rows use the plain
                // Initialize.
                rewardObj.Initialize_BattleArena(m_data.ClassRewardList[i]);

                m_ClassRewardList.Add(rewardObj);
            }
        }
        else
        {
            // A null list hides the whole section; an empty list keeps it visible with no rows.
            m_ClassRewardRoot.gameObject.SetActive(false);
        }

        // 順位報酬
        if (m_data.RankingRewardList != null)
        {
            m_RankingRewardTitleText.text = TextGetter.Get("BattleCampaign_Info_RankingReward");
            m_RankingRewardRoot.gameObject.SetActive(true);
            for (int i = 0; i < m_data.RankingRewardList.Count; i++)
            {
                InfoRewardGroup rewardObj = Instantiate(m_RankingReward);
                rewardObj.gameObject.SetActive(true);
                rewardObj.gameObject.transform.SetParent(m_RankingRewardRoot, false);
                rewardObj.Initialize(m_data.RankingRewardList[i]);

                m_RankingRewardList.Add(rewardObj);
            }
        }
        else
        {
            m_RankingRewardRoot.gameObject.SetActive(false);
        }
    }

    private IEnumerator CheckScrollEnable()
    {
        yield return null;

        // Waits one frame so layout can size the content, then turns vertical scrolling off when
        // the viewport is taller than the content.
        if (m_scrollRect.GetRectTransform().rect.height > m_scrollRect.content.GetRectTransform().rect.height)
        {
            m_scrollRect.vertical = false;
        }
        else
        {
            m_scrollRect.vertical = true;
        }

        yield break;
    }

    // 解像度変更通知
    private void ResolutionChange()
    {
        RectTransform rt = m_objInfoRoot.GetRectTransform();
        if (m_BaseWidth == 0 && m_BaseHeight == 0)
        {
            m_BaseWidth = rt.GetWidth();
            m_BaseHeight = rt.GetHeight();
        }

        RectTransform popupRect = this.GetRectTransform();

        // Example: a popup 665 wide gives a scale near 0.75, so a base width of 800 becomes a
        // sizeDelta near 1066 and is drawn about 800 wide; wider popups stay at scale 1.
        float localScale = popupRect.rect.size.x / CONST_DELTASIZE_X;
        if (localScale > 1.0f)
        {
            localScale = 1.0f;
        }
        rt.localScale = new Vector3(localScale, localScale, 1.0f);
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(m_BaseWidth / localScale, m_BaseHeight / localScale);
    }

    //　ダンジョンアイコンをセットする
    private void SetDungeonIcon(string dungeonIconName, string dungeonSymbolName, string dungeonAtlasName)
    {
        if (m_DungeonIconResource == null)
        {
            // Created once; its callback calls SetDungeonIcon again with the same names, which
            // reuses this resource to retry the atlas load.
            m_DungeonIconResource = new IconResource(eAssetType.DungeonAtlas, SingletonMonoBehaviour<TorokkoManager>.Instance, delegate ()
            {
                SetDungeonIcon(dungeonIconName, dungeonSymbolName, dungeonAtlasName);
            }, null, gameObject);
        }

        AlphaSplitAtlas atlas = m_DungeonIconResource.LoadAtlas(dungeonAtlasName);
        if (atlas == null)
        {
            // The icon stays hidden until a later call finds the atlas.
            m_DungeonIcon.gameObject.SetActive(false);
            return;
        }

        m_DungeonIcon.Atlas = atlas;
        m_DungeonIcon.SetSprite(dungeonIconName);
        m_DungeonIcon.gameObject.SetActive(true);
    }
}
