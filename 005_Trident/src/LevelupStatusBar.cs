/*
 * Level-up gauge built on StatusBar that compares a state given by _bLv/_bCur/_bMax with one given
 * by _aLv/_aCur/_aMax. On the same level, the base bar and extra bar 1 are drawn over each other.
 * On a different level, only extra bar 2 shows the _a progress. The labels always show the _a
 * values, and switch to a max-level text at TorokkoConst.UNIT_MAX_LEVEL.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LevelupStatusBar : StatusBar
{
	[Header("----- LevelupStatusBar -----------------")]
	/// おまけ
	[SerializeField]
	protected Image m_ExtraStatusBar1 = null;
	/// おまけ2
	[SerializeField]
	protected Image m_ExtraStatusBar2 = null;
	/// Lvの文
	[SerializeField]
	protected Text m_NextLevelText = null;
	/// Lvの値
	[SerializeField]
	protected Text m_LevelValue = null;
	/// 数値の左側
	[SerializeField]
	protected Text m_LeftValue = null;
	/// 数値の右側
	[SerializeField]
	protected Text m_RightValue = null;
	/// 数値のスラシュ
	[SerializeField]
	protected GameObject m_Slash = null;
	/// Lv最大
	[SerializeField]
	protected Text m_LevelMaxText = null;

	private void Start()
	{
		// Both labels are optional in the prefab, so each is localized only if assigned.
		if (m_NextLevelText != null)
		{
			m_NextLevelText.text = TextGetter.Get("Bar_Scout_NextLevel");
		}
		if (m_LevelMaxText != null)
		{
			m_LevelMaxText.text = TextGetter.Get("Bar_Scout_MaxLevel");
		}
	}

	public void SetValueFree(int _bLv, int _bCur, int _bMax, int _aLv, int _aCur, int _aMax)
	{
		if(_bLv == _aLv)
		{
			m_StatusBar.gameObject.SetActive(true);
			m_ExtraStatusBar1.gameObject.SetActive(true);
			m_ExtraStatusBar2.gameObject.SetActive(false);

			// Width is the fraction of the level filled times m_MaxWidth, capped at m_MaxWidth.
			// Example: _bCur 30, _bMax 120, m_MaxWidth 200 gives 50.
			float value = (((_bCur / (float)_bMax) * m_MaxWidth));
			m_StatusBar.rectTransform.SetWidth((value > m_MaxWidth) ? m_MaxWidth : value);

			float addvalue = (((_aCur / (float)_aMax) * m_MaxWidth));
			m_ExtraStatusBar1.rectTransform.SetWidth((addvalue > m_MaxWidth) ? m_MaxWidth : addvalue);
		}
		else
		{
			// After a level change the _b progress belongs to a different level, so only the _a
			// progress is drawn.
			m_StatusBar.gameObject.SetActive(false);
			m_ExtraStatusBar1.gameObject.SetActive(false);
			m_ExtraStatusBar2.gameObject.SetActive(true);
			
			float addvalue = (((_aCur / (float)_aMax) * m_MaxWidth));
			m_ExtraStatusBar2.rectTransform.SetWidth((addvalue > m_MaxWidth) ? m_MaxWidth : addvalue);
		}

		m_LevelValue.text = string.Format (TextGetter.Get("Common_Lv_Format2"), _aLv.ToString("#0"));
		m_LeftValue.text = _aCur.ToString();
		m_RightValue.text = _aMax.ToString();

		// 現在レベルが最大LVだった場合
		if (_aLv >= TorokkoConst.UNIT_MAX_LEVEL) {
			m_Slash.SetActive(false);
			m_LeftValue.gameObject.SetActive(false);
			m_RightValue.gameObject.SetActive(false);
			m_LevelMaxText.gameObject.SetActive(true);
		} else {
			// 最大レベルではない場合
			m_Slash.SetActive(true);
			m_LeftValue.gameObject.SetActive(true);
			m_RightValue.gameObject.SetActive(true);
			m_LevelMaxText.gameObject.SetActive(false);
		}
	}
}
