/*
 * Holds a sprite array and serves lookups by sprite name through a dictionary built lazily on the
 * first GetSprite. SetSprites replaces the array and drops the dictionary, so the next lookup
 * rebuilds it. Contains scans the array directly instead of using the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityUI;


/// <summary>
/// Unity標準のUIをAtlasとして扱えるようにする(主に画像を横に連結して一括テクスチャとして使えるようにさせる)
/// </summary>
public class UnityUIAtlas : MonoBehaviour,IAtlas
{
    [SerializeField]
    private Sprite[] m_Sprites;

    private Dictionary<string, Sprite> m_SpriteTable;

    /// <summary>
    /// テクスチャセットアップ
    /// </summary>
    public void SetSprites(Sprite[] sprites)
    {
        m_Sprites = sprites;
        m_SpriteTable = null;
    }

    /// <summary>
    /// 指定した名前のスプライトを返却
    /// </summary>
    public Sprite GetSprite(string spriteName)
    {
        if (m_SpriteTable == null)
        {
            m_SpriteTable = new Dictionary<string, Sprite>();

            for (int i = 0; i < m_Sprites.Length; i++)
            {
                if (m_Sprites[i] != null)
                {
                    // Null entries are skipped. When two sprites share a name, the later one in
                    // the array wins.
                    m_SpriteTable[m_Sprites[i].name] = m_Sprites[i];
                }
            }
        }

        Sprite sprite;
        if (!m_SpriteTable.TryGetValue(spriteName, out sprite))
        {
            return null;
        }

        return sprite;
    }

    /// <summary>
    /// Spriteを全て取得
    /// </summary>
    public Sprite[] GetAll()
    {
        // Returns the held array itself, not a copy.
        return m_Sprites;
    }

    /// <summary>
    /// この名前のスプライトが含まれているか
    /// </summary>
    public bool Contains(string spriteName)
    {
        if (m_Sprites == null || m_Sprites.Length == 0)
        {
            return false;
        }

        return System.Array.Exists(m_Sprites, s => s != null && s.name == spriteName);
    }
}
