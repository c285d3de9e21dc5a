/*
 * Writes a heal or regeneration amount as plain text into a UI Text field.
 */
using UnityEngine;
using UnityEngine.UI;


public class HealRegeneCount : MonoBehaviour, IBattleDamage
{
	[SerializeField]
	private Text	m_CountText	= null;

	public void SetDamage(int damage) {
		string text = damage.ToString();

		m_CountText.text = text;
	}
}
