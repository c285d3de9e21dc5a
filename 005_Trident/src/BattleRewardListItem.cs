/*
 * Shows one reward as a row in a ListView. UpdateItem shows the icon and the count text, or an
 * empty count when isDisplayCount is false. When no icon is available, OnNoItemIcon swaps the icon
 * for the reward's name. The IconResource is made in Awake with this component's load and no-icon
 * callbacks and is released in OnDestroy. The callback given to Initialize is called on each icon
 * load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// バトルの報酬リストアイテム.
/// </summary>
public class BattleRewardListItem : MonoBehaviour, ListView.IListItem {
    #region メンバー変数

    [SerializeField]
    /// <summary> 報酬アイコン</summary>
    private ItemIconComponent m_RewardIcon;
    [SerializeField]
    /// <summary>個数</summary>
    private Text m_CountText;

    [SerializeField]
    /// <summary>アイテム親</summary>
    private GameObject m_RootIcon = null;
    [SerializeField]
    /// <summary>報酬名</summary>
    private Text m_RewardNameText = null;
    [SerializeField]
    /// <summary>ネーム用ルート</summary>
    private GameObject m_RootRewardName = null;

    /// <summary>アイテムデータ</summary>
    private RewardData m_RewardData;

    /// <summary>リソース</summary>
    private IconResource m_IconResource = null;

    /// <summary>読み込んだ時</summary>
    private Action m_OnLoadedIcon = null;
    #endregion

    #region 処理

    void Awake() {
        // Made in Awake so it exists before any UpdateItem call. Its load callback goes to
        // OnLoadedIcon and its no-icon callback goes to OnNoItemIcon.
        this.m_IconResource = new IconResource(0xb, this, this.OnLoadedIcon, this.OnNoItemIcon, this.gameObject);
    }

    void OnDestroy() {
        if (this.m_IconResource != null) {
            this.m_IconResource.Release();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="onLoadedSprite">Loaded SpriteDelegate</param>
    public void Initialize(Action onLoadedSprite)
    {
        // May be left null; OnLoadedIcon checks for that before calling it.
        this.m_OnLoadedIcon = onLoadedSprite;
    }

    /// <summary>
    /// アイテムデータの更新.
    /// </summary>
    /// <param name="rewardData">アイテムデータ</param>
    /// <param name="isDisplayCount">ディスプレイカウントは表示しますか?</param>
    public void UpdateItem(RewardData rewardData, bool isDisplayCount = true)
    {
        this.m_RewardData = rewardData;
        this.m_RootIcon.SetActive(true);
        // Every update returns the row to the icon layout, so a row that an earlier OnNoItemIcon
        // switched to the name layout shows its icon again.
        this.m_RootRewardName.SetActive(false);

        if (isDisplayCount)
        {
            // The count is put into the localized format string taken from TextGetter.
            this.m_CountText.text = string.Format(TextGetter.Get("Battle_Result_Mission_Reward_Count"), rewardData.rewardCount);
        }
        else
        {
            this.m_CountText.text = string.Empty;
        }
        
        // OnNoItemIcon is passed as the fallback, so a reward without an icon shows its name
        // instead.
        m_RewardIcon.Initialize(m_RewardData, this.OnNoItemIcon);
    }

    /// <summary>
    /// アイコン読み込み時
    /// </summary>
    private void OnLoadedIcon()
    {
        if (this.m_OnLoadedIcon != null) {
            this.m_OnLoadedIcon();
        }
    }

    /// <summary>
    /// アイコン無し時
    /// </summary>
    private void OnNoItemIcon() {
        this.m_RootIcon.SetActive(false);
        this.m_RootRewardName.SetActive(true);
        // Reads m_RewardData, so it relies on UpdateItem having stored the reward before the
        // callback fires.
        this.m_RewardNameText.text = RewardData.GetRewardNameOnly(this.m_RewardData.rewardKind, this.m_RewardData.rewardId);
    }    
    #endregion
}
