using UnityEngine;

/// <summary>
/// タイトルに渡すデータ
/// </summary>
public class ItemListTitleData
{
    /// <summary>
    /// スプライト名
    /// </summary>
    public string SpriteName { get; private set; }

    /// <summary>
    /// 表示テキスト
    /// </summary>
    public string Text { get; private set; }

    /// <summary>
    /// Both values are shown as given; the sprite name goes to the title icon.
    /// </summary>
    public ItemListTitleData(string spriteName, string text)
    {
        SpriteName = spriteName;
        Text = text;
    }
}
