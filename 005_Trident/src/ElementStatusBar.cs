/*
 * Draws an element gauge split into five layout segments. Segment 0 holds the unfilled remainder
 * up to 100, and segments 1 to 4 hold fire, water, wind and earth. SetValue stores a base set of
 * values and two further sets, then redraws. Each element's width is the sum of its three stored
 * values. Segments start hidden and only those with a positive value are shown, so a zero element
 * takes no space.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ElementStatusBar : MonoBehaviour
{
	///// ステータス名.
	[SerializeField]
	private Text m_StatusName = null;

	///// ステータスバー本体
	[SerializeField]
	private Image m_StatusBar = null;
	/// 数値
	[SerializeField]
	private Text m_ValueText = null;

	/// <summary>
	/// Segments sized by flexibleWidth, so their widths are relative to each other inside the
	/// layout.
	/// </summary>
	[SerializeField]
	private LayoutElement[] element = new LayoutElement[5];

	//エレメント0～エレメント4 
	private int[] param = new int[5];
	//その他エレメント1 
	private int[] e1param = new int[5];
	//その他エレメント2 
	private int[] e2param = new int[5];

	public void SetValue(int _fire, int _water, int _wind, int _earth
		, int _e1Fire, int _e1Water, int _e1Wind, int _e1Earth
		, int _e2Fire, int _e2Water, int _e2Wind, int _e2Earth)
	{
		// Hides every segment first; SetElementData only turns on the ones with a positive value.
		element[0].gameObject.SetActive(false);
		element[1].gameObject.SetActive(false);
		element[2].gameObject.SetActive(false);
		element[3].gameObject.SetActive(false);
		element[4].gameObject.SetActive(false);

		param[(int)TorokkoConst.eElementType.Fire] = _fire;
		param[(int)TorokkoConst.eElementType.Water] = _water;
		param[(int)TorokkoConst.eElementType.Wind] = _wind;
		param[(int)TorokkoConst.eElementType.Earth] = _earth;

		e1param[(int)TorokkoConst.eElementType.Fire] = _e1Fire;
		e1param[(int)TorokkoConst.eElementType.Water] = _e1Water;
		e1param[(int)TorokkoConst.eElementType.Wind] = _e1Wind;
		e1param[(int)TorokkoConst.eElementType.Earth] = _e1Earth;

		e2param[(int)TorokkoConst.eElementType.Fire] = _e2Fire;
		e2param[(int)TorokkoConst.eElementType.Water] = _e2Water;
		e2param[(int)TorokkoConst.eElementType.Wind] = _e2Wind;
		e2param[(int)TorokkoConst.eElementType.Earth] = _e2Earth;

		DispUpdate();
	}

	/// <summary>
	/// Overwrites only the e1 set (_no 0) or the e2 set (_no 1); any other _no changes nothing. It
	/// does not redraw the bars.
	/// </summary>
	public void UpdateEquipElement(int _no, int _fire, int _water, int _wind, int _earth)
	{
		if (_no == 0)
		{
			e1param[(int)TorokkoConst.eElementType.Fire] = _fire;
			e1param[(int)TorokkoConst.eElementType.Water] = _water;
			e1param[(int)TorokkoConst.eElementType.Wind] = _wind;
			e1param[(int)TorokkoConst.eElementType.Earth] = _earth;
		}
		else if (_no == 1)
		{
			e2param[(int)TorokkoConst.eElementType.Fire] = _fire;
			e2param[(int)TorokkoConst.eElementType.Water] = _water;
			e2param[(int)TorokkoConst.eElementType.Wind] = _wind;
			e2param[(int)TorokkoConst.eElementType.Earth] = _earth;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="_no">バー が０始まりの何番目かを指定</param>
	/// <param name="_param">表示する値を指定</param>
	void SetElementData(int _no, int _param)
	{
		// Zero or negative values leave the segment hidden, as SetValue set it.
		if (_param > 0)
		{
			element[_no].gameObject.SetActive(true);
			element[_no].flexibleWidth = _param;
		}
	}

	/// <summary>
	/// エレメント物理の合計数値を返します
	/// </summary>
	/// <param name="_eleType"></param>
	/// <returns></returns>
	private int ElementPram(TorokkoConst.eElementType _eleType)
	{
		return param[(int)_eleType] + e1param[(int)_eleType] + e2param[(int)_eleType];
	}

	/// <summary>
	/// ゲージバー表示
	/// </summary>
	void DispUpdate()
	{
		// Example: fire 20+5+0, water 10, wind 0, earth 15 gives a total of 50. Segment 0 gets 50,
		// fire 25, water 10 and earth 15, and wind stays hidden.
		int iAllElementPram = ElementPram(TorokkoConst.eElementType.Fire) + ElementPram(TorokkoConst.eElementType.Water) +
			ElementPram(TorokkoConst.eElementType.Wind) + ElementPram(TorokkoConst.eElementType.Earth);
		// A total over 100 shows only segment 0 at full width, and no element segments.
		if (iAllElementPram > 100)
		{
			SetElementData(0, 100);
		}
		else
		{
			SetElementData(0, 100 - iAllElementPram);
			SetElementData(1, ElementPram(TorokkoConst.eElementType.Fire));
			SetElementData(2, ElementPram(TorokkoConst.eElementType.Water));
			SetElementData(3, ElementPram(TorokkoConst.eElementType.Wind));
			SetElementData(4, ElementPram(TorokkoConst.eElementType.Earth));
		}
	}

	private void Start()
	{
	}
}
