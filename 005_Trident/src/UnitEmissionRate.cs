/*
 * Fills one row of a per-unit emission-rate table with the unit's name and two rates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitEmissionRate : MonoBehaviour
{
    #region Fields And Properties

    [Header("----- UnitEmissionRate -----------------")]

    [SerializeField]
	private Text m_UnitNameValue;
	[SerializeField]
	private Text m_FirstRateValue;
	[SerializeField]
	private Text m_SecondRateValue;

	#endregion

	#region Public Method

	/// <summary>
	/// Both rates go through the same localized format key and are passed to it unchanged.
	/// </summary>
	public void Initialize( string _name , float _first , float _second )
	{
		// 加工
		m_UnitNameValue.text = _name;
		m_FirstRateValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Format") , _first );
		m_SecondRateValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Format") , _second );
    }

	#endregion
}
