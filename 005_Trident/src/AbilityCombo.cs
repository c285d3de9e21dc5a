/*
 * Shows a number as digit sprites from an atlas, right-aligned across a fixed row of
 * SpriteRenderers. SetSpriteNameFormat must run first to cache the sprites for digits 0 to 9.
 * SetCombo then assigns one sprite per digit and hides the unused leading slots.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 必殺スキルの発動回数を表示
/// </summary>
public class AbilityCombo : MonoBehaviour
{
    public const string CONST_NUM_SPRITE_NAME = "EF_number_R{0}";

    [SerializeField]
    private UnityUIAtlas m_Atlas;
    [SerializeField]
    private SpriteRenderer[] m_Sprites;

    private Dictionary<int, Sprite> mNumSpriteDict = new Dictionary<int, Sprite>();

    /// <summary>
    /// 数字のスプライトを取得して保持
    /// </summary>
    public void SetSpriteNameFormat()
    {
        mNumSpriteDict.Clear();

        for (int i = 0; i < 10; i++)
        {
            mNumSpriteDict.Add(i, m_Atlas.GetSprite(string.Format(CONST_NUM_SPRITE_NAME, i)));
        }
    }

    /// <summary>
    /// 発動回数を設定
    /// </summary>
    /// <param name="combo"></param>
    public void SetCombo(int combo)
    {
        string comboNumbers = combo.ToString();

        for (int i = 0; i < comboNumbers.Length; i++)
        {
            // Right-aligns the digits: with 4 slots and combo 42, '4' goes to slot 2 and '2' to
            // slot 3. The combo must be non-negative and have no more digits than there are slots.
            int index = m_Sprites.Length - comboNumbers.Length + i;
            SpriteRenderer sprite = m_Sprites[index];

            int number = int.Parse(comboNumbers[i].ToString());
            sprite.sprite = mNumSpriteDict[number];
            sprite.gameObject.SetActive(true);
        }

        for (int i = 0; i < m_Sprites.Length - comboNumbers.Length; i++)
        {
            // Leading slots are hidden; the digit loop above reactivates any slot it fills.
            m_Sprites[i].gameObject.SetActive(false);
        }
    }
}
