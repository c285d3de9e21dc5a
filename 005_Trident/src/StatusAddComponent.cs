/*
 * Shows a signed stat bonus as localised sign text plus the absolute value. A value of zero hides
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusAddComponent : MonoBehaviour{
	[SerializeField]
	private Text	m_PlusText;
	[SerializeField]
	private Text	m_ValueText;

	//===============================================
	//	初期化関連
	//===============================================

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( int _value ){
		// Stays empty for zero, so a hidden display is left with no sign.
		string	plusStr	= string.Empty;
		if( _value == 0 ){
			//非表示
			gameObject.SetActive(false);
		}else{
			if(_value<0){
				//マイナス
				plusStr	= TextGetter.Get("Common_Minus");
			}else if(_value>0){
				//プラス
				plusStr	= TextGetter.Get("Common_Plus");
			}
			//表示
			gameObject.SetActive(true);
		}
		m_PlusText.text	= plusStr;
		// The sign is shown in its own text, so the number is written without one: -7 gives the
		// minus text and "7".
		m_ValueText.text	= Mathf.Abs(_value).ToString();
	}
}
