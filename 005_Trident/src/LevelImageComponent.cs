/*
 * Shows a level number as one digit image per slot, taken from an atlas, and recolours the icon.
 * Initialize fills the digit slots starting from the ones digit and hides any slots it does not
 * use. SetIconDisableColor and SetIconDefaultColor tint the background, the level image, every
 * digit slot and the rental icon. SetRental swaps the background sprite and shows or hides the
 * rental marker object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUI;
using System.Collections.Generic;

public class LevelImageComponent : MonoBehaviour {
	protected static readonly Color	COLOR_DEFAULT		= new Color32(255,255,255,255);	// 白(通常)
	protected static readonly Color	 COLOR_RENTAL		= new Color32( 40,255,255,255); // 水色（レンタル時）
	protected static readonly Color	COLOR_DISABLE		= new Color32(128,128,128,255);	// 灰
	protected static readonly Color	COLOR_DISABLE_RENTAL= new Color32( 20,128,128,255);	// 灰（レンタル時）
	
	[SerializeField]
	private UnityUIAtlas			m_SourceAtlas;

	[SerializeField]
	private AlphaSplitImage			m_AlphaLevelBg;
	
	[SerializeField]
	private Image					m_LevelBg;
	[SerializeField]
	private Image					m_LevelImage;

	[SerializeField]
	private List<Image>				m_LevelNumList;

	[SerializeField]
	private string					m_ImageNameFormat;
	
	// レンタル用
	[SerializeField]
	private GameObject				m_RentalIconObj;
	[SerializeField]
	private Image					m_RentalIcon;
	
	
	//引数で渡されたものがレンタルならtrue.
	private bool					m_IsRental	= false;

	
	void OnDestroy(){
		
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_num"></param>
	public void Initialize( ushort _num ) {
		//レベルは2バイトなので最大で5桁
		int	num	= _num;
		int digitNum	= 0;
		// A do-while loop, so a level of 0 still fills slot 0 with the "0" image. Slot 0 holds the
		// ones digit: 305 puts "5", "0" and "3" into slots 0, 1 and 2. At least one slot must be
		// assigned.
		do {
			//一桁目を算出
			int	tmpNum	= num % 10;
			//スプライト作成
			string	name	= string.Format(m_ImageNameFormat,tmpNum);
			m_LevelNumList[digitNum].sprite	= m_SourceAtlas.GetSprite(name);
			//表示
			m_LevelNumList[digitNum].gameObject.SetActive(true);
			++digitNum;

			//次の桁のために99を10で割って９を求めたりとかする
			num	/= 10;
			// Digits beyond the last slot are dropped. With three slots, 12345 shows only 345.
			if( digitNum >= m_LevelNumList.Count ) {
				num	= 0;
			}
		} while( num != 0 );
		//レベルを表示しない場所を消す
		for( int i = digitNum; i < m_LevelNumList.Count; ++i ) {
			// Hides slots left over from an earlier, longer number when the object is reused.
			m_LevelNumList[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// アイコンの色を暗くする
	/// </summary>
	public void SetIconDisableColor() {
		//各イメージを暗く
		if( m_LevelBg != null ) {
			m_LevelBg.color	= COLOR_DISABLE;
		}
		if( m_LevelImage != null ) {
			m_LevelImage.color	= COLOR_DISABLE;
		}
		// Hidden digit slots are tinted too, so a later Initialize shows them already in the
		// current colour.
		for( int i = 0; i < m_LevelNumList.Count; ++i ) {
			m_LevelNumList[i].color	= COLOR_DISABLE;
		}
		if( m_RentalIcon != null ) {
			m_RentalIcon.color	= COLOR_DISABLE;
		}
	}

	/// <summary>
	/// アイコンの色を明るくする
	/// </summary>
	public void SetIconDefaultColor() {
		//各イメージを明るく
		if( m_LevelBg != null ) {
			m_LevelBg.color	= COLOR_DEFAULT;
		}
		if( m_LevelImage != null ) {
			m_LevelImage.color	= COLOR_DEFAULT;
		}
		for( int i = 0; i < m_LevelNumList.Count; ++i ) {
			m_LevelNumList[i].color	= COLOR_DEFAULT;
		}
		if( m_RentalIcon != null ) {
			m_RentalIcon.color	= COLOR_DEFAULT;
		}
	}

	#region レンタル表示調整関数

	/// <summary>
	/// アイコンの色をレンタル用にする
	/// </summary>
	/// <param name="_isRental"></param>
	public void SetRental( bool _isRental ) {
		m_IsRental	= _isRental;

		if(m_AlphaLevelBg!=null)
		{
			// The background sprite is chosen by name on the alpha-split image; the rental state
			// picks the "_rental" variant.
			m_AlphaLevelBg.SetSprite(m_IsRental ? "levelBG_rental" : "levelBG", false);
		}

		if( m_RentalIconObj != null ) {
			m_RentalIconObj.SetActive(m_IsRental ? true : false);
		}
	}
	#endregion
}
