/*
 * Popup that lists draw rates. Pickup ids of zero are dropped, and each id left gets a row copied
 * from a template, showing the unit's name and an equal share of 100 percent; with no ids a "none"
 * panel replaces the table. Three count rows get fixed number triples that match the first-row
 * minimum, first-row maximum and total that the confirmation popup shows for x1, x5 and x10.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaEmissionRatePopup : BasePopupView {

	[Header("----- GachaEmissionRatePopup -----------------")]

	[SerializeField] private Text					m_GachaEmissionRateTitleText;
	[SerializeField] private Text					m_GachaDescriptionTitleText;
	[SerializeField] private Text					m_GachaDescriptionBodyText;
	[SerializeField] private Text					m_UnitAndRateTitleText;
	[SerializeField] private Text					m_UnitAndRateBodyUnitNameText;
	[SerializeField] private Text					m_UnitAndRateBodyFirstRateText;
	[SerializeField] private Text					m_UnitAndRateBodySecondRateText;
	[SerializeField] private Transform				m_UnitAndRateRoot;
	[SerializeField] private UnitEmissionRate		m_UnitRate;
	[SerializeField] private RectTransform			m_EndLine;
	[SerializeField] private Text					m_NoneText;
	[SerializeField] private GameObject				m_DefaultUnitAndRateRoot;
	[SerializeField] private GameObject				m_NoneUnitAndRateRoot;
	[SerializeField] private Text					m_CountAndRateTitleText;
	[SerializeField] private List<CountEmissionRateGroup> m_EmissionGroup;
	[SerializeField] private Text					m_OutputDescriptionText;


	/// <summary>
	/// Holds the rows made by the latest Initialize that had pickups; null before that.
	/// </summary>
	private List<UnitEmissionRate>	m_UnitEmissonList;



	public override void OnPreShow()
	{

	}

	public override void OnPostShow()
	{

	}

	public override void OnPreClose()
	{

	}

	public override void OnPostClose()
	{

	}

	public void Initialize( List<uint> _pickupList ) {
		this.m_GachaEmissionRateTitleText.text = TextGetter.Get( "Bar_EmissionRate_Title" );
		this.m_GachaDescriptionTitleText.text = TextGetter.Get( "Bar_EmissionRate_DescriptionTitle" );
		this.m_GachaDescriptionBodyText.text = TextGetter.Get( "Bar_EmissionRate_DescriptionBody" );
		this.m_UnitAndRateTitleText.text = TextGetter.Get( "Bar_EmissionRate_UnitAndRateTitle" );
		this.m_CountAndRateTitleText.text = TextGetter.Get( "Bar_EmissionRate_CountAndRateTitle" );
		this.m_OutputDescriptionText.text = TextGetter.Get( "Bar_EmissionRate_OutputDescription" );
		// Zero entries count as empty slots, so {0, 7, 0} becomes one pickup.
		var pickup = new List<uint>();
		for( int i = 0 ; i < _pickupList.Count ; i++ ) {
			if( _pickupList[ i ] != 0 ) {
				pickup.Add( _pickupList[ i ] );
			}
		}
		if( pickup.Count == 0 ) {
			this.m_NoneUnitAndRateRoot.SetActive( true );
			this.m_DefaultUnitAndRateRoot.SetActive( false );
			this.m_NoneText.text = TextGetter.Get( "Bar_EmissionRate_UnitAndRateNone" );
		}else{
			this.m_NoneUnitAndRateRoot.SetActive( false );
			this.m_DefaultUnitAndRateRoot.SetActive( true );
			this.m_UnitAndRateBodyUnitNameText.text = TextGetter.Get("Bar_EmissionRate_UnitAndRateBodyUnitTitle");
			this.m_UnitAndRateBodyFirstRateText.text = TextGetter.Get("Bar_EmissionRate_UnitAndRateBodyRate1Title");
			this.m_UnitAndRateBodySecondRateText.text = TextGetter.Get("Bar_EmissionRate_UnitAndRateBodyRate2Title");
			this.m_UnitEmissonList = new List<UnitEmissionRate>();
			for( int i = 0 ; i < pickup.Count ; i++ ) {
				// Each row is a copy of the m_UnitRate template, so it is activated explicitly
				// before Initialize.
				var emission = Instantiate( this.m_UnitRate );
				emission.transform.SetParent( this.m_UnitAndRateRoot );
				this.m_UnitEmissonList.Add( emission );
				MasterUnit.MasterUnitData m_CurrentGachaPickupData = MasterUnit.Get( pickup[ i ].ToString() );
				// The share splits 100 evenly: three pickups give 33.33… each. A single pickup
				// shows 100 in the first column and 0 in the second.
				var rate = 100f / pickup.Count;
				emission.gameObject.SetActive( true );
				emission.Initialize( m_CurrentGachaPickupData.name, rate, pickup.Count == 1 ? 0 : rate );
			}
			// Keeps the end line below the rows just added.
			this.m_EndLine.SetAsLastSibling();
		}
		// The serialized group list must hold at least three entries, or these indexes throw.
		this.m_EmissionGroup[ 0 ].Initialize( TextGetter.Get("Bar_EmissionRate_CountAndRateBody1GachaTitle"), 1, 2 ,5);
		this.m_EmissionGroup[ 1 ].Initialize( TextGetter.Get( "Bar_EmissionRate_CountAndRateBody5GachaTitle" ), 5 , 10, 25 );
		this.m_EmissionGroup[ 2 ].Initialize( TextGetter.Get( "Bar_EmissionRate_CountAndRateBody10GachaTitle" ), 10, 20, 50 );
	}
}
