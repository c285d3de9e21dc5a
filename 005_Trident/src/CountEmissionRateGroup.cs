/*
 * Builds the emission-rate table for one case by cloning a template row once for each first-count
 * value from _min to _max and parenting every clone under this object. Each row gets an equal
 * share of 100, and its second count is whatever remains of _total.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountEmissionRateGroup : MonoBehaviour
{
	#region Fields and Properties

	[Header("----- CountEmissionRateGroup -----------------")]

	[SerializeField]
	private Text m_RateGachaCaseTitleText;
	[SerializeField]
	private Text m_FirstCountTitleText;
	[SerializeField]
	private Text m_SecondCountTitleText;
	[SerializeField]
	private Text m_TotalCountTitleText;
	[SerializeField]
	private Text m_OutputRateTitleText; //排出率

	[SerializeField]
	private CountEmissionRate m_CountEmissionRate;

	[SerializeField]
	private RectTransform m_EndLine;

	#endregion // Fields and Properties


	#region Public Method

	/// <summary>
	/// The row count includes both ends. With _min 2 and _max 5 there are 4 rows, each with a rate
	/// of 100 / 4 = 25.
	/// </summary>
	public void Initialize( string _title , int _min , int _max , int _total )
	{
		// パネルタイトル
		m_RateGachaCaseTitleText.text = _title;
		// テキストをローカライズ
		m_FirstCountTitleText.text = TextGetter.Get("Bar_EmissionRate_CountAndRateBodyFirstCountTitle");
		m_SecondCountTitleText.text = TextGetter.Get("Bar_EmissionRate_CountAndRateBodySecondCountTitle");
		m_TotalCountTitleText.text = TextGetter.Get("Bar_EmissionRate_CountAndRateBodyTotalCountTitle");
		m_OutputRateTitleText.text = TextGetter.Get("Bar_EmissionRate_CountAndRateBodyOutputRateTitle");
		// 生成個数
		int consine = _max - _min + 1;
		// 排出率
		float rate = 100.0f / consine;
		// パネルタイトル
		m_RateGachaCaseTitleText.text = _title;
		// パネル生成
		for( int i = 0; i <= _max - _min; ++i )
		{
			CountEmissionRate countEmissionRateInstance = Instantiate( m_CountEmissionRate );
			countEmissionRateInstance.transform.SetParent( gameObject.transform );
			countEmissionRateInstance.gameObject.SetActive(true);
			// With _total 10 and a first count of 3, the row shows 3, 7 and a total of 10.
			int first = _min + i;
			countEmissionRateInstance.Initialize( first , _total - first , rate );
		}
		// 最後のパネルは罫線なし
		m_EndLine.SetAsLastSibling();
	}

	#endregion // Public Method
}
