/*
 * UI graphic whose text is made of atlas sprites: each character is formatted into a sprite name
 * with m_SpriteNameFormat and looked up in the atlas. It reports its own size to the layout
 * system, with width as the glyph widths plus spacing and height as the tallest glyph. Setting
 * text marks vertices dirty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// 画像フォントで描く文字列. 1文字ずつアトラスのスプライト(名前は書式に文字を入れたもの)を並べる
/// </summary>
public class GraphicFontText : MaskableGraphic, ILayoutElement
{
	[SerializeField]
	private string m_Text = string.Empty;

	[SerializeField]
	private AlphaSplitAtlas m_Atlas = null;

	/// <summary>
	/// 文字からスプライト名を作る書式
	/// </summary>
	[SerializeField]
	private string m_SpriteNameFormat = "{0}";

	/// <summary>
	/// 文字間
	/// </summary>
	[SerializeField]
	private float m_Spacing = 0f;

	public string text
	{
		get { return m_Text; }
		set
		{
			// Null becomes empty, so the layout loops never see a null string.
			m_Text = value ?? string.Empty;
			SetVerticesDirty();
		}
	}

	public void CalculateLayoutInputHorizontal() { }
	public void CalculateLayoutInputVertical() { }

	public float minWidth { get { return 0f; } }

	/// <summary>
	/// 各文字のスプライト幅と文字間の合計
	/// </summary>
	public float preferredWidth
	{
		get
		{
			float width = 0f;
			for (int i = 0; i < m_Text.Length; i++)
			{
				Sprite sprite = GetGlyph(m_Text[i]);
				if (sprite != null)
				{
					width += sprite.rect.width;
				}
				// Spacing goes only between characters: three glyphs 20 wide with spacing 2 give
				// 20*3 + 2*2 = 64. A character with no sprite adds no width but still adds
				// spacing.
				if (i > 0)
				{
					width += m_Spacing;
				}
			}
			return width;
		}
	}

	public float flexibleWidth { get { return -1f; } }

	public float minHeight { get { return 0f; } }

	/// <summary>
	/// 一番高い文字のスプライトの高さ
	/// </summary>
	public float preferredHeight
	{
		get
		{
			float height = 0f;
			foreach (char c in m_Text)
			{
				Sprite sprite = GetGlyph(c);
				if (sprite != null && sprite.rect.height > height)
				{
					height = sprite.rect.height;
				}
			}
			return height;
		}
	}

	public float flexibleHeight { get { return -1f; } }

	public int layoutPriority { get { return 0; } }

	private Sprite GetGlyph(char c)
	{
		if (m_Atlas == null)
		{
			return null;
		}
		return m_Atlas.GetSprite(string.Format(m_SpriteNameFormat, c));
	}
}
