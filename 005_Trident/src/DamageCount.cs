/*
 * Shows a damage number as one sprite per digit, or a miss marker instead. SetSpriteNameFormat
 * must run first, because it fills the digit-to-sprite table that SetDamage reads. SetDamage
 * right-aligns the digits into the trailing sprite slots and centres them on x=0. It copies each
 * digit onto an outline renderer when one exists for that slot, then hides the unused leading
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;


public class DamageCount : MonoBehaviour, IBattleDamage {
	public const string CONST_NUM_ATTACK_SPRITE_NAME = "EF_number_R{0}";
	public const string CONST_NUM_SHIELD_SPRITE_NAME = "EF_number_B{0}";
	public const string CONST_NUM_HEAL_SPRITE_NAME = "EF_number_G{0}";
	public const string CONST_NUM_REGENE_SPRITE_NAME = "font_num_{0}";

	private const string CONST_RESOURCES_PATH = "Battle/DamageCount";

	[SerializeField]
	private UnityUIAtlas					m_Atlas;
	[SerializeField]
	private SpriteRenderer[]				m_Sprites;
	[SerializeField]
	private SpriteRenderer[]				m_Outlines;
	[SerializeField]
	private GameObject						m_DamageObject;
	[SerializeField]
	private GameObject						m_MissObject;

	private string mSpriteNameFormat;
	private Dictionary<int, Sprite> mNumSpriteDict = new Dictionary<int, Sprite>();


	public void SetSpriteNameFormat(string spriteNameFormat)
	{
		mSpriteNameFormat = spriteNameFormat;
		// Clearing first lets the format be switched later, because Dictionary.Add throws on keys
		// 0 to 9 that are already present.
		mNumSpriteDict.Clear();
		for( int i = 0; i < 10; i++ )
		{
			mNumSpriteDict.Add( i, m_Atlas.GetSprite( string.Format(mSpriteNameFormat, i ) ) );
		}
	}

	public void SetDamage(int damage) {
		if (m_DamageObject != null) {
			m_DamageObject.SetActive(true);
			m_MissObject.SetActive(false);
		}

		string damageText = damage.ToString();

		float offsetX = 0f;
		// Centres the number on x=0 with a step of 0.386 per digit: for "123" the start is -0.386,
		// so the digits sit at -0.386, 0 and 0.386.
		switch (damageText.Length)
		{
		case 1:
			offsetX = 0f;
			break;
		case 2:
			offsetX = -0.193f;
			break;
		case 3:
			offsetX = -0.386f;
			break;
		case 4:
			offsetX = -0.579f;
			break;
		}

		for (int i = 0; i < damageText.Length; i++)
		{
			// Digits fill the last slots: with 5 slots, "42" uses slots 3 and 4.
			int index = m_Sprites.Length - damageText.Length + i;

			SpriteRenderer sprite = m_Sprites[index];

			int digit = int.Parse(damageText[i].ToString());
			sprite.sprite = mNumSpriteDict[digit];
			sprite.transform.SetPosX(offsetX);

			offsetX += 0.386f;

			// Outlines are matched by the same slot index, so a slot gets an outline only when it
			// lies within m_Outlines.
			if (index < m_Outlines.Length) {
				SpriteRenderer outline = m_Outlines[index];
				outline.sprite = mNumSpriteDict[digit];
			}
		}

		// Hides the leading slots the number does not use and activates the used slots.
		for (int i = 0; i < m_Sprites.Length; i++)
		{
			m_Sprites[i].gameObject.SetActive(i >= m_Sprites.Length - damageText.Length);
		}
	}

	public void SetMiss() {
		// Swaps to the miss marker only when a damage object is assigned, and leaves the digit
		// sprites unchanged.
		if (m_DamageObject != null) {
			m_DamageObject.SetActive(false);
			m_MissObject.SetActive(true);
		}
	}
}
