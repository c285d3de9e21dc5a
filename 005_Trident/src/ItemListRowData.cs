using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテムリストのデータ
/// </summary>
public class ItemListRowData
{
    /// <summary>
    /// セルのタイプ
    /// </summary>
    public enum eType
    {
        None,
        ItemList,
        Title,
    };

    /// <summary>
    /// リストのデータ
    /// </summary>
    public List<ItemListItemData> ItemList { get { return m_ListData; } }

    /// <summary>
    /// タイトルデータ
    /// </summary>
    public ItemListTitleData TitleData { get { return m_TitleData; } }

    /// <summary>
    /// セルのタイプ
    /// </summary>
    public eType Type { get { return m_Type; } }

    /// <summary>
    /// 文字の位置
    /// </summary>
    private TextAnchor m_Anchor = TextAnchor.UpperCenter;

    /// <summary>
    /// リストのデータ
    /// </summary>
    private readonly List<ItemListItemData> m_ListData;

    /// <summary>
    /// タイトルデータ
    /// </summary>
    private readonly ItemListTitleData m_TitleData;

    /// <summary>
    /// セルのタイプ
    /// </summary>
    private readonly eType m_Type;

    /// <summary>
    /// データ
    /// </summary>
    /// <param name="data"></param>
    public ItemListRowData(List<ItemListItemData> data)
    {
        m_ListData = data;
        m_Type = eType.ItemList;
    }

    /// <summary>
    /// データ
    /// </summary>
    /// <param name="data"></param>
    public ItemListRowData(ItemListTitleData data)
    {
        m_TitleData = data;
        m_Type = eType.Title;
    }

    /// <summary>
    /// リストにあるアバターのデータを数えます
    /// </summary>
    public uint GetAvatarCount()
    {
        // Title rows have no item list, so they count as zero.
        if (m_Type != eType.ItemList)
        {
            return 0;
        }

        uint count = 0;
        for (int i = 0, size = m_ListData.Count; i < size; ++i)
        {
            ItemListItemData itemListItemData = m_ListData[i];
            // Only character and vehicle avatars count; items, characters and padding are left
            // out.
            if (
                   itemListItemData.Kind == ItemListItemData.eKind.CharaAvatar
                || itemListItemData.Kind == ItemListItemData.eKind.TorokkoAvatar
            )
            {
                ++count;
            }
        }

        return count;
    }
}
