/*
 * Displays one ItemListItemData as a single cell. UpdateData stores the data, switches the item,
 * character avatar and vehicle avatar roots by kind, and applies the selected and new flags. It
 * then fills the icon for that kind. SetSelect, SetEquip and SetNew write their flag back into the
 * shared data object and then recompute the background through UpdateBg. Because of this, the
 * state lives in the data rather than in the cell, and it reappears when a reused cell shows that
 * data again. OnClick is wired from the Unity UI and forwards this cell to the callback set by
 * Initialize.
 */
using System;
using UnityEngine;

/// <summary>
/// 一つのアイテムの表示用コンポーネント
/// </summary>
public class ItemListRowItem : MonoBehaviour
{
    #region 変数

    /// <summary>
    /// トロッコアバター専用
    /// </summary>
    [SerializeField]
    private GameObject m_RootVehicleAvatar;

    /// <summary>
    /// キャラアバター専用
    /// </summary>
    [SerializeField]
    private GameObject m_RootCharaAvatar;

    /// <summary>
    /// アイテム用
    /// </summary>
    [SerializeField]
    private GameObject m_RootItem;

    /// <summary>
    /// 装備表示
    /// </summary>
    [SerializeField]
    private GameObject m_EquipText;

    /// <summary>
    /// 新規獲得表示
    /// </summary>
    [SerializeField]
    private GameObject m_NewText;

    /// <summary>
    /// 装備用背景
    /// </summary>
    [SerializeField]
    private GameObject m_EquipBg;

    /// <summary>
    /// 空白行
    /// </summary>
    [SerializeField]
    private GameObject m_NoItemRoot;

    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private GameObject m_Background;

    /// <summary>
    /// 売り切れメッセージ
    /// </summary>
    [SerializeField]
    private GameObject m_RootSoldOut;

    /// <summary>
    /// 報酬物アイテム画像表示用
    /// </summary>
    [SerializeField]
    private ItemIconComponent m_ItemIconComponent;

    [SerializeField]
    private GameObject m_SelectObject;
    [SerializeField]
    private TorokkoButton m_IconButton;

    /// <summary>
    /// トロッコアバター画像
    /// </summary>
    [SerializeField]
    private ItemIconComponent m_VehicleIconComponent;

    /// <summary>
    /// キャラアバター用
    /// </summary>
    [SerializeField]
    private ItemIconComponent m_UnitAvatarIconComponent;

    /// <summary>
    /// データ
    /// </summary>
    private ItemListItemData m_ItemData;

    /// <summary>
    /// システム側のリソース読み込み
    /// </summary>
    private IconResource m_IconResource;

    /// <summary>
    /// コールバック
    /// </summary>
    private Action<ItemListRowItem> m_OnClickCallback;

    #endregion 変数

    #region プロパティ

    /// <summary>
    /// The same object as m_ItemData. The setters below change it, so the list's owner sees those
    /// changes.
    /// </summary>
    public ItemListItemData Data { get { return m_ItemData; } }

    #endregion プロパティ

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="onClick"></param>
    public void Initialize(Action<ItemListRowItem> onClick)
    {
        m_OnClickCallback = onClick;
    }

    /// <summary>
    /// Itemの表示変えます
    /// </summary>
    /// <param name="data"></param>
    public void UpdateData(ItemListItemData data)
    {
        m_ItemData = data;

        // m_ItemData must be assigned first, because every call below reads through Data.
        SetActiveForKind(m_ItemData.Kind);
        // The stored flag is written back unchanged, but the call also refreshes the background
        // and button state.
        SetSelect(m_ItemData.IsSelected);
        SetNew(data.IsNew);

        switch (m_ItemData.Kind)
        {
            // アイテム
            case ItemListItemData.eKind.Item:
                SetItem();
                break;

            // 車アイコン
            case ItemListItemData.eKind.TorokkoAvatar:
                SetVehicleAvatar();
                break;

            // キャラアバター
            case ItemListItemData.eKind.CharaAvatar:
                SetCharaAvatar();
                break;

            // 空データ
            case ItemListItemData.eKind.Padding:
                // Padding and NotDisplay only hide the equip markers. Chara has no case here, so
                // it gets no icon, and SetActiveForKind hides all three content roots for it.
                SetEquipOff();
                break;

            // ノーディスプレイデータ
            case ItemListItemData.eKind.NotDisplay:
                SetEquipOff();
                break;
        }
    }

    /// <summary>
    /// キャラアバターの設定
    /// </summary>
    private void SetCharaAvatar()
    {
        SetEquip(Data.IsEquip);
        // The icon is built from CastedRewardData, which SetData prepared, rather than from the
        // raw avatar data.
        m_UnitAvatarIconComponent.Initialize(Data.CastedRewardData, () => { }, false, null);
    }

    /// <summary>
    /// アイテムの設定
    /// </summary>
    private void SetItem()
    {
        // Items never show the equip state.
        SetEquipOff();
        m_ItemIconComponent.Initialize(m_ItemData.ItemData, () => { }, false, null);
    }

    /// <summary>
    /// トロッコアバターの設定
    /// </summary>
    private void SetVehicleAvatar()
    {
        SetEquip(Data.IsEquip);
        m_VehicleIconComponent.Initialize(Data.CastedRewardData, () => { }, false, null);
    }

    /// <summary>
    /// 選択するかしないかの設定
    /// </summary>
    public void SetSelect(bool isSelected)
    {
        Data.SetSelect(isSelected);

        UpdateBg();
    }

    private void UpdateBg()
    {
        // The button is enabled only for a real entry that is neither sold out nor selected. For
        // example, a sold-out item or a selected avatar cannot be pressed.
        m_IconButton.enabled = Data.Kind != ItemListItemData.eKind.NotDisplay
            && Data.Kind != ItemListItemData.eKind.Padding
            && !Data.SoldOut
            && !Data.IsSelected;

        // The sold-out root may be left unassigned, so it is only toggled when present.
        if (m_RootSoldOut != null)
        {
            m_RootSoldOut.SetActive(Data.SoldOut);
        }

        // The background takes the first state that holds: selected, then equipped, then padding,
        // then normal. For example, an entry that is both selected and equipped shows only the
        // selection object, with no equip background.
        if (Data.IsSelected)
        {
            m_SelectObject.SetActive(true);
            m_NoItemRoot.SetActive(false);
            m_EquipBg.SetActive(false);
            m_Background.SetActive(false);
        }
        else
        {
            m_SelectObject.SetActive(false);

            if (Data.IsEquip)
            {
                m_EquipBg.SetActive(true);
                m_Background.SetActive(true);
                m_NoItemRoot.SetActive(false);
            }
            else
            {
                m_EquipBg.SetActive(false);

                if (Data.Kind == ItemListItemData.eKind.Padding)
                {
                    m_Background.SetActive(false);
                    m_NoItemRoot.SetActive(true);
                }
                else
                {
                    m_NoItemRoot.SetActive(false);
                    // A NotDisplay entry gets neither a background nor the empty marker, so its
                    // slot shows blank.
                    m_Background.SetActive(Data.Kind != ItemListItemData.eKind.NotDisplay);
                }
            }
        }
    }

    /// <summary>
    /// 装備状態の設定
    /// </summary>
    /// <param name="isEquip"></param>
    public void SetEquip(bool isEquip)
    {
        Data.SetEquip(isEquip);

        // The equip text follows the argument even when UpdateBg hides the equip background
        // because the entry is selected.
        m_EquipText.SetActive(isEquip);

        UpdateBg();
    }

    /// <summary>
    /// 新規獲得状態の設定
    /// </summary>
    /// <param name="isNew"></param>
    public void SetNew(bool isNew)
    {
        Data.SetNew(isNew);

        m_NewText.SetActive(isNew);

        UpdateBg();
    }

    /// <summary>
    /// 未使用表示
    /// </summary>
    private void SetEquipOff()
    {
        m_EquipText.SetActive(false);
        m_EquipBg.SetActive(false);
    }

    /// <summary>
    /// 表示物の種類によるオブジェクトのオンオフ
    /// </summary>
    /// <param name="kind"></param>
    private void SetActiveForKind(ItemListItemData.eKind kind)
    {
        m_RootItem.SetActive(kind == ItemListItemData.eKind.Item);
        m_RootCharaAvatar.SetActive(kind == ItemListItemData.eKind.CharaAvatar);
        m_RootVehicleAvatar.SetActive(kind == ItemListItemData.eKind.TorokkoAvatar);
        m_NoItemRoot.SetActive(kind == ItemListItemData.eKind.Padding);
        // UpdateBg runs last and may override the NoItemRoot state set just above it.
        UpdateBg();
    }

    /// <summary>
    /// クリック時処理
    /// UnityのUI設定から呼び出し用
    /// </summary>
    public void OnClick()
    {
        // Clicks are ignored until both the data and the callback have been set.
        if (m_ItemData == null || m_OnClickCallback == null)
        {
            return;
        }

        m_OnClickCallback(this);
    }

    #endregion メソッド
}
