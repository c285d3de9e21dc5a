/*
 * Puts signed attribute values into UI Text slots, four serialized Text fields (火, 水, 木, 光).
 * SetValueText picks one of two localized formats from the value.
 */
using UnityEngine;
using UnityEngine.UI;
using static MasterDungeonSymbol;

public class AttributeValueText : MonoBehaviour
{
	/// <summary>
	/// 属性値テキスト:火___
	/// </summary>
	[SerializeField]
	private Text	m_Attribute1Text;

	/// <summary>
	/// 属性値テキスト:水___
	/// </summary>
	[SerializeField]
	private Text	m_Attribute2Text;
	
	/// <summary>
	/// 属性値テキスト:木___
	/// </summary>
	[SerializeField]
	private Text	m_Attribute3Text;
	
	/// <summary>
	/// 属性値テキスト:光___
	/// </summary>
	[SerializeField]
	private Text	m_Attribute4Text;


	/// <summary>
	/// 属性値設定
	/// </summary>
	public void SetValue( MasterDungeonSymbolData data )
	{
		
	}

	private void SetValueText(Text textObj , sbyte attr)
	{
		// Only exactly zero gets the zero format. Any other value, negative ones included, goes
		// through the plus format with the number as argument {0}.
		if(attr == 0)
		{
			textObj.text = TextGetter.Get("Dungeon_Detail_Attribute_Text_Format_Zero");
		}
		else
		{
			textObj.text = string.Format(TextGetter.Get("Dungeon_Detail_Attribute_Text_Format_Plus"), attr);
		}
	}
}
