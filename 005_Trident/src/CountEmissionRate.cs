/*
 * Fills one row of an emission-rate table with two counts, their sum and a rate, each formatted
 * through a localized format string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountEmissionRate : MonoBehaviour
{
    [Header("----- CountEmissionRate -----------------")]
	
    [SerializeField]
	private Text m_FirstCountValue;
    [SerializeField]
	private Text m_SecondCountValue;
    [SerializeField]
	private Text m_TotalCountValue;
    [SerializeField]
	private Text m_OutputRateValue;

	/// <summary>
	/// The total is computed here as _first + _second, so inputs of 3 and 7 make the third label
	/// show 10. The rate is passed to the format unchanged.
	/// </summary>
	public void Initialize( int _first , int _second , float _rate )
	{
		// 加工
		m_FirstCountValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Count") , _first );
		m_SecondCountValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Count") , _second );
		m_TotalCountValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Count") , _first + _second );
		m_OutputRateValue.text = string.Format( TextGetter.Get("Bar_EmissionRate_Format") , _rate );
	}
}
