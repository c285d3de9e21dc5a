/*
 * Displays one reward either as an item icon with a count text or, once the icon component invokes
 * NewNoIconImage, as a name-only layout. Initialize stores the reward and resets to the icon
 * layout. It creates the icon resource the first time only, then hands the reward to the icon
 * component. OnLoadedIcon forwards the icon resource's load completion to the caller's callback,
 * and OnDestroy releases the resource.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬情報テンプレートクラス.
/// </summary>
public class InfoRewardItem : MonoBehaviour
{
    // ----- コンポーネント ------------
    [Header("----- InfoRewardItem -----------------")]
    [SerializeField]
    private ItemIconComponent m_IconComponent;  // アイテムアイコンのUIコンポーネント
    [SerializeField]
    private GameObject m_RootItem;              // アイテム報酬のRootオブジェクト
    [SerializeField]
    private GameObject m_RootNoItemImage;       // アイコン画像無し報酬のRootオブジェクト
    [SerializeField]
    private Text m_RewardNameText;              // アイコン画像無し報酬の名前TEXT
    [SerializeField]
    private Text m_RewardCountText;             // アイコン画像無し報酬の数量TEXT

    // ---------------------------------

    private IconResource m_IconResource = null;     // リソース

    private Action m_OnLoadedIcon = null;           // アイコン読み込み完了コールバック

    private NewRewardData m_RewardData;     // 報酬データ

    /// <summary>
    /// 報酬データ.
    /// </summary>
    public NewRewardData Data { get { return m_RewardData; } }

    /// <summary>
    /// RectTransformキャッシュ.
    /// </summary>
    public RectTransform CachedTransform { get; private set; }

    /// <summary>
    /// 起動処理.
    /// </summary>
    private void Awake()
    {
        // Initialize also fills this when it is still null, so whichever of Awake and Initialize
        // runs first sets it and the other keeps that value.
        if (CachedTransform == null)
        {
            CachedTransform = this.GetRectTransform();
        }
    }

    /// <summary>
    /// 破棄時処理.
    /// </summary>
    private void OnDestroy()
    {
        if (m_IconResource != null)
        {
            // アイコンのリソース解放
            m_IconResource.Release();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="rewardData"> 報酬データ </param>
    /// <param name="onLoadedIcon"> アイコン読み込み完了コールバック </param>
    /// <param name="isDisplayCount"> 報酬数量表示有無 </param>
    public void Initialize(NewRewardData rewardData, Action onLoadedIcon = null, bool isDisplayCount = true)
    {
        m_RewardData = rewardData;
        m_OnLoadedIcon = onLoadedIcon;  // コールバック登録

        // 基本表示を有効化
        m_RootItem.SetActive(true); 
        // The icon layout is restored on every call, because NewNoIconImage may have switched to
        // the name-only layout for an earlier reward.
        m_RootNoItemImage.SetActive(false);

        // The resource is created only once per object, so reinitializing with another reward
        // reuses it; its load completion goes to OnLoadedIcon.
        if (m_IconResource == null)
        {
            // アイコン生成
            m_IconResource = new IconResource(11u, this, OnLoadedIcon, this.gameObject);
        }

        // 報酬情報適応
        if (m_RewardData != null)
        {
            if (isDisplayCount == true)
            {
                // The count is inserted into a localized format string; passing false for
                // isDisplayCount leaves the text empty.
                m_RewardCountText.text = string.Format(TextGetter.Get("Battle_Result_Mission_Reward_Count"), m_RewardData.RewardCount);
            }
            else
            {
                m_RewardCountText.text = string.Empty;
            }

            // アイテムのアイコンコンポーネントにデータ付与
            m_IconComponent.Initialize(m_RewardData, NewNoIconImage);
        }
        else
        {
            // With no reward data, the count is cleared and the icon component is not initialized.
            m_RewardCountText.text = string.Empty;
        }

        if (this.CachedTransform == null)
        {
            CachedTransform = this.GetRectTransform();
        }
    }

    /// <summary>
    /// 画像無し報酬の表示を開始
    /// </summary>
    private void NewNoIconImage()
    {
        m_RootItem.SetActive(false);
        m_RootNoItemImage.SetActive(true);

        // 報酬情報適応
        if (m_RewardData != null)
        {
            // Only the reward's name is shown, looked up from its kind and id.
            m_RewardNameText.text = NewRewardData.GetRewardNameOnly(m_RewardData.RewardKind, m_RewardData.RewardId);
        }
        else
        {
            // Clears the name when there is no reward data.
            m_RewardNameText.text = string.Empty;
        }
    }

    /// <summary>
    /// アイコン読み込み完了コールバック.
    /// </summary>
    void OnLoadedIcon()
    {
        // The caller's callback is optional; when none was given, the load completion is ignored.
        if (m_OnLoadedIcon != null)
        {
            // 読み込み完了コールバック
            m_OnLoadedIcon();
        }
    }
}
